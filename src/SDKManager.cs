/// <summary>
/// 渠道SDK管理: the channel platforms that the client can be built for.
/// </summary>
public class SDKManager : Singleton<SDKManager>
{
    public enum MasterPlatform
    {
        None,
        Android360,
        Android91,
        Anzhi,
        As,
        Baidu,
        BaiduDk,
        DL,
        Huawei,
        IOS_91,
        IOS_TXWY,
        JallanorEn,
        KY,
        Kudong,
        LenovoNew,
        LenovoStore,
        Meizu,
        Oppo,
        PP,
        QQ_MSDK,
        Rodcell,
        TXWY,
        UC,
        Vivo,
        WDJ,
        Wellevo,
        XiaoMi,
        Xy,
        YKH,
        YXGame,
        Youku,
        iOS_JallanorEn
    }

    /// <summary>
    /// Hands the logged-in account, its name and its game server to the TalkingData analytics.
    /// </summary>
    public void SetTDAccount(string uid, string name, string server)
    {
        TDGAAccount account = TDGAAccount.SetAccount(uid);
        account.SetAccountName(name);
        account.SetGameServer(server);
    }
}
