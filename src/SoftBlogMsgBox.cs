/// <summary>
/// 微博分享框: tells of a drawn card of four stars or more, to share it; OK closes it.
/// </summary>
public class SoftBlogMsgBox : MsgBoxBase
{
    public void Init(string id, string[] args)
    {
        setFormatInfo(args);
        ShowInfo(id);
    }

    private void OnClickOK()
    {
        Close(1);
    }
}
