using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 支付渠道菜单组: the recharge screen's pay-channel menus and the goods of the selected one. Each
/// menu activated holds a pay ID; the goods are kept by pay ID and shown a page at a time, and a
/// tapped goods is the one bought.
/// </summary>
public class ExUIMenuGroups : MonoBehaviour
{
    // 易宝: the card types of the card-pay menu (pay ID "1"), one goods each.
    public static readonly string[] m_yiBaoPayName =
    {
        "SZX", "SNDACARD", "JUNNET", "ZHENGTU", "UNICOM", "QQCARD", "JIUYOU",
        "NETEASE", "WANMEI", "SOHU", "TELECOM", "TIANXIA", "ZONGYOU", "TIANHONG"
    };

    public ExUIMenuButton[] m_menus = new ExUIMenuButton[3];
    public ExUIGoodsElement[] m_goods = new ExUIGoodsElement[6];
    public float m_fMenuSpace = 160f;

    private readonly List<string> m_payIDs = new List<string>();
    private readonly Dictionary<string, List<GoodsData>> m_goodsOfPay = new Dictionary<string, List<GoodsData>>();
    private int m_iSelectMenu;
    private int m_iSelectGoods = -1;
    private int m_iPage;

    void Awake()
    {
        for (int i = 0; i < m_menus.Length; i++)
        {
            m_menus[i].m_iIndex = i;
            m_menus[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_goods.Length; i++)
        {
            m_goods[i].m_iIndex = i;
            m_goods[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The selected menu, -1 while no menu is active at that index.
    /// </summary>
    public int SelectMenu
    {
        get { return m_iSelectMenu < m_payIDs.Count ? m_iSelectMenu : -1; }
        set { m_iSelectMenu = value; }
    }

    /// <summary>
    /// Shows the next free menu with the name's string, for the pay ID.
    /// </summary>
    public void ActivateMenu(string name, string payID)
    {
        if (m_payIDs.Count == m_menus.Length)
            return;
        ExUIMenuButton menu = m_menus[m_payIDs.Count];
        menu.m_labelName.stringID = name;
        menu.gameObject.SetActive(true);
        m_payIDs.Add(payID);
    }

    public string GetMenuPayID(int index)
    {
        return index >= 0 && index < m_payIDs.Count ? m_payIDs[index] : null;
    }

    /// <summary>
    /// Lays the active menus out in a row.
    /// </summary>
    public void Reposition()
    {
        for (int i = 0; i < m_payIDs.Count; i++)
            m_menus[i].transform.localPosition = new Vector3(m_fMenuSpace * i, 0f, 0f);
    }

    public void RefreshMenuBtns(int index)
    {
        for (int i = 0; i < m_menus.Length; i++)
            m_menus[i].m_objSelected.SetActive(i == index);
    }

    public void AddGoods(GoodsData goods)
    {
        GoodsOf(goods.payID).Add(goods);
    }

    /// <summary>
    /// Drops the pay ID's goods, before they are asked for again; the first page shows, nothing selected.
    /// </summary>
    public void ClearMenu(string payID)
    {
        GoodsOf(payID).Clear();
        m_iSelectGoods = -1;
        m_iPage = 0;
        ShowNowPageGoods();
    }

    public GoodsData GetSelectGoods()
    {
        List<GoodsData> goods = MenuGoods();
        return m_iSelectGoods >= 0 && m_iSelectGoods < goods.Count ? goods[m_iSelectGoods] : null;
    }

    /// <summary>
    /// Whether the selected menu is the card pay (易宝).
    /// </summary>
    public bool IsYiBaoPay()
    {
        return GetMenuPayID(SelectMenu) == "1";
    }

    /// <summary>
    /// Shows the selected menu's goods of the current page and marks the selected menu.
    /// </summary>
    public void ShowNowPageGoods()
    {
        List<GoodsData> goods = MenuGoods();
        for (int i = 0; i < m_goods.Length; i++)
        {
            int n = m_iPage * m_goods.Length + i;
            m_goods[i].gameObject.SetActive(n < goods.Count);
            if (n < goods.Count)
                m_goods[i].SetGoods(goods[n], n == m_iSelectGoods);
        }
        RefreshMenuBtns(SelectMenu);
    }

    private void OnClickGoods(int index)
    {
        m_iSelectGoods = m_iPage * m_goods.Length + index;
        ShowNowPageGoods();
    }

    private void OnClickNextPage()
    {
        if ((m_iPage + 1) * m_goods.Length < MenuGoods().Count)
        {
            m_iPage++;
            ShowNowPageGoods();
        }
    }

    private void OnClickPrevPage()
    {
        if (m_iPage > 0)
        {
            m_iPage--;
            ShowNowPageGoods();
        }
    }

    private List<GoodsData> MenuGoods()
    {
        return GoodsOf(GetMenuPayID(SelectMenu) ?? string.Empty);
    }

    private List<GoodsData> GoodsOf(string payID)
    {
        List<GoodsData> goods;
        if (!m_goodsOfPay.TryGetValue(payID, out goods))
            m_goodsOfPay[payID] = goods = new List<GoodsData>();
        return goods;
    }
}
