// Stands in for the Unity engine: saved preferences, kept in memory and written to PlayerPrefs.txt in the working directory by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> values = Read();

        static Dictionary<string, object> Read()
        {
            var read = new Dictionary<string, object>();
            if (!File.Exists(FileName)) return read;
            foreach (string line in File.ReadAllLines(FileName))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                switch (parts[1])
                {
                    case "int": read[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
                    case "float": read[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture); break;
                    default: read[parts[0]] = parts[2]; break;
                }
            }
            return read;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }

        /// <summary>A key saved as another type reads as 0, as in Unity.</summary>
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void DeleteAll() { values.Clear(); }

        /// <summary>
        /// Nothing reaches the file unless this is called, whereas Unity also writes preferences to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(pair.Key + "\t" + type + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
            }
            File.WriteAllLines(FileName, lines);
        }
    }
}
