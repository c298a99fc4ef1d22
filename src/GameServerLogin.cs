/*
 * Sends the game-server login request for whichever of three account modes GameClient has flagged:
 * passport, master or SPP. Login picks the mode. Each mode method first points
 * GameClient.m_strHost at the game server, because HttpClient.Request builds its URL from that
 * host. It then fills a form from UserPassportData and GameClient and posts it to its own
 * login.php action. Each mode wraps the caller's callback in a non-null delegate, so HttpClient
 * always runs its full reply and error-handler path, and the caller receives the shared Response
 * after any mode-specific logging.
 */
using UnityEngine;

/// <summary>
/// 完成登陆通讯服、游戏服动作 （passport模式）
/// </summary>
public static class GameServerLogin
{
    /// <summary>
    /// 登陆.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public static void Login(HttpClient.OnResponse callback)
    {
        // The flags are tested in this order, so when several are true only the first one counts;
        // when none is true no request is sent and callback is never called.
        if (GameClient.Instance.isPassport)
            LoginForPassport(callback);
        else if(GameClient.Instance.isMaster)
            LoginForMaster(callback);
        else if(GameClient.Instance.isSpp)
            LoginForSPP(callback);
    }

    /// <summary>
    /// 登陆 passport使用.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public static void LoginForPassport(HttpClient.OnResponse callback)
    {
        var strOrigin = GameClient.Instance.m_strOrigin;
        string strAppDeviceToken, strKey, strUserName;
        var strTimestamp = UserPassportData.Timestamp;
        string strUDID, strPassword;
        strUDID = GameClient.Instance.UDID;
        // In this mode the device token is always sent as an empty string.
        strAppDeviceToken = string.Empty;

        //游戏服分配接口返回
        strKey = UserPassportData.Key;
        strUserName = UserPassportData.UserName;
        strPassword = UserPassportData.Uid;
        // The host must be set before Request, which joins m_strHost, the action, an &v= sequence
        // and GameClient.Param into the URL.
        GameClient.Instance.m_strHost = UserPassportData.GameServerIP;

        var form = new WWWForm();
        form.AddField("Udid", strUDID);
        form.AddField("time", strTimestamp);
        form.AddField("UserName", strUserName);
        form.AddField("Origin", strOrigin);
        form.AddField("key", strKey);
        form.AddField("Password", strPassword);
        form.AddField("Devicetoken", strAppDeviceToken);
        // The wrapper delegate is never null, so HttpClient still reaches its error handler even
        // when callback is null; callback then receives HttpClient's shared Response object.
        HttpClient.Instance.Request("login.php?do=PassportLogin", form, delegate(Response ret)
        {
            if (callback != null)
                callback(ret);
        });
    }


    public static void LoginForMaster(HttpClient.OnResponse callback)
    {
        // The host comes from the same passport data as in LoginForPassport, again set before the
        // request builds its URL.
        GameClient.Instance.m_strHost = UserPassportData.GameServerIP;

        var form = new WWWForm();
        form.AddField("plat", UserPassportData.Plat);
        form.AddField("Udid", GameClient.Instance.UDID);
        form.AddField("uin", UserPassportData.Uin); //长期存储的需要座位accessToken
        form.AddField("nick", UserPassportData.UserName);
        form.AddField("time", UserPassportData.Timestamp);
        form.AddField("ppsign", UserPassportData.Ppsign);
        form.AddField("Origin", GameClient.Instance.m_strOrigin);
        // Push and advertising identifiers are all sent as empty strings in this mode.
        form.AddField("Devicetoken", string.Empty);
        form.AddField("GCM_DEVICE_ID", string.Empty);
        form.AddField("IDFA", string.Empty);
        HttpClient.Instance.Request("login.php?do=MpLogin", form, delegate (Response ret)
        {
            DebugLog.Log("login.php?do=MpLogin " + (ret.Success ? "Success" : "Failed"));
            if (callback != null)
                callback(ret);
        });
    }

    public static void LoginForSPP(HttpClient.OnResponse callback)
    {
        var strOrigin = GameClient.Instance.m_strOrigin;
        string PUID, PSign, PTime, PWSign, UDID;
        string strAppDeviceToken = string.Empty;
        PUID = UserPassportData.m_spp_info.PUID;
        PSign = UserPassportData.m_spp_info.PSign;
        PTime = UserPassportData.m_spp_info.PTime;
        PWSign = UserPassportData.m_spp_info.PWSign;

        UDID = GameClient.Instance.UDID;
        // Unlike the other two modes, the host comes from Renbemex.SPP.GSHost rather than from
        // UserPassportData.
        GameClient.Instance.m_strHost = Renbemex.SPP.GSHost;

        var form = new WWWForm();
        form.AddField("PUID", PUID);
        form.AddField("PSign", PSign);
        form.AddField("PTime", PTime);
        form.AddField("PWSign", PWSign);
        form.AddField("Udid", UDID);
        form.AddField("Devicetoken", strAppDeviceToken);
        form.AddField("Origin", strOrigin);

        // PSign and PWSign are written as *** in the log; the other fields are logged as they are
        // sent.
        DebugLog.Log("LoginForSPP PUID:" + PUID +
            " PSign:***" +
            " PTime:" + PTime +
            " PWSign:***" +
            " Udid:" + UDID +
            " Devicetoken:" + strAppDeviceToken + 
            " Origin:" + strOrigin);
        HttpClient.Instance.Request("login.php?do=SppLogin", form, delegate (Response ret)
        {
            DebugLog.Log("login.php?do=SppLogin " + (ret.Success ? "Success" : "Failed"));
            if (ret.Success)
            {
                if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)
                {
                }
            }
            // callback runs for both success and failure, after the result has been logged.
            if (callback != null)
                callback(ret);
        });
    }

}
