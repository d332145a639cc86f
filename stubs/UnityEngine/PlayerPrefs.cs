/*
 * Stands in for UnityEngine.PlayerPrefs: keys kept in memory, loaded from a JSON file on first use
 * and written back to it on Save() (the file is FilePath, by default playerprefs.json in the
 * current folder).
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        // Where Save() writes and the first use reads; set it before the first use to move it.
        public static string FilePath { get; set; } = "playerprefs.json";

        static Store Data
        {
            get
            {
                if (store != null) return store;
                store = new Store();
                if (File.Exists(FilePath))
                {
                    try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store(); }
                    catch (JsonException e) { Debug.LogError("PlayerPrefs: " + FilePath + " unreadable: " + e.Message); }
                }
                return store;
            }
        }

        static void Forget(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Forget(key); Data.ints[key] = value; }

        public static void SetFloat(string key, float value) { Forget(key); Data.floats[key] = value; }

        public static void SetString(string key, string value) { Forget(key); Data.strings[key] = value; }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }

        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void DeleteKey(string key) { Forget(key); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true })); }

        // Drops what is in memory and not saved: the next use reads the file again.
        internal static void Reset() { store = null; }
    }
}
