/// <summary>
/// 军团: the legion's award types (AwardType in the world boss's award list).
/// </summary>
public class Legion
{
    public enum OccupationAward
    {
        GOLD = 1,
        CURRENCY,
        SKILLPOINT,
        CARD,
        ACTIONRUNE
    }
}
