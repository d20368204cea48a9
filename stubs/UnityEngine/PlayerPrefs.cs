// Stand-in for UnityEngine (Unity engine): PlayerPrefs (memory plus a JSON file under Application.persistentDataPath)
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_LoadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Read from the file on first use (and again when persistentDataPath changes).
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null || s_LoadedFrom != FilePath)
                {
                    s_LoadedFrom = FilePath;
                    // Unsaved values are dropped whenever persistentDataPath changes. Unity's
                    // prefs do not depend on that path.
                    s_Values = File.Exists(s_LoadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_LoadedFrom))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        internal static void ClearCache() { s_Values = null; s_LoadedFrom = null; }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
