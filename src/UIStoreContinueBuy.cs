/*
 * Shows the cards from a store draw in a scrolling list and lets the player draw again with the
 * same goods. SetCards stores the goods, costs and draw count, then UpdateCardList sorts the card
 * IDs, fills m_JsData with cards followed by fragments, and builds a pool of ten slots that Update
 * recycles as the panel scrolls. OnGUIContinueBuy either posts one purchase through NetSBuy and
 * NetRBuy, or fires ten single purchases whose answers BuyTenCard collects. Both paths deduct the
 * costs locally, then rebuild the list or play the reveal, and refresh the store's goods.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using LitJson;

public class UIStoreContinueBuy:MonoBehaviour
{
    //-----------------------------------------------
    private string              m_strGoodsID;

    public GameObject           m_StoreCard;
    public UIDraggablePanel     m_UIDraggablePanel;
    public UIGrid               m_UIGrid;
    public UIPanel              m_UIPanel;

    /// <summary>
    /// Number of ten-draw answers still awaited; BuyTenCard counts it down per response and resets
    /// it to 10 once the last one arrives.
    /// </summary>
    private int m_n32CoinsCardCount = 10;

    /// <summary>
    /// Underscore-separated card and fragment IDs of the latest draw; the ten-draw path appends to
    /// them, the single-buy path replaces them.
    /// </summary>
    private string              m_strCardIDs;
    private string              m_strFragIDs;
    /// <summary>
    /// Per-draw costs; NetSBuy multiplies only cash by m_n32BuyTimes, while coins and tickets are
    /// checked and deducted once.
    /// </summary>
    private int                 m_n32CutCoins;
    private int                 m_n32CutCash;
    private int                 m_n32CutTicket;

    public UILabel              m_labelCoins;
    public UILabel              m_labelCash;
    public UILabel              m_labelTicket;
    UIStore                     m_UIStore;

    //购买次数
    int m_n32BuyTimes = 0;

    //当前选择购买类型
    UIStore.BugType m_buyType;
    //-------------------------------------------------
    string[] m_strCards = null;

    /// <summary>
    /// One pooled list slot: m_n32Index is the row of m_JsData that the slot's GameObject shows,
    /// and Update also places the slot vertically by it.
    /// </summary>
    private class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }
    /// <summary>
    /// Slots kept in ascending, contiguous m_n32Index order; Update relies on the first and last
    /// entries being the top and bottom rows when it moves slots across.
    /// </summary>
    List<Item> m_objRecords = new List<Item>();

   

    /// <summary>
    /// Every row of the list, cards first and then fragments, each with an "id" and an "isClip"
    /// flag; the ten slots only ever show a window of it.
    /// </summary>
    JsonData m_JsData = new JsonData();
    //--------------------------------------------

    float m_fOrignalY;
    /// <summary>
    /// m_fOrignalY is the panel's Y right after a rebuild and m_fLastY the Y seen on the last
    /// frame, so Update can tell scroll direction and distance.
    /// </summary>
    float m_fLastY;

    //-------------------------------------------

   

    void OnLoad(UISystem.LoadOperation op)
    {
        // Shows the balances as they are before any draw here; NetRBuy and BuyTenCard update the
        // labels again after deducting.
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
    }
    /// <summary>
    /// Must run before OnGUIContinueBuy, since it is the path that fills m_strCards through
    /// UpdateCardList; times selects between the single and multi request in NetSBuy.
    /// </summary>
    public void SetCards(UIStore store, int times, UIStore.BugType type, string strCards, string strFrags, string id, int coins, int cash, int ticket)
    {

        m_UIStore = store;
        m_strGoodsID = id;
        m_n32CutCoins = coins;
        m_n32CutCash = cash;
        m_n32CutTicket = ticket;

        m_strCardIDs = strCards;
        m_strFragIDs = strFrags;
        
        m_n32BuyTimes = times;
        m_buyType = type;

        UpdateCardList(strCards, strFrags);
        ShowBlogMsg(strCards);
    }

    void UpdateCardList(string strCards,string strFrags)
    {
        // Old slots are destroyed and the grid's children detached; Unity destroys objects at the
        // end of the frame, so detaching keeps Reposition from counting them.
        for (int i = 0; i < m_objRecords.Count; ++i )
        {
            GameObject.Destroy(m_objRecords[i].m_pobjGameObject);
        }
        m_objRecords.Clear();

        m_JsData.Clear();
        m_UIGrid.transform.DetachChildren();

        int n32Created = 0;
        // Sorted IDs; SoftCards also stores them in m_strCards, which OnGUIContinueBuy reads.
        string[] pstrCards = SoftCards(strCards);
        int n32CardCount = pstrCards.Length;
        for (int i = 0; i < n32CardCount; ++i)
        {
            JsonData jsCard = new JsonData();
            jsCard["id"] = pstrCards[i];
            jsCard["isClip"] = false;
            m_JsData.Add(jsCard);
        }
        DebugLog.Log(m_JsData.ToJson());

        // With fragments, the slots after the cards are theirs.
        for (int n32Index = 0; n32Index < 10 && (n32Index < n32CardCount || string.IsNullOrEmpty(strFrags)); ++ n32Index )
        {
            // Without fragments this loop always builds ten slots and hides those past the cards;
            // with fragments it stops after the smaller of 10 and the card count. E.g. 3 cards and
            // 2 fragments: slots 0 to 2 get cards here.
            GameObject obj = (GameObject)Instantiate(m_StoreCard);
            obj.transform.parent = m_UIGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            
            if (n32Index < n32CardCount)
            {
                StoreCard card = obj.GetComponent<StoreCard>();
                card.SetCardID(pstrCards[n32Index]);
            }
            else
            {
                // Hidden slots stay in the pool so Update can reuse them when rows scroll in.
                obj.SetActive(false);
            }

            Item item = new Item();
            item.m_n32Index = n32Index;
            item.m_pobjGameObject = obj;
            m_objRecords.Add(item);
            ++n32Created;
        }

        if (!string.IsNullOrEmpty(strFrags))
        {
            // Fragments become isClip rows after the cards, so a fragment's row is the card count
            // plus its own index.
            string[] pstrFrags = strFrags.Split('_');
            int n32Length = pstrFrags.Length;

            for (int i = 0; i < n32Length; ++i)
            {
                JsonData jsCard = new JsonData();
                jsCard["id"] = pstrFrags[i];
                jsCard["isClip"] = true;
                m_JsData.Add(jsCard);
            }

            // Fills the pool up to ten slots; continuing the example, slots 3 and 4 show fragments
            // 0 and 1 (index minus 3) and slots 5 to 9 are hidden. With ten or more cards this
            // loop does not run and fragments only appear through Update's recycling.
            for (int n32Index = n32Created; n32Index < 10; ++n32Index)
            {
                GameObject obj = (GameObject)Instantiate(m_StoreCard);
                obj.transform.parent = m_UIGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                if (n32Index - n32CardCount < n32Length)
                {
                    StoreCard card = obj.GetComponent<StoreCard>();
                    card.SetCardID(pstrFrags[n32Index - n32CardCount], true);
                }
                else
                {
                    obj.SetActive(false);
                }

                Item item = new Item();
                item.m_n32Index = n32Index;
                item.m_pobjGameObject = obj;
                m_objRecords.Add(item);
            }

            
        }

        // The Y values recorded next become Update's reference, so they are read only after the
        // panel is reset.
        m_UIDraggablePanel.ResetPosition();

        m_fOrignalY = m_UIPanel.transform.localPosition.y;
        m_fLastY = m_UIPanel.transform.localPosition.y;
        m_UIGrid.Reposition();
    }

    //------------------------------------------------------------------------------------------
	void NetSBuy()
	{
        // Balance checks stop before any request: coins and tickets are compared with one unit of
        // cost, cash with cost times m_n32BuyTimes; e.g. cash cost 30 and 10 draws need 300.
        if (m_n32CutCoins > 0 && UserData.Instance.Info.Coins < m_n32CutCoins)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("nomorecoin", null);
            });
            return;
        }
        if (m_n32CutCash > 0 && UserData.Instance.Info.Cash < (m_n32CutCash * m_n32BuyTimes))
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Cancel_Buy_MsgBox", delegate(GameObject layer)
            {
                Cancel_Buy_MsgBox msgbox = layer.GetComponent<Cancel_Buy_MsgBox>();
                msgbox.Init("nomoregamecoin");
            });
            return;
        }
        if (m_n32CutTicket > 0 && UserData.Instance.Info.Ticket < m_n32CutTicket)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.Init("no_magicCard", "dialog_sclose");
            });
            return;
        }

        
        // NetRBuy clears this loading overlay when the answer comes.
        UISystem.Instance.ShowLoading(gameObject);

        WWWForm form = new WWWForm();
        // One draw posts the stored goods ID; more draws post the store's ten-buy goods ID with
        // the count as BuyType to a different endpoint.
        if (m_n32BuyTimes == 1)
        {
            form.AddField("GoodsId", m_strGoodsID);
            form.AddField("Chip", "1");
            HttpClient.Instance.Request("shop.php?do=Buy", form, (Response ret) => { NetRBuy(ret); });
        }
        else
        {
            form.AddField("GoodsId", UIStore.c_strTenBuyGoodsId);
            form.AddField("BuyType", m_n32BuyTimes);
            HttpClient.Instance.Request("mshop.php?do=Buy", form, (Response ret) => { NetRBuy(ret); });
        }
	}

    void NetRBuy(Response ret)
	{
		// The overlay is cleared first so it also goes away on failure.
		UISystem.Instance.OnLoadOK(gameObject);
		
		if (ret.Success)
		{
            DebugLog.Log(ret.Body.ToJson());
            // Balances are reduced locally by the same rule NetSBuy checked, not read from the
            // response.
            UserData.Instance.Info.Coins -= m_n32CutCoins;
            UserData.Instance.Info.Cash -= m_n32CutCash * m_n32BuyTimes;
            UserData.Instance.Info.Ticket -= m_n32CutTicket;

            m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
            m_labelCash.text = UserData.Instance.Info.Cash.ToString();
            m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();

            //加载到客户端
            m_strCardIDs = (string)ret.Data;
            // Reset so fragments from an earlier draw are not shown when this answer has no
            // "chips" entry.
            m_strFragIDs = null;
            
            
            if (ret.Body.Contains("chips"))
            {
                m_strFragIDs = ret.Body["chips"].ToString();
            }

            // With Skip set the list is rebuilt at once; otherwise the reveal runs and
            // OnGUIEndShowCards rebuilds the list afterwards.
            if (m_UIStore.Skip)
            {
                UpdateCardList(m_strCardIDs, m_strFragIDs);
                ShowBlogMsg(m_strCardIDs);
            }
            else
            {
                TiptopCardDetails.CreateBaseCards(m_strCardIDs, true, OnGUIEndShowCards);
            }

            // The store's goods are refreshed after every successful buy.
            m_UIStore.NetSGetGoods();
		}
		else
		{
            // A failed buy closes this screen.
            OnGUIRetrun();
		}
	}
    //------------------------------------------
    //魔法卡十连抽
    void BuyTenCards()
    {
        // Sends one single-draw request; OnGUIContinueBuy calls this ten times in a row, and each
        // answer goes to BuyTenCard, which counts them.
        WWWForm form = new WWWForm();
        form.AddField("GoodsId", m_strGoodsID);
        form.AddField("Chip", "1");
        HttpClient.Instance.Request("shop.php?do=Buy", form, (Response ret) => { BuyTenCard(ret); });
    }

    void BuyTenCard(Response ret)
    {
        // Every answer counts, so a failed draw does not hold the others back.
        m_n32CoinsCardCount--;
        if (ret.Success)
        {
            // Appends with an underscore only when something is already stored; e.g. null, then
            // "a", then "b" gives "a_b". Coins are deducted per successful draw, so a failed draw
            // costs nothing locally.
            m_strCardIDs += (string.IsNullOrEmpty(m_strCardIDs) ? "" : "_") + (string)ret.Data;
            UserData.Instance.Info.Coins -= m_n32CutCoins;

            if (ret.Body.Contains("chips"))
            {
                m_strFragIDs += (string.IsNullOrEmpty(m_strFragIDs) ? "" : "_") + ret.Body["chips"].ToString();
            }
        }

        // Only the tenth answer finishes the batch: if every draw failed the screen closes,
        // otherwise the list or the reveal is shown as in NetRBuy.
        if (m_n32CoinsCardCount == 0)
        {
            if (string.IsNullOrEmpty(m_strCardIDs))
            {
                OnGUIRetrun();
            }
            else if (m_UIStore.Skip)
            {
                UpdateCardList(m_strCardIDs, m_strFragIDs);
                ShowBlogMsg(m_strCardIDs);
            }
            else
            {
                TiptopCardDetails.CreateBaseCards(m_strCardIDs, true, OnGUIEndShowCards);
            }

            m_labelCoins.text = UserData.Instance.Info.Coins.ToString();

            m_UIStore.NetSGetGoods();

            // Reset so the next batch counts down from ten again.
            m_n32CoinsCardCount = 10;
        }
    }

    // 显示卡牌
	void OnGUIEndShowCards(string id, int btnid)
	{
		// Pressing the skip button during the reveal sets the store's Skip flag, so later draws
		// rebuild the list directly instead of revealing.
		if (btnid == UIStore.c_n32SkipButton)
		{
			m_UIStore.Skip = true;
		}
        
        UpdateCardList(m_strCardIDs, m_strFragIDs);
        ShowBlogMsg(m_strCardIDs);
	}

	// 继续抽卡
	void OnGUIContinueBuy()
	{
        // Only coin goods whose last list held exactly 50 IDs take the ten-request path; every
        // other case goes through NetSBuy.
        if (m_buyType == UIStore.BugType.Coins)
        {
            //判断是否为魔法卡十连抽
            if (m_strCards.Length == 50)
            {
                // Coins for all ten draws must be available up front, e.g. cost 100 needs 1000;
                // the requests themselves are not checked again.
                if (m_n32CutCoins > 0 && UserData.Instance.Info.Coins < m_n32CutCoins * 10)
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                    {
                        Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                        msgbox.Init("nomorecoin", null);
                    });
                    return;
                }
                else
                {
                    UISystem.Instance.ShowLoading(gameObject);
                    // Cleared so BuyTenCard's appends start from an empty list.
                    m_strCardIDs = null;
                    m_strFragIDs = null;
                    for (int i = 1; i <= 10; ++i )
                    {
                        BuyTenCards();
                    }
                }
            }
            else
            {
                NetSBuy();
            }
        }
        else
        {
            NetSBuy();
        }
	}

	
    //-------------------------------------------------

	void OnGUIRetrun()
	{
        // Both return handlers close this screen; OnGUIBtnRetrun ignores its argument.
        UISystem.Instance.Backward(gameObject);
	}

    void OnGUIBtnRetrun(int ret)
    {
        UISystem.Instance.Backward(gameObject);
    }
    //-------------------------------------------------
    void ShowBlogMsg(string strCards)
    {
        // Null or empty input shows nothing.
        if (string.IsNullOrEmpty(strCards)) return;

        string[] cards = strCards.Split('_');

        for (int i = 0; i < cards.Length; ++i) 
        {
            CardInfo card = Singleton<CardDataBase>.Instance.GetCardForID(cards[i]);
            // Only cards of star 4 or more qualify; on the listed platforms they are skipped, and
            // elsewhere a message box opens for each qualifying card when sharing is on, so one
            // draw can open several.
            if (card.Star >= 4)
            {
                if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC) || GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android91) ||
                    GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.BaiduDk) || GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.PP) ||
                     GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_91) || GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Anzhi))
                {
                    continue;
                }

                if (GameClient.Instance.m_bShare)
                { 
                    UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
                    {
                        SoftBlogMsgBox msgbox = layer.GetComponent<SoftBlogMsgBox>();
                        msgbox.Init("Push_weibo2", new string[]{card.StarLv, card.CardName, UserData.Instance.Info.InviteCode});
                    }); 
                }
            }
        }
    }

    //---------------------------------------------
    string[] SoftCards(string strCard)
    {
        // The split array is kept in m_strCards and overwritten in sorted order, so the field and
        // the returned array are the same object; strCard must not be null. One ID, or an empty
        // string that splits into one empty ID, is returned unsorted.
        m_strCards = strCard.Split('_');
        if (m_strCards.Length <= 1) return m_strCards;
        
        SortList<CardInfo> objSort = new SortList<CardInfo>(new CardInfo.ComparerByStar());
        for (int i = 0; i < m_strCards.Length; ++i )
        {
            CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(m_strCards[i]);
            objSort.Add(info);
        }

        CardInfo[] objCards = objSort.ToArray();
        for (int i = 0; i < m_strCards.Length; ++i )
        {
            m_strCards[i] = objCards[i].CardId;
        }

        return m_strCards;
    }
  

    void Update()
    {
        // Recycling needs at least two slots, since moving one reads the opposite end of
        // m_objRecords.
        if (m_objRecords.Count < 2) return;

        // Panel moving up exposes lower rows. The first row to keep is the scrolled distance over
        // cell height, minus two rows of margin; e.g. cellHeight 100 and a 450 rise give 4 - 2 =
        // 2, so the slots for rows 0 and 1 become rows 10 and 11 at the bottom.
        if (m_fLastY < m_UIPanel.transform.localPosition.y)
        {
            float fHight = m_UIPanel.transform.localPosition.y - m_fOrignalY;
            int n32Index = (int)(fHight / m_UIGrid.cellHeight);

            m_fLastY = m_UIPanel.transform.localPosition.y;

            n32Index -= 2;
            while (m_objRecords[0].m_n32Index < n32Index)
            {
                Item item = m_objRecords[0];
                m_objRecords.RemoveAt(0);

                item.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                m_objRecords.Add(item);
                item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_UIGrid.cellHeight, 0);
               

                // Rows outside m_JsData, past its end or before its start, are hidden; others are
                // loaded with their id and isClip flag.
                if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                {
                    item.m_pobjGameObject.SetActive(false);
                }
                else
                {
                    item.m_pobjGameObject.SetActive(true);
                    item.m_pobjGameObject.GetComponent<StoreCard>().SetCardID(m_JsData[item.m_n32Index]["id"].ToString(), (bool)m_JsData[item.m_n32Index]["isClip"]);
                }
            }
        }
        else if (m_fLastY > m_UIPanel.transform.localPosition.y)
        {
                // Panel moving down: the last row to keep is the top row minus two plus ten,
                // matching the ten-slot pool, and slots beyond it move to the top. Continuing the
                // example, falling back to a 150 rise gives 1 - 2 + 10 = 9, so rows 11 and 10
                // become rows 1 and 0.
                float fHight = m_UIPanel.transform.localPosition.y - m_fOrignalY;
                int n32Index = (int)(fHight / m_UIGrid.cellHeight);

                m_fLastY = m_UIPanel.transform.localPosition.y;

                n32Index -= 2;
                n32Index += 10;
                while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n32Index)
                {
                    Item item = m_objRecords[m_objRecords.Count - 1];
                    m_objRecords.RemoveAt(m_objRecords.Count - 1);

                    // Scrolling above the original position gives negative rows, e.g. a 150 drop
                    // truncates to -1, and -1 - 2 + 10 = 7 moves rows 9 and 8 to -1 and -2; the
                    // range check below hides them.
                    item.m_n32Index = m_objRecords[0].m_n32Index - 1;
                    m_objRecords.Insert(0, item);
                    item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_UIGrid.cellHeight, 0);

                    if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                    {
                        item.m_pobjGameObject.SetActive(false);
                    }
                    else
                    {
                        item.m_pobjGameObject.SetActive(true);
                        item.m_pobjGameObject.GetComponent<StoreCard>().SetCardID(m_JsData[item.m_n32Index]["id"].ToString(), (bool)m_JsData[item.m_n32Index]["isClip"]);
                    }
                }
        }

        // Stored on every frame, including frames without movement.
        m_fLastY = m_UIPanel.transform.localPosition.y;

    }
}
