// Stand-in for UnityEngine.PlayerPrefs: a text file in Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath(string dir) { return Path.Combine(dir, "PlayerPrefs.txt"); }

        // Reloaded whenever the data path changes (tests switch GOTOSEE_DATA between boots).
        static Dictionary<string, object> Values
        {
            get
            {
                var dir = Application.persistentDataPath;
                if (values != null && loadedFrom == dir) return values;
                values = new Dictionary<string, object>();
                loadedFrom = dir;
                if (File.Exists(FilePath(dir)))
                    foreach (var line in File.ReadAllLines(FilePath(dir), Encoding.UTF8))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Unescape(p[2]);
                        values[Unescape(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        internal static void Unload() { lock (gate) values = null; }

        public static void Save()
        {
            lock (gate)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
                }
                File.WriteAllText(FilePath(loadedFrom), sb.ToString(), new UTF8Encoding(false));
            }
        }

        /// <summary>
        /// Each Set, DeleteKey and DeleteAll call writes the whole store to the file at once. Unity
        /// instead writes preferences to disk only on PlayerPrefs.Save or when the application
        /// quits.
        /// </summary>
        static void Set(string key, object value) { lock (gate) Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Values.Remove(key); Save(); }
        public static void DeleteAll() { lock (gate) Values.Clear(); Save(); }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
