using LitJson;

/// <summary>
/// 玩家数据: the logged-in player's user info, legion and welfare, asked of the game server. Each
/// answer is also handed to the screens (UISystem.BroadcastMessage "OnGet..."), which wait for them.
/// </summary>
public class UserData : Singleton<UserData>
{
    // Seconds between the user info requests that StartRequestUserInfo starts.
    private const float c_fUserInfoInterval = 60f;

    public UserInfo Info;
    public UserLegion Legion;
    public JsonData Welfare;
    private bool m_bRequestingUserInfo;

    private static void Request(string operation, HttpClient.OnResponse onAck, string message)
    {
        HttpClient.Instance.Request(operation, null, delegate(Response ret)
        {
            if (onAck != null)
                onAck(ret);
            UISystem.Instance.BroadcastMessage(message, ret);
        });
    }

    public void RequestUserInfo()
    {
        Request("user.php?do=GetUserinfo", OnAckUserInfo, "OnGetUserInfo");
    }

    private void OnAckUserInfo(Response ret)
    {
        if (!ret.Success)
            return;
        Info = new UserInfo(ret.Data);
        UISystem.Instance.BroadcastMessage("OnChargeChanged");
        UISystem.Instance.BroadcastMessage("OnDailyChargeChanged");
    }

    /// <summary>
    /// 开始定时请求用户信息: asks for the user info again every minute, from the first call on.
    /// </summary>
    public void StartRequestUserInfo()
    {
        if (m_bRequestingUserInfo)
            return;
        m_bRequestingUserInfo = true;
        GameClient.Instance.NextTick(OnUserInfoTimer, c_fUserInfoInterval);
    }

    private void OnUserInfoTimer()
    {
        RequestUserInfo();
        GameClient.Instance.NextTick(OnUserInfoTimer, c_fUserInfoInterval);
    }

    public void RequestLegion()
    {
        Request("legion.php?do=GetUserLegion", OnAckLegion, "OnGetUserLegion");
    }

    private void OnAckLegion(Response ret)
    {
        if (ret.Success)
            Legion = new UserLegion(ret.Data);
    }

    public void RequestThieves()
    {
        Request("thieves.php?do=GetThieves", null, "OnGetThieves");
    }

    public void RequestUserCardGroup()
    {
        Request("card.php?do=GetCardGroup", null, "OnGetUserCardGroup");
    }

    public void RequestUserCards()
    {
        Request("card.php?do=GetUserCards", null, "OnGetUserCards");
    }

    public void RequestUserRunes()
    {
        Request("rune.php?do=GetUserRunes", null, "OnGetUserRunes");
    }

    public void RequestWelfare()
    {
        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, OnAckGetWelfare);
    }

    public void OnAckGetWelfare(Response ret)
    {
        if (ret.Success)
            Welfare = ret.Data;
    }
}
