// Stand-in for NGUI's Localization: texts from Resources/Localization.csv (KEY,<language>... columns, no quoting).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string[]> _table;
    private static string[] _languages;
    private static string _language;
    private static int _column = -1;

    /// <summary>
    /// Setting it selects that column and stores the choice in PlayerPrefs under "Language".
    /// </summary>
    public static string language
    {
        get
        {
            return _language ?? PlayerPrefs.GetString("Language", "English");
        }
        set
        {
            Load();
            _language = value;
            _column = Array.IndexOf(_languages, value);
            PlayerPrefs.SetString("Language", value);
        }
    }

    /// <summary>
    /// The text in the current language, or the key itself when it has none.
    /// </summary>
    public static string Get(string key)
    {
        if (_language == null)
        {
            language = PlayerPrefs.GetString("Language", "English");
        }

        string[] row;
        if (_column > 0 && _table.TryGetValue(key, out row) && _column < row.Length && row[_column].Length > 0)
        {
            return row[_column];
        }
        return key;
    }

    private static void Load()
    {
        if (_table != null)
        {
            return;
        }

        _table = new Dictionary<string, string[]>();
        _languages = new string[0];
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv");
        if (!File.Exists(path))
        {
            Debug.Log("Localization: " + path + " not found");
            return;
        }

        string[] lines = File.ReadAllLines(path);
        _languages = lines[0].Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] row = lines[i].Split(',');
            if (row[0].Length > 0)
            {
                _table[row[0]] = row;
            }
        }
    }
}
