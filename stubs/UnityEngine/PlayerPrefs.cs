// Stand-in for Unity's PlayerPrefs: kept in a file in the folder named by FANTASY_JOURNEY_DATA (default: "save" beside the build) (engine not rebuilt here)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        PlayerPrefs() { }
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> data;

        internal static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("FANTASY_JOURNEY_DATA");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "save") : dir;
            }
        }

        internal static void Reload() => data = null;

        // One line a key: kind (i, f, s), tab, key, tab, value; backslash escapes keep tabs and line breaks exact.
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                var file = Path.Combine(Folder, FileName);
                if (!File.Exists(file)) return data;
                foreach (var line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    switch (parts[0])
                    {
                        case "i": data[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                        case "f": data[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                        case "s": data[key] = value; break;
                    }
                }
                return data;
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, FileName), sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every Set call rewrites the whole file at once, where Unity keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Data[key] = value; Write(); }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
        public static void DeleteAll() { Data.Clear(); Write(); }
        public static void Save() => Write();
    }
}
