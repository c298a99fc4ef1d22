// Stand-in for the XY iOS SDK's static API: called members only, each printed; the account getters
// answer empty.
public static class XySdk
{
    public static void loginQuickly()
    {
        SdkCall.Print("XySdk.loginQuickly");
    }

    public static void exchangeGoods(string price, string billno)
    {
        SdkCall.Print("XySdk.exchangeGoods", price, billno);
    }

    public static string openuid()
    {
        return SdkCall.Print("XySdk.openuid");
    }

    public static string token()
    {
        return SdkCall.Print("XySdk.token");
    }

    public static string xyname()
    {
        return SdkCall.Print("XySdk.xyname");
    }
}
