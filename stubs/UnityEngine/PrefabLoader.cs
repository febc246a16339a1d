// Stand-in for Unity's prefab assets (Unity engine, not rebuilt): reads a .prefab JSON file (format in the team contract)
// into an inactive template hierarchy that lives in no scene and gets no messages; Instantiate copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static Dictionary<string, Type> types;

        internal static GameObject Load(string file, string path, Action<GameObject> loaded)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            var fields = new List<(Component, JsonElement)>();
            GameObject root = Build(doc.RootElement, null, fields, path);
            loaded(root);
            foreach (var (c, e) in fields) Fill(c, e, root, path);
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> fields, string path)
        {
            JsonElement comps = e.TryGetProperty("components", out JsonElement cs) ? cs : default;
            bool rect = comps.ValueKind == JsonValueKind.Array && comps.EnumerateArray().Any(c => c.GetProperty("type").GetString() == "RectTransform");
            var go = new GameObject(Str(e, "name") ?? Path.GetFileName(path), GameObject.Home.Template, rect ? typeof(RectTransform) : typeof(Transform));
            if (parent != null) { go.transform.parentValue = parent; parent.children.Add(go.transform); }
            if (e.TryGetProperty("active", out JsonElement a)) go.activeSelfValue = a.GetBoolean();
            if (Str(e, "tag") != null) go.tag = Str(e, "tag");
            if (e.TryGetProperty("layer", out JsonElement l))
                go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
            if (e.TryGetProperty("position", out JsonElement p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null, path);
            if (e.TryGetProperty("scale", out JsonElement s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null, path);
            if (e.TryGetProperty("rotation", out JsonElement r))
                go.transform.localRot = r.ValueKind == JsonValueKind.Number ? Quaternion.Euler(0, 0, r.GetSingle()) : Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null, path));
            if (comps.ValueKind == JsonValueKind.Array)
                foreach (JsonElement ce in comps.EnumerateArray())
                {
                    Type t = FindType(ce.GetProperty("type").GetString(), path);
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(t)) c = go.transform;
                    else
                    {
                        c = (Component)Activator.CreateInstance(t, true);
                        go.Attach(c);
                    }
                    if (ce.TryGetProperty("enabled", out JsonElement en) && c is Behaviour b) b.enabled = en.GetBoolean();
                    if (ce.TryGetProperty("fields", out JsonElement f)) fields.Add((c, f));
                }
            if (e.TryGetProperty("children", out JsonElement ch))
                foreach (JsonElement ce in ch.EnumerateArray()) Build(ce, go.transform, fields, path);
            return go;
        }

        static string Str(JsonElement e, string key) { return e.TryGetProperty(key, out JsonElement v) ? v.GetString() : null; }

        internal static Type FindType(string name, string path)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                    foreach (Type t in all)
                    {
                        if (!typeof(Component).IsAssignableFrom(t)) continue;
                        types[t.FullName] = t;
                        // Components are matched by type name, full or short; where two types
                        // share a short name, one with no namespace is preferred, otherwise the
                        // first found. Unity instead links a prefab's scripts to their script
                        // assets, not to names.
                        if (!types.TryGetValue(t.Name, out Type had) || (had.Namespace != null && t.Namespace == null)) types[t.Name] = t;
                    }
                }
            }
            if (types.TryGetValue(name, out Type found)) return found;
            types = null;  // an assembly loaded since may hold it
            throw new InvalidDataException("Prefab " + path + ": no component type '" + name + "'");
        }

        static void Fill(object target, JsonElement fields, GameObject root, string path)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                Type t = target.GetType();
                MemberInfo m = Member(t, p.Name) ?? throw new InvalidDataException("Prefab " + path + ": " + t.Name + " has no field '" + p.Name + "'");
                if (m is FieldInfo f) f.SetValue(target, Convert(p.Value, f.FieldType, root, path, f.GetValue(target)));
                else
                {
                    var pi = (PropertyInfo)m;
                    pi.SetValue(target, Convert(p.Value, pi.PropertyType, root, path, pi.CanRead ? pi.GetValue(target) : null));
                }
            }
        }

        /// <summary>
        /// Any instance field, private ones included, and any writable property can be set here,
        /// attributes aside. Unity's serializer fills only public or [SerializeField] fields and
        /// never properties.
        /// </summary>
        internal static MemberInfo Member(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type x = t; x != null; x = x.BaseType)
            {
                FieldInfo f = x.GetField(name, flags);
                if (f != null) return f;
                PropertyInfo p = x.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static float F(JsonElement a, int i) { return i < a.GetArrayLength() ? a[i].GetSingle() : 0f; }

        static object Convert(JsonElement e, Type t, GameObject root, string path, object current = null)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ref", out JsonElement r))
                return Resolve(root, r.GetString(), e.TryGetProperty("type", out JsonElement rt) ? FindType(rt.GetString(), path) : t, path);
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("asset", out JsonElement asset))
                return Resources.LoadAs(asset.GetString(), t == typeof(Object) ? typeof(Object) : t);
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(e.GetDecimal(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) && e.ValueKind == JsonValueKind.Array) return new Vector2(F(e, 0), F(e, 1));
            if (t == typeof(Vector3) && e.ValueKind == JsonValueKind.Array) return new Vector3(F(e, 0), F(e, 1), F(e, 2));
            if (t == typeof(Color) && e.ValueKind == JsonValueKind.Array) return new Color(F(e, 0), F(e, 1), F(e, 2), e.GetArrayLength() > 3 ? F(e, 3) : 1f);
            if (t == typeof(Color) && e.ValueKind == JsonValueKind.String)
            {
                if (!ColorUtility.TryParseHtmlString(e.GetString(), out Color c)) throw new InvalidDataException("Prefab " + path + ": bad color " + e.GetString());
                return c;
            }
            if (t == typeof(Rect) && e.ValueKind == JsonValueKind.Array) return new Rect(F(e, 0), F(e, 1), F(e, 2), F(e, 3));
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array arr = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) arr.SetValue(Convert(x, et, root, path), i++);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x, et, root, path));
                return list;
            }
            if (e.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(t))
            {
                object o = current ?? (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || t.IsValueType
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                Fill(o, e, root, path);
                return o;
            }
            throw new InvalidDataException("Prefab " + path + ": cannot read " + e.GetRawText() + " as " + t.Name);
        }

        // A reference by path of child names from the prefab root ("" is the root), bound by the field's type.
        static object Resolve(GameObject root, string refPath, Type t, string path)
        {
            GameObject go = root;
            if (!string.IsNullOrEmpty(refPath))
                foreach (string part in refPath.Split('/'))
                {
                    // The first child with the name is taken, so a reference cannot reach a later
                    // sibling that has the same name. In Unity, a reference points at one exact
                    // object.
                    Transform next = go.transform.children.Find(c => c.gameObject.name == part);
                    if (next == null) throw new InvalidDataException("Prefab " + path + ": no object '" + refPath + "'");
                    go = next.gameObject;
                }
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            Component c = go.components.Find(x => t.IsInstanceOfType(x));
            if (c == null) throw new InvalidDataException("Prefab " + path + ": no " + t.Name + " on '" + refPath + "'");
            return c;
        }
    }
}
