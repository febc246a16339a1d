// Stand-in for Unity's Instantiate copying (Unity engine, not rebuilt): copies a hierarchy with its components' serialized
// fields. Game scripts: public and [SerializeField] fields of serializable types. Engine stand-ins: every instance field but
// [NonSerialized] ones. References to objects inside the copy are pointed at the copy; others are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Clone
    {
        const int MaxDepth = 10;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static GameObject Instantiate(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyObject(original, map, pairs);
            copy.name = original.name + "(Clone)";
            Transform t = copy.transform, o = original.transform;
            t.localScaleValue = o.localScaleValue;
            t.rotation = o.rotation;
            t.position = o.position;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            copy.home = GameObject.Home.Scene;
            Host.AddRoot(copy);
            var added = new List<Component>();
            foreach (var (_, to) in pairs) if (!(to is Transform)) added.Add(to);
            Host.Adopt(added);
            return copy;
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, GameObject.Home.Detached, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            map[st] = t;
            t.localRot = st.localRot;
            t.localScaleValue = st.localScaleValue;
            t.localPos = st.localPos;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot;
                r.anchoredPosition = sr.anchoredPosition; r.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cc = CopyObject(child.gameObject, map, pairs);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type x = type; x != null && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || IsDelegate(f.FieldType)) continue;
                    if (x.Assembly != engine && ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || !Serializable(f.FieldType))) continue;
                    list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        static bool IsDelegate(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return typeof(Delegate).IsAssignableFrom(t);
        }

        // What Unity serializes in a game script's field.
        static bool Serializable(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsAbstract || t.IsInterface || (t.IsGenericType && !t.IsValueType)) return false;
            return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null stays null here. Unity's serializer keeps no null in a game script's field of
            // a serializable class, array or List, so in Unity the copy gets a new default or
            // empty value there instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth >= MaxDepth) return t.IsValueType ? v : null;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(Copy(x, map, depth + 1));
                return n;
            }
            if (!(t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            object c = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : CreateInstance(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }

        static object CreateInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
