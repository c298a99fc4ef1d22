/*
 * Builds typed fields once, in the constructor, from one JSON answer. Numbers go through Int, so a
 * field that is not an integer reads as 0. The flags hadCharged, hadDailyCharged and Boss are true
 * for any nonzero number. FreshStep is kept whole and read or written per guide id by GetFreshStep
 * and SetFreshStep.
 */
using LitJson;

/// <summary>
/// 玩家信息: the player's user info, as user.php?do=GetUserinfo answers it.
/// </summary>
public class UserInfo
{
    public string UID;
    public string UserName;
    public string NickName;
    public string InviteCode;
    public int Sex;
    public int Level;
    public int Coins;
    public int Cash;
    public int Ticket;
    public int LeaderShip;
    public int CardResidueDay;
    public int FriendApplyNum;
    public int SalaryCount;
    public int NewEmail;
    public int hadDailyChargedNum;
    public bool hadCharged;
    public bool hadDailyCharged;
    public bool Boss;
    private JsonData m_FreshStep;

    public UserInfo(JsonData data)
    {
        UID = data.Field("Uid");
        UserName = data.Field("UserName");
        NickName = data.Field("NickName");
        InviteCode = data.Field("InviteCode");
        Sex = Int(data, "Sex");
        Level = Int(data, "Level");
        Coins = Int(data, "Coins");
        Cash = Int(data, "Cash");
        Ticket = Int(data, "Ticket");
        LeaderShip = Int(data, "LeaderShip");
        CardResidueDay = Int(data, "CardResidueDay");
        FriendApplyNum = Int(data, "FriendApplyNum");
        SalaryCount = Int(data, "SalaryCount");
        NewEmail = Int(data, "NewEmail");
        hadDailyChargedNum = Int(data, "hadDailyChargedNum");
        hadCharged = Int(data, "hadCharged") != 0;
        hadDailyCharged = Int(data, "hadDailyCharged") != 0;
        Boss = Int(data, "Boss") != 0;
        // An answer without FreshStep gets a JsonData with no type yet, which SetFreshStep
        // replaces before it writes.
        m_FreshStep = data.Contains("FreshStep") ? data["FreshStep"] : new JsonData();
    }

    /// <summary>
    /// int.TryParse decides: "12" gives 12, while "1.5" or "abc" give 0, so a bad field never
    /// throws here.
    /// </summary>
    private static int Int(JsonData data, string key)
    {
        int value;
        return int.TryParse(data.Field(key), out value) ? value : 0;
    }

    /// <summary>
    /// 新手引导进度: the step the player has reached in the guide, 0 before it starts.
    /// </summary>
    public int GetFreshStep(string guideId)
    {
        return Int(m_FreshStep, guideId);
    }

    public void SetFreshStep(string guideId, int step)
    {
        // Setting a key needs an object, so a non-object FreshStep is swapped for an empty one,
        // and whatever it held is dropped.
        if (!m_FreshStep.IsObject)
            m_FreshStep = JsonMapper.ToObject("{}");
        m_FreshStep[guideId] = step;
    }
}
