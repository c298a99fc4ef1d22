using UnityEngine;

/// <summary>
/// 抽卡展示: the drawn cards one at a time, over every layer. Next shows the next card and after the
/// last answers the callback with 1; Skip answers it at once with 3.
/// </summary>
public class TiptopCardDetails : MonoBehaviour
{
    public delegate void OnEnd(string id, int btnid);

    public StoreCard m_StoreCard;
    public GameObject m_objSkip;

    private string[] m_strCards;
    private int m_n32Index;
    private OnEnd m_pfunCallback;

    /// <summary>
    /// Shows the cards of "id_id_..."; canSkip shows the Skip button.
    /// </summary>
    public static void CreateBaseCards(string strCards, bool canSkip, OnEnd callback)
    {
        UISystem.Instance.CreateMessageBox("Store/TiptopCardDetails", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
        {
            TiptopCardDetails details = layer.GetComponent<TiptopCardDetails>();
            details.m_strCards = strCards.Split('_');
            details.m_pfunCallback = callback;
            details.m_objSkip.SetActive(canSkip);
            details.m_StoreCard.SetCardID(details.m_strCards[0]);
        });
    }

    void OnClickNext()
    {
        if (m_n32Index + 1 < m_strCards.Length)
            m_StoreCard.SetCardID(m_strCards[++m_n32Index]);
        else
            Close(1);
    }

    void OnClickSkip()
    {
        Close(UIStore.c_n32SkipButton);
    }

    void Close(int btnid)
    {
        UISystem.Instance.Backward(gameObject);
        if (m_pfunCallback != null)
            m_pfunCallback(m_strCards[m_n32Index], btnid);
    }
}
