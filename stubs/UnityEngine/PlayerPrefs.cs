// Stand-in for UnityEngine.PlayerPrefs: ints and floats kept as JSON in
// Application.persistentDataPath/PlayerPrefs.json, loaded on first use, written on each Set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only int and float values are kept; unlike Unity's PlayerPrefs there is no string value,
    /// Save, DeleteKey or DeleteAll here.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static Store s_Store;
        static string s_Path;

        static Store Data
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Store == null || s_Path != path)
                {
                    s_Path = path;
                    s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return s_Store;
            }
        }

        static void Write()
        {
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Store));
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.floats.Remove(key);
            Data.ints[key] = value;
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            Data.ints.Remove(key);
            Data.floats[key] = value;
            Write();
        }
    }
}
