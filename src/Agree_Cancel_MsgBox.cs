/// <summary>
/// 确认框: a text with agree (answers 1) and cancel (answers 0).
/// </summary>
public class Agree_Cancel_MsgBox : MsgBoxBase
{
    public void Init(string id)
    {
        ShowInfo(id);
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
