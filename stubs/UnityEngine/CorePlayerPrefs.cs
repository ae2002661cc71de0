// Stand-in for the Unity engine's PlayerPrefs (no Unity here): ints and strings by key, kept in a JSON file under Application.persistentDataPath and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Ints and strings live in one Store that is read lazily from the file and read again when
    /// persistentDataPath changes; each set removes the key from both maps first, so a key holds
    /// one type.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                string path = FilePath;
                if (store is null || storePath != path)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Remove(string key)
        {
            Store s = Data;
            s.ints.Remove(key);
            s.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        // Forgets the cache; the next access reads the file again.
        internal static void Reload() => store = null;
    }
}
