using UnityEngine;

/// <summary>
/// 商品格: one goods of the page that ExUIMenuGroups shows: its name, price and cash, a mark on a
/// month card and on the selected goods. A tap selects it.
/// </summary>
public class ExUIGoodsElement : MonoBehaviour
{
    public UILabel m_labelName;
    public UILabel m_labelPrice;
    public UILabel m_labelPoint;
    public GameObject m_objMonthCard;
    public GameObject m_objSelected;
    public int m_iIndex;

    public void SetGoods(GoodsData goods, bool selected)
    {
        m_labelName.text = goods.productName;
        m_labelPrice.text = (goods.productDefaultPrice + " " + goods.productDefaultCurrency).Trim();
        m_labelPoint.text = goods.productPoint;
        m_objMonthCard.SetActive(goods.isMonthCard != 0);
        m_objSelected.SetActive(selected);
    }

    void OnClick()
    {
        SendMessageUpwards("OnClickGoods", m_iIndex, SendMessageOptions.DontRequireReceiver);
    }
}
