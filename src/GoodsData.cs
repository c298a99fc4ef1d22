/// <summary>
/// 商品数据: one goods of the recharge screen, as its pay channel lists it.
/// </summary>
public class GoodsData
{
    // The pay ID of the menu (pay channel) that lists it.
    public string payID;
    public string productId;
    public string productName;
    public string productDefaultPrice;
    public string productDefaultCurrency;
    // The cash the goods gives.
    public string productPoint;
    // The channel's own id of the goods (its waresid).
    public string productIap;
    // Non-zero for a month card.
    public int isMonthCard;
}
