// Stand-in for the SaveGameFree plug-in's SaveGame (BayatGames.SaveGameFree; plug-in, not rebuilt): each identifier is
// one JSON file `<Application.persistentDataPath>/<identifier>` written with System.Text.Json (public fields included).
// The identifiers written are listed in `savegame.index` there, so Clear deletes those files and no other.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier);

        public static void Save<T>(string identifier, T obj)
        {
            string path = PathOf(identifier);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(obj, options));
            if (Array.IndexOf(Written(), identifier) < 0) File.AppendAllLines(PathOf("savegame.index"), new[] { identifier });
        }

        public static T Load<T>(string identifier, T defaultValue)
        {
            string path = PathOf(identifier);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), options) : defaultValue;
        }

        public static bool Exists(string identifier) => File.Exists(PathOf(identifier));

        static string[] Written() => File.Exists(PathOf("savegame.index")) ? File.ReadAllLines(PathOf("savegame.index")) : new string[0];

        public static void Clear()
        {
            foreach (string identifier in Written()) File.Delete(PathOf(identifier));
            File.Delete(PathOf("savegame.index"));
        }
    }
}
