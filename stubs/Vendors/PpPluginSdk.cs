// Stand-in for the PP iOS SDK plugin's static API: called members only, each printed.
public static class PpPluginSdk
{
    public static void exchangeGoods(int price, string billno, string subject, string roleId, int zoneId)
    {
        SdkCall.Print("PpPluginSdk.exchangeGoods", price, billno, subject, roleId, zoneId);
    }
}
