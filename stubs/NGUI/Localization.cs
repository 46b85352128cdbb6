// Stand-in for NGUI's Localization: reads Resources/Localization.txt beside the program, a CSV of KEY and one column a language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
    private static string[] languages;
    private static Dictionary<string, string[]> texts;
    private static int column = 1;

    public static string[] knownLanguages
    {
        get
        {
            Load();
            return languages;
        }
    }

    /// <summary>
    /// The first language of the file until another known one is chosen.
    /// </summary>
    public static string language
    {
        get
        {
            Load();
            return languages[column - 1];
        }
        set
        {
            Load();
            int i = Array.IndexOf(languages, value);
            if (i >= 0)
            {
                column = i + 1;
            }
        }
    }

    /// <summary>
    /// The text of key in the current language, or the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        Load();
        string[] row;
        if (texts.TryGetValue(key, out row) && column < row.Length && row[column] != string.Empty)
        {
            return row[column];
        }
        return key;
    }

    private static void Load()
    {
        if (texts != null)
        {
            return;
        }
        texts = new Dictionary<string, string[]>();
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")))
        {
            if (line.Trim() == string.Empty)
            {
                continue;
            }
            string[] row = Split(line);
            if (languages == null)
            {
                languages = new string[row.Length - 1];
                Array.Copy(row, 1, languages, 0, languages.Length);
            }
            else
            {
                texts[row[0]] = row;
            }
        }
    }

    /// <summary>
    /// Splits a CSV line; a quoted field may hold commas and doubled quotes.
    /// </summary>
    private static string[] Split(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
            {
                field.Append('"');
                i++;
            }
            else if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ',' && !quoted)
            {
                fields.Add(field.ToString());
                field.Length = 0;
            }
            else
            {
                field.Append(c);
            }
        }
        fields.Add(field.ToString());
        return fields.ToArray();
    }
}
