using LitJson;
using UnityEngine;

/// <summary>
/// 通行证数据: the passport and the login key of the current login mode, kept in PlayerPrefs
/// ("SPP_User" for spp, "Master_User" and "Master_Server" for master, "PassPort" for passport).
/// </summary>
public static class UserPassportData
{
    public class SppInfo
    {
        public string PUID = string.Empty;
        public string PSign = string.Empty;
        public string PTime = string.Empty;
        public string PWSign = string.Empty;
    }

    public static SppInfo m_spp_info
    {
        get
        {
            JsonData spp = Load("SPP_User");
            return new SppInfo
            {
                PUID = spp.Field("PUID"),
                PSign = spp.Field("PSign"),
                PTime = spp.Field("PTime"),
                PWSign = spp.Field("PWSign")
            };
        }
    }

    private static string UserKey
    {
        get
        {
            if (GameClient.Instance.isMaster)
                return "Master_User";
            return GameClient.Instance.isPassport ? "PassPort" : "SPP_User";
        }
    }

    private static JsonData Load(string key)
    {
        string str = PlayerPrefs.GetString(key);
        return string.IsNullOrEmpty(str) ? null : JsonMapper.ToObject(str);
    }

    private static string User(string key)
    {
        return Load(UserKey).Field(key);
    }

    private static string Server(string masterKey, string passportKey, string sppKey)
    {
        if (GameClient.Instance.isMaster)
            return Load("Master_Server").Field(masterKey);
        // spp: the server chosen in the service's list; the kept passport holds none.
        if (GameClient.Instance.isSpp)
            return Renbemex.SPP.ServerInfo.Field(sppKey);
        return User(passportKey);
    }

    public static string Uid { get { return GameClient.Instance.isSpp ? m_spp_info.PUID : User("Uid"); } }
    public static string Uin { get { return User("Uin"); } }
    public static string UserName { get { return User("UserName"); } }
    // Before the first channel login nothing is kept: the plat is the client's origin.
    public static string Plat { get { string plat = User("Plat"); return plat.Length > 0 ? plat : GameClient.Instance.m_strOrigin; } }
    public static string Key { get { return User("Key"); } }
    public static string Timestamp { get { return User("Timestamp"); } }
    public static string Ppsign { get { return User("Ppsign"); } }
    public static string Sign { get { return User("Sign"); } }
    public static string AccessToken { get { return User("AccessToken"); } }
    public static string GameServerID { get { return Server("GS_ID", "GameServerID", "ServerId"); } }
    public static string GameServerIP { get { return Server("GS_IP", "GameServerIP", "GSHost"); } }
    public static string ServerName { get { return Server("GS_NAME", "ServerName", "ServerName"); } }

    public static void writeSPP(string json)
    {
        PlayerPrefs.SetString("SPP_User", json);
    }

    public static void writePassPort(string json)
    {
        PlayerPrefs.SetString("PassPort", json);
    }

    public static void writeMaster(JsonData uinfo, JsonData server)
    {
        PlayerPrefs.SetString("Master_User", uinfo.ToJson());
        PlayerPrefs.SetString("Master_Server", server.ToJson());
    }

    /// <summary>
    /// Whether a user of the current login mode is kept.
    /// </summary>
    public static bool haveLoginCache()
    {
        return PlayerPrefs.HasKey(UserKey);
    }

    /// <summary>
    /// Whether the kept user holds the key that the game server login signs with.
    /// </summary>
    public static bool hasLoginGameKey()
    {
        if (GameClient.Instance.isSpp)
            return m_spp_info.PSign.Length > 0;
        return (GameClient.Instance.isMaster ? Ppsign : Key).Length > 0;
    }

    public static void deleteLoginGameKey()
    {
        PlayerPrefs.DeleteKey(UserKey);
    }
}
