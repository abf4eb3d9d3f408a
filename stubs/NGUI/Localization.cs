// Stand-in for the project's customized NGUI: Localization, the key -> text table of the UI. It is read
// on first use from a CSV text ("KEY,Language1,Language2..." then one row per key; fields may be
// "quoted", "" inside quotes is a quote): the Resources text asset "Localization", or what LoadCSV is
// given. The language is kept in PlayerPrefs ("Language"); changing it tells every object (SendMessage
// "OnLocalize").
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Localization
{
    static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string[] mLanguages = new string[0];
    static int mLanguageIndex = -1;
    static string mLanguage;
    static bool mLoaded;

    public static string language
    {
        get
        {
            EnsureLoaded();
            return mLanguage;
        }
        set
        {
            EnsureLoaded();
            if (mLanguage == value) return;
            SelectLanguage(value);
            PlayerPrefs.SetString("Language", mLanguage);
            for (int i = 0; i < SceneManager.sceneCount; ++i)
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                    root.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The text of key in the current language; the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        EnsureLoaded();
        if (key == null) return null;
        string[] vals;
        if (mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out vals) && mLanguageIndex < vals.Length && !string.IsNullOrEmpty(vals[mLanguageIndex]))
            return vals[mLanguageIndex];
        return key;
    }

    /// <summary>
    /// Replaces the table with the CSV text given.
    /// </summary>
    public static bool LoadCSV(string text)
    {
        mLoaded = true;
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        if (string.IsNullOrEmpty(text)) { SelectLanguage(mLanguage); return false; }

        string[] rows = text.Replace("\r\n", "\n").Split('\n');
        List<string> header = ParseRow(rows[0]);
        if (header.Count < 2) { SelectLanguage(mLanguage); return false; }
        mLanguages = header.GetRange(1, header.Count - 1).ToArray();
        for (int r = 1; r < rows.Length; ++r)
        {
            List<string> fields = ParseRow(rows[r]);
            if (fields.Count < 1 || string.IsNullOrEmpty(fields[0])) continue;
            string[] vals = new string[mLanguages.Length];
            for (int i = 0; i < vals.Length && i + 1 < fields.Count; ++i) vals[i] = fields[i + 1];
            mDictionary[fields[0]] = vals;
        }
        SelectLanguage(mLanguage ?? PlayerPrefs.GetString("Language", null));
        return true;
    }

    static void EnsureLoaded()
    {
        if (mLoaded) return;
        mLoaded = true;
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        LoadCSV(asset != null ? asset.text : null);
    }

    // the named language, else the first one the table has
    static void SelectLanguage(string name)
    {
        mLanguageIndex = name != null ? System.Array.IndexOf(mLanguages, name) : -1;
        if (mLanguageIndex < 0 && mLanguages.Length > 0) mLanguageIndex = 0;
        mLanguage = mLanguageIndex >= 0 ? mLanguages[mLanguageIndex] : name;
    }

    static List<string> ParseRow(string row)
    {
        List<string> fields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < row.Length; ++i)
        {
            char c = row[i];
            if (quoted)
            {
                if (c != '"') sb.Append(c);
                else if (i + 1 < row.Length && row[i + 1] == '"') { sb.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(sb.ToString()); sb.Length = 0; }
            else sb.Append(c);
        }
        fields.Add(sb.ToString());
        return fields;
    }
}
