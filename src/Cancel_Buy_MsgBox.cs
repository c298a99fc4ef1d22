/// <summary>
/// 取消/购买框: too little cash; Buy (answers 1) opens the recharge screen, Cancel (0) closes.
/// </summary>
public class Cancel_Buy_MsgBox : MsgBoxBase
{
    public void Init(string id)
    {
        ShowInfo(id);
    }

    private void OnClickBuy()
    {
        Close(1);
        PayCenter.Open();
    }

    private void OnClickCancel()
    {
        Close(0);
    }
}
