/// <summary>
/// 充值中心: opens the recharge screen.
/// </summary>
public static class PayCenter
{
    public static void Open()
    {
        UISystem.Instance.CreateLayer("Recharge/Recharge");
    }
}
