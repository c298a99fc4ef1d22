/// <summary>
/// 确认框 with a given page of text, such as the privacy policy: agree answers 1, cancel 0.
/// </summary>
public class Agree_Cancel_HtmlMsgBox : MsgBoxBase
{
    public void Init(string html)
    {
        setInfoText(html);
    }

    private void OnClickAgree()
    {
        Close(1);
    }

    private void OnClickCancel()
    {
        Close(0);
    }
}
