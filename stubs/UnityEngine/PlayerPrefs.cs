// Stand-in for UnityEngine's PlayerPrefs (Unity engine, not rebuilt): ints kept in playerprefs.json under
// Application.persistentDataPath, read again when that folder changes, written on each set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            string f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (f != file)
            {
                file = f;
                values = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(f)) : new Dictionary<string, int>();
            }
            return values;
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static int GetInt(string key) => Values().TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }
}
