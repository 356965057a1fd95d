// Stand-in for the Unity engine's PlayerPrefs: kept in a JSON file that the host names, read back
// on the next start.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _filePath;
        private static Dictionary<string, string> _strings = new Dictionary<string, string>();
        private static Dictionary<string, int> _ints = new Dictionary<string, int>();

        private class Stored
        {
            public Dictionary<string, string> Strings { get; set; }
            public Dictionary<string, int> Ints { get; set; }
        }

        /// <summary>
        /// Setting the file reads the prefs it holds, or starts empty when it does not exist.
        /// </summary>
        public static string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                var stored = File.Exists(value) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(value)) : new Stored();
                _strings = stored.Strings ?? new Dictionary<string, string>();
                _ints = stored.Ints ?? new Dictionary<string, int>();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _strings.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _strings[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _ints.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        public static void Save()
        {
            if (_filePath != null)
            {
                File.WriteAllText(_filePath, JsonSerializer.Serialize(new Stored { Strings = _strings, Ints = _ints }));
            }
        }
    }
}
