// Stand-in for Unity's PlayerPrefs: Save writes them to PlayerPrefs.json in the working directory, so values outlive the process.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.json";
        private static Dictionary<string, Dictionary<string, string>> store;

        private static Dictionary<string, string> Table(string type)
        {
            if (store == null)
            {
                store = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file)) : new Dictionary<string, Dictionary<string, string>>();
                foreach (string t in new string[] { "int", "float", "string" })
                {
                    if (!store.ContainsKey(t))
                    {
                        store[t] = new Dictionary<string, string>();
                    }
                }
            }
            return store[type];
        }

        private static string Get(string type, string key)
        {
            string value;
            return Table(type).TryGetValue(key, out value) ? value : null;
        }

        private static void Set(string type, string key, string value)
        {
            Table("int").Remove(key);
            Table("float").Remove(key);
            Table("string").Remove(key);
            Table(type)[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value = Get("int", key);
            return value == null ? defaultValue : int.Parse(value);
        }

        public static void SetInt(string key, int value)
        {
            Set("int", key, value.ToString());
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value = Get("float", key);
            return value == null ? defaultValue : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set("float", key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue)
        {
            string value = Get("string", key);
            return value == null ? defaultValue : value;
        }

        public static void SetString(string key, string value)
        {
            Set("string", key, value);
        }

        public static bool HasKey(string key)
        {
            return Get("int", key) != null || Get("float", key) != null || Get("string", key) != null;
        }

        public static void DeleteAll()
        {
            Table("int").Clear();
            Table("float").Clear();
            Table("string").Clear();
        }

        /// <summary>
        /// Writes every value to the file; the host calls it when the game ends, as Unity does on quit.
        /// </summary>
        public static void Save()
        {
            Table("int");
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }
    }
}
