// Stand-in for the UC game SDK's static Unity API (UCGameSdk): called members only, each printed.
public static class UCGameSdk
{
    public static void initSDK(bool debugMode, int logLevel, int cpId, int gameId, int serverId, string serverName, bool enablePayHistory, bool enableLogout)
    {
        SdkCall.Print("UCGameSdk.initSDK", debugMode, logLevel, cpId, gameId, serverId, serverName, enablePayHistory, enableLogout);
    }

    public static void login(bool enableGameAccount, string gameAccountTitle)
    {
        SdkCall.Print("UCGameSdk.login", enableGameAccount, gameAccountTitle);
    }

    /// <summary>
    /// This only prints: no payment screen opens and no pay result callback follows, as it would
    /// from the SDK.
    /// </summary>
    public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
    {
        SdkCall.Print("UCGameSdk.pay", allowContinuousPay, amount, serverId, roleId, roleName, grade, customInfo, notifyUrl);
    }

    public static void notifyZone(string zoneName, string roleId, string roleName)
    {
        SdkCall.Print("UCGameSdk.notifyZone", zoneName, roleId, roleName);
    }

    public static void submitExtendData(string type, string data)
    {
        SdkCall.Print("UCGameSdk.submitExtendData", type, data);
    }
}
