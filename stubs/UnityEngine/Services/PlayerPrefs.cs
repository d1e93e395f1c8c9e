// Stand-in for UnityEngine's PlayerPrefs (the engine is not on this machine): int and float values
// kept in PlayerPrefs.json in Application.persistentDataPath, read on first use and written on
// every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        private static Store store;
        private static string storePath;

        private static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                // Unlike Unity, which keeps prefs in a platform store apart from
                // persistentDataPath, this file follows that path and is read again whenever the
                // path changes.
                if (store == null || storePath != path)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    storePath = path;
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Current.Floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.Floats.Remove(key);
            Current.Ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Current.Ints.Remove(key);
            Current.Floats[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Current.Ints.ContainsKey(key) || Current.Floats.ContainsKey(key);
        }

        public static void Save()
        {
            Store current = Current;
            File.WriteAllText(storePath, JsonSerializer.Serialize(current));
        }

        internal static void ResetState()
        {
            store = null;
        }
    }
}
