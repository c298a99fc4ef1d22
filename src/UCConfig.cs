/// <summary>
/// UC渠道配置: the values LoginRegisterUI hands to UCGameSdk.initSDK, the server id Recharge pays on,
/// and whether MainInterface has sent the role's login data to UC.
/// </summary>
public static class UCConfig
{
	public static bool debugMode = false;
	public static int logLevel = 0;
	// The channel's own ids go here; 0 until they are given.
	public static int cpid = 0;
	public static int gameid = 0;
	public static int serverid = 0;
	public static string servername = string.Empty;
	public static bool enablePayHistory = true;
	public static bool enableLogout = true;

	public static bool haveSentLoginData = false;
}
