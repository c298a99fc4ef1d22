/// <summary>
/// 游戏服: a game server of the passport mode's list, by id and name.
/// </summary>
public class GameServer
{
    public string gsId = string.Empty;
    public string gsName = string.Empty;
}
