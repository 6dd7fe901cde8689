// Stand-in for UnityEngine: PlayerPrefs kept in memory, saved to a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        private static bool s_loaded;

        private static string FilePath
        {
            // Prefs are kept in a text file under persistentDataPath here, whereas Unity keeps
            // them in a platform store such as the registry on Windows.
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (!s_loaded)
                {
                    s_loaded = true;
                    Load();
                }
                return s_values;
            }
        }

        private static void Load()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(parts[1]);
                string value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i")
                {
                    s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "f")
                {
                    s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    s_values[key] = value;
                }
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        internal static void Reset()
        {
            s_values.Clear();
            s_loaded = true;
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }
}
