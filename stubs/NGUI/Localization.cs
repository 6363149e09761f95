// Stand-in for NGUI's Localization: Get(key) in the current language, read from the column of that
// name in Resources/Localization.csv (first row "KEY,English,..."), falling back to English, then
// to the key itself.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    /// <summary>
    /// In this stub this is a plain field, so setting it loads and saves nothing. NGUI's language
    /// property loads the chosen language and stores it in PlayerPrefs.
    /// </summary>
    public static string language = "English";

    static string[] mLanguages;
    static Dictionary<string, string[]> mValues;

    public static string Get(string key)
    {
        if (mValues == null)
            Load();
        string[] row;
        if (!mValues.TryGetValue(key, out row))
            return key;
        int index = System.Array.IndexOf(mLanguages, language);
        if (index > 0 && index < row.Length && row[index].Length > 0)
            return row[index];
        return row.Length > 1 ? row[1] : key;
    }

    static void Load()
    {
        mValues = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null)
            return;
        foreach (string line in asset.text.Replace("\r", "").Split('\n'))
        {
            if (line.Length == 0)
                continue;
            string[] cells = SplitCsv(line);
            if (mLanguages.Length == 0)
                mLanguages = cells;
            else
                mValues[cells[0]] = cells;
        }
    }

    static string[] SplitCsv(string line)
    {
        List<string> cells = new List<string>();
        System.Text.StringBuilder cell = new System.Text.StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                cell.Append(line[++i]);
            else if (c == '"')
                quoted = !quoted;
            else if (c == ',' && !quoted)
            {
                cells.Add(cell.ToString());
                cell.Clear();
            }
            else
                cell.Append(c);
        }
        cells.Add(cell.ToString());
        return cells.ToArray();
    }
}
