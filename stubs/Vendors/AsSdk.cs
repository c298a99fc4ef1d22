// Stand-in for the AS iOS SDK's static API: called members only, each printed.
public static class AsSdk
{
    public static void loginQuickly()
    {
        SdkCall.Print("AsSdk.loginQuickly");
    }

    public static void exchangeGoods(int price, string billno, string subject, string uid, int zoneId)
    {
        SdkCall.Print("AsSdk.exchangeGoods", price, billno, subject, uid, zoneId);
    }
}
