// Stand-in for Unity's PlayerPrefs: kept on disk across runs as Unity keeps them, in one file (PlayerPrefs.json) under
// Application.persistentDataPath: read at the start (the first use), written on Save, at Application.Quit and when the program ends.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static PlayerPrefs() => AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();

        static Dictionary<string, object> Values => values ?? (values = Read());
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        /// <summary>Writes the values to the file, each under its type.</summary>
        public static void Save()
        {
            if (values == null) return;
            var file = new JObject { ["int"] = new JObject(), ["float"] = new JObject(), ["string"] = new JObject() };
            foreach (KeyValuePair<string, object> pair in values)
                file[pair.Value is int ? "int" : pair.Value is float ? "float" : "string"][pair.Key] = new JValue(pair.Value);
            File.WriteAllText(FilePath, file.ToString());
        }

        /// <summary>Forgets the values of the run: the next use reads them from the folder persistentDataPath points at, as at a start.</summary>
        internal static void Forget() => values = null;

        static Dictionary<string, object> Read()
        {
            var read = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return read;
            JObject file = JObject.Parse(File.ReadAllText(FilePath));
            foreach (JProperty p in file["int"]) read[p.Name] = (int)p.Value;
            foreach (JProperty p in file["float"]) read[p.Name] = (float)p.Value;
            foreach (JProperty p in file["string"]) read[p.Name] = (string)p.Value;
            return read;
        }
    }
}
