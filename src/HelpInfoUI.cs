/// <summary>
/// 说明面板: a help text by its number; the daily-charge one counts the rebates.
/// </summary>
public class HelpInfoUI : PopupPanel
{
    private string m_strText;

    public void Init(int id)
    {
        m_strText = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("helpInfo_" + id);
        m_labelInfo.text = m_strText;
    }

    public void SetFanli(int count)
    {
        m_labelInfo.text = LanguageSystem.Format(m_strText, new string[] { count.ToString() });
    }
}
