/*
 * Shows one store goods entry: SetGoods picks the currency from the first positive price among
 * coins, cash and tickets, fills the name, price, bought-count and free-draw labels, and starts
 * loading the background texture. For cash and ticket goods it also records the free status, the
 * seconds left and a start time in public fields. OnUpdateGoods reapplies a refreshed record with
 * the same goods ID, and a click reports that ID to parent objects.
 */
using System;

using UnityEngine;

public class UIStoreElement : MonoBehaviour 
{
    /// <summary>
    /// Prefix of the resource path; setIcon appends the goods ID.
    /// </summary>
    private const string m_cstrIconTexPath = @"Imgs/Store/store_";

	public StringIDLabel   m_labelName;
	public UILabel    m_lableNum;
	public UISprite    m_spriteGold;
	public StringIDLabel    m_lableTxt;
	public StringIDLabel    m_lableTime;

	public UITexture   m_utBackGround;
	public StringIDLabel   m_labelFreetime;
	public StringIDLabel   m_labelFreetimeStatus;

	//现金卡时时间
	public int             m_n32Cashtime;
	//券时间
	public int             m_n32Ticketime;

	/// <summary>
	/// Seconds before a free draw, copied from Freetime into both the total and the current value.
	/// </summary>
	public int 			   m_n32CashTotal;
	public int 			   m_n32TicketTotal;
	//现金cD
	public float           m_fCTime = 0.0f;
	//券cD
	public float           m_fTTime = 0.0f;

   public  UISprite m_usFreeback;

    /// <summary>
    /// Currency chosen by SetGoods; it decides the icon sprite and, for cash and tickets, which
    /// status and timer fields are set.
    /// </summary>
    public enum GoodsType
    {
        eGold,
        eCash,
        eTicket
    }
   
    public enum FreeCardStatus
    {
        Free,
        Charge
    }

    public FreeCardStatus m_cashStatus;
    public FreeCardStatus CashStatus
    {
        set
        {
            m_cashStatus = value;
        }
        get
        {
            return m_cashStatus;
        }
    }

    public FreeCardStatus m_ticketStatus;
    public FreeCardStatus TicketStatus
    {
        set
        {
            m_ticketStatus = value;
        }
        get
        {
            return m_ticketStatus;
        }
    }

    UIStore.Goods m_Goods;
    public void SetGoods(UIStore.Goods gData)
    {
        m_Goods = gData;

        // Freetime -1 means no free draw, so the free background is hidden and the status below
        // becomes Charge.
        if (m_Goods.Freetime == -1)
        {
            m_usFreeback.gameObject.SetActive(false);
        }

        GoodsType type = GoodsType.eGold;
        int n32Value = 0;
        // The first positive price wins in the order coins, cash, tickets; if none is positive the
        // entry shows as gold with value 0.
        if (m_Goods.Coins > 0)
        {
            type = GoodsType.eGold;
            n32Value = m_Goods.Coins;
        }
        else if (gData.Cash > 0)
        {
            type = GoodsType.eCash;
            n32Value = m_Goods.Cash;
        }
        else if (gData.Ticket > 0)
        {
            type = GoodsType.eTicket;
            n32Value = m_Goods.Ticket;
        }

        string strBuyInfo = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("boughtNum$0");
        string name = "icon_coin_2";

        switch (type)
        {
            case GoodsType.eCash:
                {
                    // Free only when Freetime is exactly 0; a countdown or -1 means the draw is
                    // charged. The ticket case below follows the same rule.
                    if (m_Goods.Freetime == -1 || m_Goods.Freetime > 0)
                    {
                        m_cashStatus = FreeCardStatus.Charge;
                    }
                    else
                    {
                        m_cashStatus = FreeCardStatus.Free;
                    }

                    m_n32CashTotal = m_Goods.Freetime;
                    m_n32Cashtime = m_Goods.Freetime;
                    // Start time for counting down m_n32Cashtime; Time.realtimeSinceStartup keeps
                    // running while time scale is changed or paused.
                    m_fCTime = Time.realtimeSinceStartup;

                    name = "icon_dimond_2";
                }
                break;
            case GoodsType.eTicket:
                {
                    if (m_Goods.Freetime == -1 || m_Goods.Freetime > 0)
                    {
                        m_ticketStatus = FreeCardStatus.Charge;
                    }
                    else
                    {
                        m_ticketStatus = FreeCardStatus.Free;
                    }

                    m_n32TicketTotal = m_Goods.Freetime;
                    m_n32Ticketime = m_Goods.Freetime;
                    m_fTTime = Time.realtimeSinceStartup;

                    name = "icon_piece_1";
                   
                    strBuyInfo = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("exchangedNum$0");
                }
                break;
           
        }

       
        string[] strInfo; strInfo = new string[1]; strInfo[0] = m_Goods.Count.ToString();
        m_lableTxt.stringID = "boughtCardNum$0";
        m_lableTxt.Format(strInfo);
        m_lableTxt.text = m_Goods.Content + m_lableTxt.text; 
        m_lableTxt.stringID = string.Empty;
        m_lableTime.text = m_Goods.ExtraContent;

        m_spriteGold.spriteName = name;
        m_labelName.text = m_Goods.Name;
        // The shown price is the base price plus Add per count, e.g. 100 + 20 × 3 = 160.
        m_lableNum.text = (n32Value + m_Goods.Add * m_Goods.Count).ToString();

        // A positive Freetime shows the countdown, 0 shows the free text with the timer hidden,
        // and -1 leaves both labels as they are.
        if (m_Goods.Freetime != -1 && m_Goods.Freetime > 0)
        {
            m_labelFreetime.text = ShowTime(m_Goods.Freetime);
            m_labelFreetimeStatus.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("freeafter");
            m_labelFreetime.gameObject.SetActive(true);
        }
        else if (m_Goods.Freetime != -1 && m_Goods.Freetime == 0)
        {
            m_labelFreetimeStatus.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("freecard");
            m_labelFreetime.gameObject.SetActive(false);
        }

        // For English text the two free labels move to fixed positions.
        if (GameClient.Instance.m_strLanguage == "en")
        {
            m_labelFreetime.transform.localPosition = new Vector3(117f, -85.34f, -3);
            m_labelFreetimeStatus.transform.localPosition = new Vector3(183.5f, -94.48f, -3);
        }

        setIcon(m_Goods.GoodsId);
    }
    void OnUpdateGoods(UIStore.Goods gData)
    {
        // Only a record with this entry's goods ID is applied; updates for other goods are
        // ignored.
        if (gData.GoodsId.Equals(m_Goods.GoodsId))
        {
            SetGoods(gData);
        }
    }
    void setIcon(string id)
    {
        // The texture is set when the load callback runs; an asset that is not a Texture leaves
        // mainTexture null.
        ResourceSystem.Load(m_cstrIconTexPath + id, delegate(UnityEngine.Object asset)
        {
            m_utBackGround.mainTexture = asset as Texture;
        });
    }
    public string ShowTime(int t)
    {
        // Formats seconds as HH:MM:SS, dropping hours when they are 0; e.g. 3725 gives h 1, m 2, s
        // 5, so "01:02:05", and 125 gives "02:05". Hours of two or more digits are not padded,
        // e.g. 360000 gives "100:00:00".
        string Clock = null;
        string h = (t / 3600).ToString();
        string m = (t % 3600 / 60).ToString();
        string s = (t % 3600 % 60).ToString();

        if (h.Length >= 2)
        {
            Clock = h + ":";
        }
        else
            if (h != "0" && h.Length == 1)
            {
                Clock = "0" + h + ":";
            }
        if (m.Length == 2)
        {
            Clock = Clock + m + ":";
        }
        else
        {
            Clock = Clock + "0" + m + ":";
        }
        if (s.Length == 2)
        {
            Clock = Clock + s;
        }
        else
        {
            Clock = Clock + "0" + s;
        }
        return Clock;
    }

	void OnClick ()
	{
        // Parents with an OnStoreElementClick method receive the goods ID.
        SendMessageUpwards("OnStoreElementClick", m_Goods.GoodsId);
	}
}
