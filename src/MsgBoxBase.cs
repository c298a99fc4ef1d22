using UnityEngine;

/// <summary>
/// 消息框基类: the text of a message box, from a string key or given, and its callback, answered
/// when a button closes the box.
/// </summary>
public class MsgBoxBase : MonoBehaviour
{
    public UILabel m_labelInfo;

    private CallbackInt m_pfunCallback;
    private string m_strInfoID;
    private string[] m_aFormatInfo;

    public void SetCallback(CallbackInt callback)
    {
        m_pfunCallback = callback;
    }

    public void setInfoText(string text)
    {
        m_strInfoID = null;
        m_labelInfo.text = text;
    }

    /// <summary>
    /// The values for "$0", "$1"... in the key's string, before or after Init.
    /// </summary>
    public void setFormatInfo(string[] args)
    {
        m_aFormatInfo = args;
        if (m_strInfoID != null)
            ShowInfo(m_strInfoID);
    }

    protected void ShowInfo(string id)
    {
        m_strInfoID = id;
        string str = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id) ?? id;
        m_labelInfo.text = LanguageSystem.Format(str, m_aFormatInfo);
    }

    protected void Close(int ret)
    {
        UISystem.Instance.Backward(gameObject);
        if (m_pfunCallback != null)
            m_pfunCallback(ret);
    }
}
