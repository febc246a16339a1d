// Stand-in for Unity's project settings (Unity engine, not rebuilt): tags, layers, sorting layers, the layer collision
// matrix and script execution order, read from Resources/ProjectSettings.json; LayerMask and SortingLayer read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static HashSet<string> tags;
        static Dictionary<string, int> layers;
        static List<string> sortingLayers;
        static HashSet<(int, int)> ignored;
        static Dictionary<string, int> executionOrder;

        static void Load()
        {
            if (tags != null) return;
            tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
            sortingLayers = new List<string>();
            ignored = new HashSet<(int, int)>();
            executionOrder = new Dictionary<string, int>();
            string file = Path.Combine(Host.ResourcesPath, "ProjectSettings.json");
            if (File.Exists(file))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("tags", out JsonElement t)) foreach (JsonElement e in t.EnumerateArray()) tags.Add(e.GetString());
                if (root.TryGetProperty("layers", out JsonElement l)) foreach (JsonProperty p in l.EnumerateObject()) layers[p.Name] = p.Value.GetInt32();
                if (root.TryGetProperty("sortingLayers", out JsonElement s)) foreach (JsonElement e in s.EnumerateArray()) sortingLayers.Add(e.GetString());
                if (root.TryGetProperty("ignoreLayerCollisions", out JsonElement i))
                    foreach (JsonElement pair in i.EnumerateArray())
                    {
                        int a = NameToLayer(pair[0].GetString()), b = NameToLayer(pair[1].GetString());
                        ignored.Add((a, b));
                        ignored.Add((b, a));
                    }
                if (root.TryGetProperty("executionOrder", out JsonElement o)) foreach (JsonProperty p in o.EnumerateObject()) executionOrder[p.Name] = p.Value.GetInt32();
            }
            if (!sortingLayers.Contains("Default")) sortingLayers.Insert(0, "Default");
        }

        internal static void Clear() { tags = null; }

        internal static bool HasTag(string tag) { Load(); return tags.Contains(tag); }
        internal static int NameToLayer(string name) { Load(); return layers.TryGetValue(name, out int l) ? l : -1; }
        internal static bool IgnoresLayerCollision(int a, int b) { Load(); return ignored.Contains((a, b)); }
        internal static int ExecutionOrder(Type t) { Load(); return executionOrder.TryGetValue(t.Name, out int o) ? o : 0; }

        // Sorting layer ids: Default is 0, the others their place in the list plus one.
        internal static int SortingLayerID(string name)
        {
            Load();
            int i = sortingLayers.IndexOf(name);
            // Unity gives each sorting layer a fixed unique id, but these ids follow list order,
            // so moving a layer in ProjectSettings.json changes the ids. A name not in the list
            // gives 0, the Default id.
            return i < 0 || name == "Default" ? 0 : i + 1;
        }

        internal static string SortingLayerName(int id)
        {
            Load();
            return id == 0 ? "Default" : id > 0 && id - 1 < sortingLayers.Count ? sortingLayers[id - 1] : null;
        }
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        public static int NameToLayer(string layerName) { return ProjectSettings.NameToLayer(layerName); }
    }

    public struct SortingLayer
    {
        public static int NameToID(string name) { return ProjectSettings.SortingLayerID(name); }
        internal static string IDToName(int id) { return ProjectSettings.SortingLayerName(id); }
    }
}
