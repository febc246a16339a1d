// Stand-in for UnityEngine's Resources (Unity engine, not rebuilt): loads from the folder Host.ResourcesPath. A prefab is
// a .prefab JSON file (PrefabLoader), a TextAsset any other file's text, and art (Sprite, AudioClip, Material...) a blank
// placeholder named after the path, there when a file of that name exists. Loaded assets are cached, as Unity keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md" };
        static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        public static Object Load(string path) { return LoadAs(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return LoadAs(path, typeof(T)) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string dir = Path.Combine(Host.ResourcesPath, path);
            if (!Directory.Exists(dir)) return found.ToArray();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string f in Directory.GetFiles(dir)) names.Add(Path.GetFileNameWithoutExtension(f));
            foreach (string n in names)
                if (LoadAs(path.Length == 0 ? n : path.TrimEnd('/') + "/" + n, typeof(T)) is T t) found.Add(t);
            return found.ToArray();
        }

        internal static void ClearCache() { cache.Clear(); }

        // Files named path.* (case-insensitive, exact case first).
        static List<string> Matches(string path)
        {
            var found = new List<string>();
            string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return found;
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) found.Add(f);
            found.Sort((a, b) => (Path.GetFileNameWithoutExtension(a) == name ? 0 : 1).CompareTo(Path.GetFileNameWithoutExtension(b) == name ? 0 : 1));
            return found;
        }

        static bool Has(string f, string[] extensions) { return Array.IndexOf(extensions, Path.GetExtension(f).ToLowerInvariant()) >= 0; }

        internal static Object LoadAs(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object cached)) return cached;
            List<string> files = Matches(path);
            string prefab = files.Find(f => Path.GetExtension(f) == ".prefab");
            string other = files.Find(f => Path.GetExtension(f) != ".prefab");
            string name = Path.GetFileName(path);
            Object result = null;
            if (type == typeof(Object))
            {
                if (prefab != null) result = LoadAs(path, typeof(GameObject));
                else if (other != null) result = LoadAs(path, Has(other, audioExtensions) ? typeof(AudioClip)
                    : Has(other, textExtensions) ? typeof(TextAsset) : typeof(Texture2D));
                return result;
            }
            if (type == typeof(GameObject))
            {
                if (prefab != null)
                {
                    // cached before its fields are read, so prefabs that refer to each other (or themselves) find it
                    try { result = PrefabLoader.Load(prefab, path, t => cache[(path, type)] = t); }
                    catch { cache.Remove((path, type)); throw; }
                }
            }
            else if (typeof(Component).IsAssignableFrom(type))
                result = (LoadAs(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            else if (type == typeof(TextAsset))
            {
                // Any file that is not a .prefab is read as text here, an image included. Unity
                // gives a TextAsset only for a file imported as text.
                if (other != null) result = new TextAsset { name = name, text = File.ReadAllText(other) };
            }
            else if (files.Count > 0)
            {
                // The file's extension is not checked against the type: any file of that name, a
                // .prefab included, yields a blank placeholder of the asked type. Unity returns
                // null for an asset of another type.
                Object o;
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
                o.name = name;
                result = o;
            }
            cache[(path, type)] = result;
            return result;
        }
    }
}
