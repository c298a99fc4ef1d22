/// <summary>
/// 提示框: a text and one button, whose label is a string key too.
/// </summary>
public class Alpha_MsgBox : MsgBoxBase
{
    public UILabel m_labelHints;

    public void Init(string id)
    {
        ShowInfo(id);
    }

    public void Init(string id, string hintsId)
    {
        ShowInfo(id);
        setHintsID(hintsId);
    }

    public void setHintsID(string id)
    {
        if (id != null)
            m_labelHints.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(id) ?? id;
    }

    private void OnClickOK()
    {
        Close(1);
    }
}
