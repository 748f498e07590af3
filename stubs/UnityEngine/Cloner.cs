// Part of the UnityEngine stand-in (no Unity counterpart): Object.Instantiate, a deep copy of a GameObject tree.
// Components are made with their constructor, then their public and [SerializeField] fields are copied;
// references into the copied tree are remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.ShallowCopy();   // an asset (texture, clip ...)

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(srcRoot, null, map);
            copy.name = srcRoot.name + "(Clone)";
            // The copy is a root object at the original's world place.
            copy.tr.m_LocalPosition = srcRoot.tr.position;
            copy.tr.m_LocalRotation = srcRoot.tr.rotation;
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, map);
            Scene.roots.Add(copy);
            Lifecycle.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.isAsset = false;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.tr] = go.tr;
            go.tr.m_LocalPosition = src.tr.m_LocalPosition;
            go.tr.m_LocalRotation = src.tr.m_LocalRotation;
            go.tr.m_LocalScale = src.tr.m_LocalScale;
            if (parent != null) go.tr.AttachRaw(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.tr.children)
                CopyTree(child.gameObject, go.tr, map);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField")) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                if (TryCopy(f.GetValue(src), f.FieldType, map, out object v)) f.SetValue(dst, v);
        }

        // Values Unity would serialise: plain values, strings, object references, arrays and lists of those.
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = null;
            // A null reference is copied as null; Unity's serializer instead gives a string field
            // an empty string and a field of a [Serializable] class type a new instance.
            if (value == null) return !type.IsValueType;
            if (value is Object o) { result = map.TryGetValue(o, out Object m) ? m : o; return true; }
            // Structs are copied whole, so an object reference inside a struct still points into
            // the original tree; Unity's serializer remaps such a reference like any other field.
            if (type.IsValueType || value is string) { result = value; return true; }
            if (value is Array arr)
            {
                Type et = type.GetElementType();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!TryCopy(arr.GetValue(i), et, map, out object ev)) return false;
                    na.SetValue(ev, i);
                }
                result = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)value)
                {
                    if (!TryCopy(e, et, map, out object ev)) return false;
                    nl.Add(ev);
                }
                result = nl;
                return true;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && value.GetType() == type && !(type.Namespace ?? "").StartsWith("System"))
            {
                // [Serializable] plain class (e.g. NGUI's EventDelegate): copied field by field.
                result = Activator.CreateInstance(type, true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }
    }
}
