// Stands in for the Unity engine: UnityEngine.PlayerPrefs, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        // Values are int or string; the file is reread whenever the data path changes.
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedPath;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", FileName); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || s_LoadedPath != path)
                {
                    s_Values = Load(path);
                    s_LoadedPath = path;
                }
                return s_Values;
            }
        }

        // One "kind key value" line per entry: i or s, then the escaped key and value.
        private static Dictionary<string, object> Load(string path)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return values;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(' ');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(parts[1]);
                string text = Uri.UnescapeDataString(parts[2]);
                values[key] = parts[0] == "i" ? int.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : text;
            }
            return values;
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                string text = Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
                lines.Add((pair.Value is int ? "i " : "s ") + Uri.EscapeDataString(pair.Key) + " " + Uri.EscapeDataString(text));
            }
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every change is written to the file at once here, while Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        // A new start reads the file again.
        internal static void Reset()
        {
            s_Values = null;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
