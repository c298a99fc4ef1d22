using System.Collections.Generic;
using LitJson;

/// <summary>
/// 语言系统: the client's language, its string table (Resources/Language/idtable_&lt;language&gt;)
/// and its sensitive-word filter (Resources/Language/sensitive_&lt;language&gt;).
/// </summary>
public class LanguageSystem : Singleton<LanguageSystem>
{
    public class StringTable
    {
        private readonly JsonData m_table;

        public StringTable(JsonData table)
        {
            m_table = table;
        }

        /// <summary>
        /// The string of the key, or null when the table has none.
        /// </summary>
        public string GetUIString(string key)
        {
            if (key == null || !m_table.Contains(key))
                return null;
            return m_table[key].ToString();
        }
    }

    public class SensitiveFilter
    {
        private readonly List<string> m_words = new List<string>();

        public SensitiveFilter(JsonData words)
        {
            if (words != null && words.IsArray)
                for (int i = 0; i < words.Count; i++)
                    m_words.Add(words[i].ToString());
        }

        /// <summary>
        /// The text with each sensitive word replaced by as many '*'.
        /// </summary>
        public string Filter(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (string word in m_words)
                if (word.Length > 0)
                    text = text.Replace(word, new string('*', word.Length));
            return text;
        }
    }

    private StringTable m_idTable;
    private SensitiveFilter m_sensitive;
    private string m_loadedLanguage;

    public string CurrentLanguage
    {
        get { return GameClient.Instance.m_strLanguage; }
    }

    public StringTable IDTable
    {
        get
        {
            Reload();
            return m_idTable;
        }
    }

    public SensitiveFilter Sensitive
    {
        get
        {
            Reload();
            return m_sensitive;
        }
    }

    private void Reload()
    {
        if (m_loadedLanguage == CurrentLanguage)
            return;
        m_loadedLanguage = CurrentLanguage;
        m_idTable = new StringTable(FileUtils.ReadResourceTextToJson("Language/idtable_" + m_loadedLanguage) ?? new JsonData());
        m_sensitive = new SensitiveFilter(FileUtils.ReadResourceTextToJson("Language/sensitive_" + m_loadedLanguage));
    }

    /// <summary>
    /// The string of the key with "$0", "$1"... replaced by the arguments.
    /// </summary>
    public static string Format(string text, string[] args)
    {
        if (text == null || args == null)
            return text;
        for (int i = 0; i < args.Length; i++)
            text = text.Replace("$" + i, args[i]);
        return text;
    }
}
