// Part of the UnityEngine stand-in (no Unity counterpart): the scene's root list, message calls by name
// (Awake, OnEnable, Update ...), activation changes and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();

        // Every live object (or every active one), parents before children.
        internal static List<GameObject> AllLive(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Walk(root.tr, activeOnly, list);
            return list;
        }

        static void Walk(Transform t, bool activeOnly, List<GameObject> list)
        {
            if (activeOnly && !t.gameObject.activeSelfFlag) return;
            list.Add(t.gameObject);
            foreach (Transform child in t.children) Walk(child, activeOnly, list);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Methods of that name on the runtime type, most derived first, private ones of base classes too.
        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetMethods(All).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return cache[(type, name)] = list.ToArray();
        }

        internal static bool Has(Component c, string name) => Find(c.GetType(), name).Length > 0;

        // Picks the overload that fits the argument; null if the method is absent. Engine messages sent without an
        // argument (Awake, Update ...) only call a method without parameters; `loose` calls (SendMessage, animation
        // events, event delegates) also convert the argument, or pass a default one.
        static MethodInfo Pick(Component c, string name, object arg, bool loose, out object[] args)
        {
            MethodInfo[] methods = Find(c.GetType(), name);
            args = Array.Empty<object>();
            if (arg != null)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { args = new[] { arg }; return m; }
                }
            foreach (MethodInfo m in methods)
                if (m.GetParameters().Length == 0) return m;
            if (!loose) return null;
            foreach (MethodInfo m in methods)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (arg == null) { args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null }; return m; }
                if (ValueText.TryConvert(arg, pt, out object conv)) { args = new[] { conv }; return m; }
            }
            return null;
        }

        // Calls the message if the component has it; exceptions are logged (as Unity does).
        internal static bool Send(Component c, string name, object arg = null, bool loose = false)
        {
            MethodInfo m = Pick(c, name, arg, loose, out object[] args);
            if (m == null) return false;
            // An IEnumerator message (Start) runs as a coroutine.
            if (Call(c, m, args) is System.Collections.IEnumerator e && c is MonoBehaviour mb)
                Coroutines.Start(mb, e, null);
            return true;
        }

        internal static object Invoke(Component c, string name, object arg, bool logMissing)
        {
            MethodInfo m = Pick(c, name, arg, true, out object[] args);
            if (m == null)
            {
                if (logMissing) Debug.LogError("No method " + name + " on " + c.GetType().Name);
                return null;
            }
            return Call(c, m, args);
        }

        static object Call(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException ex) { EngineHost.ReportException(ex.InnerException ?? ex); }
            return null;
        }
    }

    internal static class Lifecycle
    {
        internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();

        // Brings every component under go in line with its active/enabled state:
        // Awake once when first active, OnEnable/OnDisable on changes; deactivation stops coroutines.
        internal static void Refresh(GameObject root)
        {
            if (!root.IsLive) return;
            foreach (GameObject go in root.tr.SubtreeObjects().ToList())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed || go.destroyed) continue;
                    bool active = go.activeInHierarchy;
                    if (active && !c.awoken)
                    {
                        c.awoken = true;
                        Messages.Send(c, "Awake");
                    }
                    bool want = go.activeInHierarchy && c.IsEnabled && !c.destroyed;
                    if (want && !c.enabledCalled)
                    {
                        c.enabledCalled = true;
                        Messages.Send(c, "OnEnable");
                    }
                    else if (!want && c.enabledCalled)
                    {
                        c.enabledCalled = false;
                        Messages.Send(c, "OnDisable");
                    }
                    if (!go.activeInHierarchy && c is MonoBehaviour mb) Coroutines.Stop(mb, _ => true);
                }
            }
        }

        internal static void DeferDestroy(Object obj, float t) => pendingDestroys.Add((obj, Time.now + Math.Max(0f, t)));

        // Runs the destroys that are due (end of frame).
        internal static void RunPendingDestroys()
        {
            var due = pendingDestroys.Where(p => p.due <= Time.now + 1e-6).ToList();
            pendingDestroys.RemoveAll(p => p.due <= Time.now + 1e-6);
            foreach (var p in due)
                if (!p.obj.destroyed) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform tr) DestroyObject(tr.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (c.enabledCalled) { c.enabledCalled = false; Messages.Send(c, "OnDisable"); }
            if (c is MonoBehaviour mb) Coroutines.Stop(mb, _ => true);
            if (c.awoken && go.IsLive) Messages.Send(c, "OnDestroy");
            go.components.Remove(c);
            c.destroyed = true;
        }

        static void DestroyObject(GameObject root)
        {
            if (root.beingDestroyed) return;
            List<GameObject> all = root.tr.SubtreeObjects().ToList();
            foreach (GameObject go in all) go.beingDestroyed = true;
            bool live = root.IsLive;
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                {
                    if (c.enabledCalled) { c.enabledCalled = false; Messages.Send(c, "OnDisable"); }
                    if (c is MonoBehaviour mb) Coroutines.Stop(mb, _ => true);
                }
            foreach (GameObject go in all)
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && live) Messages.Send(c, "OnDestroy");
            root.tr.Detach();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
        }

        // Host Reset: everything goes away without callbacks.
        internal static void DropAll()
        {
            foreach (GameObject go in Scene.AllLive(false))
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            Scene.roots.Clear();
            pendingDestroys.Clear();
        }
    }
}
