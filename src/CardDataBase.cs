using System.Collections.Generic;
using LitJson;

/// <summary>
/// 卡牌表: the cards, from Resources/Data/card.txt, by CardId.
/// </summary>
public class CardDataBase : Singleton<CardDataBase>
{
    private Dictionary<string, CardInfo> m_dicCards = new Dictionary<string, CardInfo>();

    public CardDataBase()
    {
        JsonData cards = FileUtils.ReadResourceTextToJson("Data/card")["cards"];
        for (int i = 0; i < cards.Count; i++)
        {
            CardInfo card = new CardInfo(cards[i]);
            m_dicCards[card.CardId] = card;
        }
    }

    /// <summary>
    /// The card of that id, or null when the table has none.
    /// </summary>
    public CardInfo GetCardForID(string id)
    {
        CardInfo card;
        return m_dicCards.TryGetValue(id, out card) ? card : null;
    }
}
