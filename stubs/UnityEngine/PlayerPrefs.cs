// Stand-in for Unity's PlayerPrefs: kept in memory; when EngineLoop.PrefsFile names a file, they
// are loaded from it on assignment and written to it, as JSON, on every Set.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static string file;
        // An int or a string per key.
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue)
            => prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static string GetString(string key, string defaultValue)
            => prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            prefs[key] = value;
            if (string.IsNullOrEmpty(file))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonConvert.SerializeObject(new SortedDictionary<string, object>(prefs), Formatting.Indented));
        }

        // A file that exists replaces the prefs in memory: {"key": 1, "other": "text"}. An empty file
        // is a store with no prefs yet, as a missing one is.
        internal static void Attach(string path)
        {
            file = path;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;
            string json = File.ReadAllText(path);
            if (json.Trim().Length == 0)
                return;
            prefs.Clear();
            foreach (KeyValuePair<string, JToken> pair in JObject.Parse(json))
            {
                if (pair.Value.Type == JTokenType.Integer)
                    prefs[pair.Key] = (int)pair.Value;
                else if (pair.Value.Type == JTokenType.String)
                    prefs[pair.Key] = (string)pair.Value;
            }
        }

        internal static void Forget()
        {
            file = null;
            prefs.Clear();
        }
    }
}
