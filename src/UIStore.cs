using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 商城: the goods that shop.php?do=GetGoods answers, one UIStoreElement each. A tap on one buys a
/// card draw of it (shop.php), free when its free draw is due, and the cash draw is also bought ten
/// at a time (mshop.php). The drawn cards are shown one by one (TiptopCardDetails, unless skipped),
/// then listed on the result screen (UIStoreContinueBuy); after each draw the goods are fetched again.
/// </summary>
public class UIStore : MonoBehaviour
{
    // The goods that mshop.php sells ten at a time, as UIStoreContinueBuy asks for it.
    public const string c_strTenBuyGoodsId = "2";
    private const int c_n32TenBuyTimes = 10;
    // The card show's button that skips the show from then on.
    public const int c_n32SkipButton = 3;

    public class Goods
    {
        public string GoodsId;
        public string Name;
        public string Content;
        public string ExtraContent;
        // The price in one of the three, the others 0.
        public int Coins;
        public int Cash;
        public int Ticket;
        // Times bought; each adds Add to the price.
        public int Count;
        public int Add;
        // Seconds until the free draw, 0 when it is free now, -1 for goods without one.
        public int Freetime;

        public Goods(JsonData data)
        {
            GoodsId = data["GoodsId"].ToString();
            Name = data["Name"].ToString();
            Content = data["Content"].ToString();
            ExtraContent = data["ExtraContent"].ToString();
            Coins = int.Parse(data["Coins"].ToString());
            Cash = int.Parse(data["Cash"].ToString());
            Ticket = int.Parse(data["Ticket"].ToString());
            Count = int.Parse(data["Count"].ToString());
            Add = int.Parse(data["Add"].ToString());
            Freetime = int.Parse(data["Freetime"].ToString());
        }

        public BugType Type
        {
            get { return Coins > 0 ? BugType.Coins : Cash > 0 ? BugType.Cash : Ticket > 0 ? BugType.Ticket : BugType.Coins; }
        }

        /// <summary>
        /// The price of the next draw, as the element shows it.
        /// </summary>
        public int Price
        {
            get { return Coins + Cash + Ticket + Add * Count; }
        }
    }

    // 购买类型: what a draw is paid with.
    public enum BugType
    {
        Coins,
        Cash,
        Ticket
    }

    public GameObject m_objUIStoreElementPrefab;
    public UIGrid m_UIGrid;

    private List<Goods> m_goods = new List<Goods>();
    private bool m_bSkip;

    /// <summary>
    /// Whether a draw goes straight to the result list, without the card show.
    /// </summary>
    public bool Skip
    {
        get { return m_bSkip; }
        set { m_bSkip = value; }
    }

    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        NetSGetGoods();
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterShop);
    }

    public void NetSGetGoods()
    {
        HttpClient.Instance.Request("shop.php?do=GetGoods", null, NetRGetGoods);
    }

    /// <summary>
    /// The first answer lays the elements; a later one hands each its goods again.
    /// </summary>
    void NetRGetGoods(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!ret.Success)
        {
            if (m_goods.Count == 0)
                UISystem.Instance.Backward(gameObject);
            return;
        }

        bool laid = m_goods.Count > 0;
        m_goods.Clear();
        for (int i = 0; i < ret.Data.Count; i++)
        {
            Goods goods = new Goods(ret.Data[i]);
            m_goods.Add(goods);
            if (laid)
            {
                m_UIGrid.BroadcastMessage("OnUpdateGoods", goods, SendMessageOptions.DontRequireReceiver);
                continue;
            }
            GameObject obj = (GameObject)Instantiate(m_objUIStoreElementPrefab);
            obj.name = goods.GoodsId;
            obj.transform.parent = m_UIGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<UIStoreElement>().SetGoods(goods);
        }
        m_UIGrid.Reposition();
    }

    void OnStoreElementClick(string goodsId)
    {
        Buy(m_goods.Find(g => g.GoodsId == goodsId), 1);
    }

    void OnGUIBuyTen()
    {
        Buy(m_goods.Find(g => g.GoodsId == c_strTenBuyGoodsId), c_n32TenBuyTimes);
    }

    void Buy(Goods goods, int times)
    {
        if (goods == null)
            return;
        BugType type = goods.Type;
        int coins = type == BugType.Coins ? goods.Price : 0;
        int cash = type == BugType.Cash ? goods.Price : 0;
        int ticket = type == BugType.Ticket ? goods.Price : 0;
        // A due free draw of one (UIStoreElement marks it Free) is neither checked nor charged.
        bool free = times == 1 && goods.Freetime == 0;

        if (!free && coins > 0 && UserData.Instance.Info.Coins < coins)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                layer.GetComponent<Alpha_MsgBox>().Init("nomorecoin", null);
            });
            return;
        }
        if (!free && cash > 0 && UserData.Instance.Info.Cash < cash * times)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Cancel_Buy_MsgBox", delegate(GameObject layer)
            {
                layer.GetComponent<Cancel_Buy_MsgBox>().Init("nomoregamecoin");
            });
            return;
        }
        if (!free && ticket > 0 && UserData.Instance.Info.Ticket < ticket)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                layer.GetComponent<Alpha_MsgBox>().Init("no_magicCard", "dialog_sclose");
            });
            return;
        }

        UISystem.Instance.ShowLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("GoodsId", goods.GoodsId);
        string operation = "shop.php?do=Buy";
        if (times == 1)
        {
            form.AddField("Chip", "1");
        }
        else
        {
            form.AddField("BuyType", times);
            operation = "mshop.php?do=Buy";
        }
        HttpClient.Instance.Request(operation, form, delegate(Response ret)
        {
            NetRBuy(ret, goods.GoodsId, type, times, coins, cash, ticket, free);
        });
    }

    void NetRBuy(Response ret, string id, BugType type, int times, int coins, int cash, int ticket, bool free)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!ret.Success)
        {
            string message = ret.ErrorMessage;
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                layer.GetComponent<Alpha_MsgBox>().Init(message, null);
            });
            return;
        }

        if (!free)
        {
            UserData.Instance.Info.Coins -= coins;
            UserData.Instance.Info.Cash -= cash * times;
            UserData.Instance.Info.Ticket -= ticket;
        }

        string cards = (string)ret.Data;
        string chips = ret.Body.Contains("chips") ? ret.Body["chips"].ToString() : null;
        Callback showResult = delegate
        {
            UISystem.Instance.CreateLayer("Store/UIStoreContinueBuy", delegate(GameObject layer)
            {
                layer.GetComponent<UIStoreContinueBuy>().SetCards(this, times, type, cards, chips, id, coins, cash, ticket);
            });
        };
        if (m_bSkip)
        {
            showResult();
        }
        else
        {
            TiptopCardDetails.CreateBaseCards(cards, true, delegate(string cardId, int btnid)
            {
                if (btnid == c_n32SkipButton)
                    m_bSkip = true;
                showResult();
            });
        }

        NetSGetGoods();
    }

    void OnGUIRetrun()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
