// Part of the UnityEngine stand-in (no Unity counterpart): reads a view file (the stand-in's prefab) into a
// template GameObject tree, and converts view text to member values. The format of `Resources/<path>.view`:
// - `#` starts a comment line; 2 spaces of indentation per depth; the first object line is the root.
// - object line: `Name [active=false] [tag=T] [layer=N] [pos=x,y,z] [scale=x,y,z] [rot=x,y,z]` (local values).
// - component line, one level deeper than its object: `+Type member=value ...` (fields or properties, public
//   or not; `+Transform` sets the object's own Transform).
// - animator state line, under an object with `+Animator`: `~State LENGTH [Method[:arg][@time] ...]`; Play fires
//   each method on the object's components at `time` (default LENGTH); the first state plays when enabled.
// - values: `@` the root, `@A/B` a path from it (as GameObject, Transform or the member's component type);
//   `null`; arrays and lists split on `|`; vectors and colours `x,y,z`; numbers, `true`/`false`, enum names;
//   strings raw or "quoted" (`\n`, `\"`); an AudioClip/AnimationClip member takes a length in seconds; a
//   Texture/TextAsset/Sprite member takes a Resources path; an EventDelegate list takes
//   `@Path>Component.Method` or `@Path>Component.Method(@Arg)`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        sealed class Assignment { internal Component target; internal string member, value; internal int line; }

        internal static GameObject Load(string file, string text)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var assignments = new List<Assignment>();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string raw = lines[n].TrimEnd();
                string body = raw.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int line = n + 1;
                int indent = raw.Length - body.Length;
                if (indent % 2 != 0 || body.StartsWith("\t")) throw Error(file, line, "indentation must be 2 spaces per level");
                int depth = indent / 2;
                List<string> tokens = Tokenize(body);

                if (body[0] == '+' || body[0] == '~')
                {
                    if (depth < 1 || depth > stack.Count) throw Error(file, line, "component or state line has no object above it");
                    GameObject owner = stack[depth - 1];
                    if (body[0] == '+')
                    {
                        Type type = FindComponentType(tokens[0].Substring(1));
                        if (type == null) throw Error(file, line, "unknown component type " + tokens[0].Substring(1));
                        Component c = type == typeof(Transform) ? owner.tr : null;
                        if (c == null)
                        {
                            c = (Component)Activator.CreateInstance(type, true);
                            c.gameObject = owner;
                            owner.components.Add(c);
                        }
                        foreach (string tok in tokens.Skip(1))
                        {
                            int eq = tok.IndexOf('=');
                            if (eq <= 0) throw Error(file, line, "expected member=value, got " + tok);
                            assignments.Add(new Assignment { target = c, member = tok.Substring(0, eq), value = tok.Substring(eq + 1), line = line });
                        }
                    }
                    else
                    {
                        Animator animator = owner.GetComponent<Animator>();
                        if (animator == null) throw Error(file, line, "state line under an object without +Animator");
                        if (tokens.Count < 2) throw Error(file, line, "state line needs a name and a length");
                        var state = new Animator.State { name = Unquote(tokens[0].Substring(1)), length = ParseFloat(tokens[1]) };
                        foreach (string tok in tokens.Skip(2))
                        {
                            var ev = new Animator.StateEvent { time = state.length };
                            string rest = tok;
                            int at = rest.LastIndexOf('@');
                            if (at > 0) { ev.time = ParseFloat(rest.Substring(at + 1)); rest = rest.Substring(0, at); }
                            int colon = rest.IndexOf(':');
                            if (colon > 0) { ev.argument = Unquote(rest.Substring(colon + 1)); rest = rest.Substring(0, colon); }
                            ev.method = rest;
                            state.events.Add(ev);
                        }
                        animator.states.Add(state);
                    }
                    continue;
                }

                // object line
                if (depth == 0 && root != null) throw Error(file, line, "a view has exactly one root object");
                if (depth > stack.Count) throw Error(file, line, "object indented too deep");
                var go = new GameObject(Unquote(tokens[0]), true);
                if (depth == 0) root = go; else go.tr.AttachRaw(stack[depth - 1].tr);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (string tok in tokens.Skip(1))
                {
                    int eq = tok.IndexOf('=');
                    string key = eq > 0 ? tok.Substring(0, eq) : tok, value = eq > 0 ? Unquote(tok.Substring(eq + 1)) : "";
                    switch (key)
                    {
                        case "active": go.activeSelfFlag = bool.Parse(value); break;
                        case "tag": go.tag = value; break;
                        case "layer": go.layer = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "pos": go.tr.m_LocalPosition = (Vector3)ValueText.Parse(value, typeof(Vector3), null); break;
                        case "scale": go.tr.m_LocalScale = (Vector3)ValueText.Parse(value, typeof(Vector3), null); break;
                        case "rot": go.tr.m_LocalRotation = Quaternion.Euler((Vector3)ValueText.Parse(value, typeof(Vector3), null)); break;
                        default: throw Error(file, line, "unknown object option " + key);
                    }
                }
            }
            if (root == null) throw Error(file, 0, "no root object");

            foreach (Assignment a in assignments)
            {
                try { SetMember(a.target, a.member, a.value, root); }
                catch (Exception ex) when (!(ex is FormatException fe && fe.Message.StartsWith(file)))
                { throw Error(file, a.line, a.target.GetType().Name + "." + a.member + "=" + a.value + ": " + ex.Message); }
            }
            return root;
        }

        static Exception Error(string file, int line, string message) => new FormatException(file + ":" + line + ": " + message);

        static void SetMember(Component target, string member, string value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, flags);
                if (f != null) { f.SetValue(target, ValueText.Parse(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.GetSetMethod(true) != null) { p.SetValue(target, ValueText.Parse(value, p.PropertyType, root)); return; }
            }
            throw new MissingMemberException("no field or settable property " + member);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindComponentType(string name)
        {
            if (typeCache.TryGetValue(name, out Type cached)) return cached;
            var found = new List<Type>();
            Assembly engine = typeof(Component).Assembly;
            // Only this load context's assemblies that can hold components: the stand-in and those referencing it.
            foreach (Assembly asm in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(engine).Assemblies)
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(n => n.Name == engine.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }
                foreach (Type t in types)
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name)) found.Add(t);
            }
            Type pick = found.FirstOrDefault(t => t.FullName == name) ?? (found.Count == 1 ? found[0] : null);
            if (pick == null && found.Count > 1)
                throw new FormatException("component name " + name + " is ambiguous: " + string.Join(", ", found.Select(t => t.FullName)));
            if (pick != null) typeCache[name] = pick;
            return pick;
        }

        // Splits on spaces outside double quotes; quotes are kept in the tokens.
        internal static List<string> Tokenize(string s) => Split(s, ' ');

        internal static List<string> Split(string s, char sep)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quoted && c == '\\' && i + 1 < s.Length) { sb.Append(c).Append(s[++i]); continue; }
                if (c == '"') quoted = !quoted;
                if (c == sep && !quoted)
                {
                    if (sb.Length > 0 || sep != ' ') list.Add(sb.ToString());
                    sb.Clear();
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0 || (sep != ' ' && list.Count > 0)) list.Add(sb.ToString());
            return list;
        }

        internal static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static float ParseFloat(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    internal static class ValueText
    {
        // Converts view text to a value of the given type; references (@path) resolve from root.
        internal static object Parse(string text, Type type, GameObject root)
        {
            if (text == "null" && !type.IsValueType) return null;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<string> parts = text.Length == 0 ? new List<string>() : ViewLoader.Split(text, '|');
                IList list = type.IsArray ? Array.CreateInstance(et, parts.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Count; i++)
                {
                    object v = Parse(parts[i], et, root);
                    if (type.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            if (type == typeof(EventDelegate)) return ParseDelegate(text, root);
            if (typeof(Object).IsAssignableFrom(type) || type == typeof(object) && text.StartsWith("@"))
            {
                if (text.StartsWith("@")) return Reference(Resolve(text, root), type);
                if (type == typeof(AudioClip)) return new AudioClip { m_Length = ViewLoader.ParseFloat(text), name = "clip" };
                if (type == typeof(AnimationClip)) return new AnimationClip { m_Length = ViewLoader.ParseFloat(text), name = "clip" };
                Object asset = Resources.Load(ViewLoader.Unquote(text));
                // Each such reference builds a new Sprite over the whole texture with a centred
                // pivot, whereas in Unity a sprite reference names one imported sprite asset.
                if (type == typeof(Sprite) && asset is Texture2D tex) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                if (asset == null || !type.IsInstanceOfType(asset)) throw new FormatException("no " + type.Name + " resource " + text);
                return asset;
            }
            if (type == typeof(string) || type == typeof(object)) return ViewLoader.Unquote(text);
            if (type.IsEnum) return Enum.Parse(type, ViewLoader.Unquote(text));
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Quaternion) || type == typeof(Rect))
            {
                float[] f = text.Split(',').Select(ViewLoader.ParseFloat).ToArray();
                float At(int i, float d) => i < f.Length ? f[i] : d;
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Color)) return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
                if (type == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                return Quaternion.Euler(new Vector3(At(0, 0), At(1, 0), At(2, 0)));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static GameObject Resolve(string text, GameObject root)
        {
            if (root == null) throw new FormatException("reference " + text + " outside a view");
            string path = ViewLoader.Unquote(text).Substring(1);
            if (path.Length == 0) return root;
            Transform t = root.tr.FindChild(path);
            if (t == null) throw new FormatException("no object " + text + " in the view");
            return t.gameObject;
        }

        internal static object Reference(GameObject go, Type type)
        {
            if (go == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(object)) return go;
            if (type == typeof(Transform)) return go.tr;
            Component c = go.GetComponent(type);
            if (c == null) throw new FormatException("object " + go.name + " has no " + type.Name);
            return c;
        }

        // @Path>Component.Method or @Path>Component.Method(@ArgPath)
        static EventDelegate ParseDelegate(string text, GameObject root)
        {
            int gt = text.IndexOf('>');
            if (gt < 0) throw new FormatException("event delegate must read @Path>Component.Method: " + text);
            GameObject go = Resolve(text.Substring(0, gt), root);
            string call = text.Substring(gt + 1);
            Object arg = null;
            int paren = call.IndexOf('(');
            if (paren >= 0)
            {
                arg = Resolve(call.Substring(paren + 1).TrimEnd(')'), root);
                call = call.Substring(0, paren);
            }
            int dot = call.LastIndexOf('.');
            if (dot < 0) throw new FormatException("event delegate needs Component.Method: " + text);
            Type ct = ViewLoader.FindComponentType(call.Substring(0, dot));
            if (ct == null) throw new FormatException("unknown component " + call.Substring(0, dot));
            var target = go.GetComponent(ct) as MonoBehaviour;
            if (target == null) throw new FormatException("object " + go.name + " has no MonoBehaviour " + ct.Name);
            return new EventDelegate(target, call.Substring(dot + 1), arg);
        }

        // Used for message arguments (animation events, SendMessage, event delegates).
        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            if (type.IsInstanceOfType(value)) { result = value; return true; }
            try
            {
                if (value is GameObject go && (typeof(Component).IsAssignableFrom(type))) { result = Reference(go, type); return result != null; }
                if (value is string s) { result = Parse(s, type, null); return true; }
                if (value is IConvertible && (type.IsPrimitive || type == typeof(string))) { result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception) { }
            return false;
        }
    }
}
