// Stand-in for the 91 iOS SDK connector's static API: called members only, each printed; the
// account getters answer empty.
public static class SdkConector_91ios
{
    public static void NdLoginEx()
    {
        SdkCall.Print("SdkConector_91ios.NdLoginEx");
    }

    public static void NdShowToolBar(int place)
    {
        SdkCall.Print("SdkConector_91ios.NdShowToolBar", place);
    }

    /// <summary>
    /// This only prints: no payment screen opens and no pay result comes back, unlike the SDK.
    /// </summary>
    public static void NdUniPayAsyn(string cooOrderSerial, string productId, string productName, float price, int count, string payDescription)
    {
        SdkCall.Print("SdkConector_91ios.NdUniPayAsyn", cooOrderSerial, productId, productName, price, count, payDescription);
    }

    public static string loginUin()
    {
        return SdkCall.Print("SdkConector_91ios.loginUin");
    }

    public static string nickName()
    {
        return SdkCall.Print("SdkConector_91ios.nickName");
    }

    public static string sessionId()
    {
        return SdkCall.Print("SdkConector_91ios.sessionId");
    }
}
