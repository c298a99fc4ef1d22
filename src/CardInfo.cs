using System.Collections.Generic;
using LitJson;

/// <summary>
/// 卡牌信息: one card of the card table.
/// </summary>
public class CardInfo
{
    public string CardId;
    public string CardName;
    public int Star;

    public CardInfo(JsonData data)
    {
        CardId = data["CardId"].ToString();
        CardName = data["CardName"].ToString();
        Star = int.Parse(data["Star"].ToString());
    }

    /// <summary>
    /// The star level as text, as a message shows it.
    /// </summary>
    public string StarLv
    {
        get { return Star.ToString(); }
    }

    /// <summary>
    /// Fewer stars first.
    /// </summary>
    public class ComparerByStar : IComparer<CardInfo>
    {
        public int Compare(CardInfo a, CardInfo b)
        {
            return a.Star - b.Star;
        }
    }
}
