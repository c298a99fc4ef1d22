// Stand-in for the TXWY iOS SDK's static API: called members only, each printed; the account
// getters answer empty.
public static class TxwySDKIOS
{
    public static void OnBtnLoginClick()
    {
        SdkCall.Print("TxwySDKIOS.OnBtnLoginClick");
    }

    public static string GetUid()
    {
        return SdkCall.Print("TxwySDKIOS.GetUid");
    }

    public static string GetSid()
    {
        return SdkCall.Print("TxwySDKIOS.GetSid");
    }

    public static string GetUname()
    {
        return SdkCall.Print("TxwySDKIOS.GetUname");
    }
}
