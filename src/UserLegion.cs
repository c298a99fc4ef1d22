using LitJson;

/// <summary>
/// 玩家军团: the player's legion, as legion.php?do=GetUserLegion answers it; LegionID 0 for none.
/// </summary>
public class UserLegion
{
    public int LegionID;
    public string LegionName = string.Empty;

    public UserLegion(JsonData data)
    {
        if (data == null)
            return;
        if (data.Contains("LegionId"))
            LegionID = int.Parse(data["LegionId"].ToString());
        if (data.Contains("LegionName") && data["LegionName"] != null)
            LegionName = data["LegionName"].ToString();
    }
}
