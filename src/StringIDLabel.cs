using UnityEngine;

/// <summary>
/// 字符串ID标签: a label whose text comes from the string table by its stringID.
/// </summary>
public class StringIDLabel : UILabel
{
    private string m_strStringID = string.Empty;

    public Vector2 FontSize
    {
        get { return new Vector2(transform.localScale.x, transform.localScale.y); }
        set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
    }

    public string stringID
    {
        get { return m_strStringID; }
        set
        {
            m_strStringID = value ?? string.Empty;
            if (m_strStringID.Length > 0)
                text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(m_strStringID) ?? m_strStringID;
        }
    }

    /// <summary>
    /// Sets the text to the stringID's string with "$0", "$1"... replaced by the arguments.
    /// </summary>
    public void Format(string[] args)
    {
        string str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(m_strStringID) ?? m_strStringID;
        text = LanguageSystem.Format(str, args);
    }
}
