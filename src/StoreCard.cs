using UnityEngine;

/// <summary>
/// 抽到的卡: one drawn card of the card table, its name and stars; a chip (a piece of the card) is
/// marked as one.
/// </summary>
public class StoreCard : MonoBehaviour
{
    public UILabel m_labelName;
    public StringIDLabel m_labelStar;
    public GameObject m_objClip;

    public void SetCardID(string id)
    {
        SetCardID(id, false);
    }

    public void SetCardID(string id, bool isClip)
    {
        CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(id);
        m_labelName.text = card.CardName;
        m_labelStar.stringID = "cardStar$0";
        m_labelStar.Format(new string[] { card.StarLv });
        m_objClip.SetActive(isClip);
    }
}
