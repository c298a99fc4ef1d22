/// <summary>
/// 玩家数据: the logged-in player's user info and legion, asked of the game server.
/// </summary>
public class UserData : Singleton<UserData>
{
    public UserInfo Info;
    public UserLegion Legion;

    public void RequestUserInfo()
    {
        HttpClient.Instance.Request("user.php?do=GetUserinfo", null, OnAckUserInfo);
    }

    private void OnAckUserInfo(Response ret)
    {
        if (ret.Success)
            Info = new UserInfo(ret.Data);
    }

    public void RequestLegion()
    {
        HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, OnAckLegion);
    }

    private void OnAckLegion(Response ret)
    {
        if (ret.Success)
            Legion = new UserLegion(ret.Data);
    }
}
