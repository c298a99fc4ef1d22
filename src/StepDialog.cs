using UnityEngine;

/// <summary>
/// 引导对话框: shows a tutorial step's text and the names of its people; a tap answers the callback.
/// </summary>
public class StepDialog : MonoBehaviour
{
    public UILabel m_labelText;
    public UILabel m_labelLeftName;
    public UILabel m_labelRightName;

    private MessageBox.MessageBoxCallback m_pfunCallback;

    public void Init(Dialogue dialog, string path)
    {
        m_labelText.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(dialog.strId) ?? dialog.strId;
        m_labelLeftName.text = dialog.leftName ?? string.Empty;
        m_labelRightName.text = dialog.rightName ?? string.Empty;
    }

    public void SetCallback(MessageBox.MessageBoxCallback callback)
    {
        m_pfunCallback = callback;
    }

    void OnClick()
    {
        if (m_pfunCallback != null)
            m_pfunCallback(0);
    }
}
