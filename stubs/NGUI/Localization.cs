// Stand-in for NGUI's Localization: texts by key from Resources/Localization (CSV: KEY,language,...);
// setting the language sends OnLocalize to every active object.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] mHeader;
    static Dictionary<string, string[]> mDict;
    static int mColumn = 1;

    public static string language
    {
        get
        {
            Load();
            return mColumn < mHeader.Length ? mHeader[mColumn] : null;
        }
        set
        {
            Load();
            int i = System.Array.IndexOf(mHeader, value);
            if (i < 1)
                return;
            // The choice lasts only for this run, while NGUI's Localization also saves the chosen
            // language in PlayerPrefs.
            mColumn = i;
            EngineHost.SendToAll("OnLocalize", null);
        }
    }

    public static string Get(string key)
    {
        Load();
        string[] row;
        if (key != null && mDict.TryGetValue(key, out row) && mColumn < row.Length && row[mColumn] != "")
            return row[mColumn];
        return key;
    }

    static void Load()
    {
        if (mDict != null)
            return;
        mDict = new Dictionary<string, string[]>();
        mHeader = new string[0];
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null)
            return;
        foreach (string line in asset.text.Split('\n'))
        {
            string[] cells = Cells(line.TrimEnd('\r'));
            if (cells[0] == "")
                continue;
            if (mHeader.Length == 0)
                mHeader = cells;
            else
                mDict[cells[0]] = cells;
        }
    }

    static string[] Cells(string line)
    {
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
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
                cell.Length = 0;
            }
            else
                cell.Append(c);
        }
        cells.Add(cell.ToString());
        return cells.ToArray();
    }
}
