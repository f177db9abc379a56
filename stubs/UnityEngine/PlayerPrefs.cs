// Stand-in for Unity's PlayerPrefs (UnityEngine): typed values kept in memory, loaded from and saved to
// PlayerPrefs.json in Application.persistentDataPath (loaded again when that path changes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // The file's shape: one map per value type.
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        public const string FileName = "PlayerPrefs.json";

        private static Store store;
        private static string loadedFrom;

        // Stand-in only: the file the values are saved to.
        public static string filePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static Store Current
        {
            get
            {
                string path = filePath;
                if (store == null || loadedFrom != path)
                {
                    store = Load(path);
                    loadedFrom = path;
                }
                return store;
            }
        }

        private static Store Load(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    Store loaded = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
                    if (loaded != null)
                    {
                        if (loaded.ints == null) loaded.ints = new Dictionary<string, int>();
                        if (loaded.strings == null) loaded.strings = new Dictionary<string, string>();
                        return loaded;
                    }
                }
                catch (JsonException e)
                {
                    Console.Error.WriteLine("PlayerPrefs: could not read " + path + ": " + e.Message);
                }
            }
            return new Store();
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store s = Current;
            s.ints.Remove(key);
            s.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            Store s = Current;
            s.ints.Clear();
            s.strings.Clear();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Current.ints[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Current.strings[key] = value ?? "";
        }

        public static void Save()
        {
            Store s = Current;
            string path = loadedFrom;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.WriteIndented = true;
            File.WriteAllText(path, JsonSerializer.Serialize(s, options));
        }
    }
}
