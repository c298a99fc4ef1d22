using System;

/// <summary>
/// 豌豆荚SDK桥: the WDJ channel's login, products, order numbers and payment; Master.Login posts its
/// uid, nick and token.
/// </summary>
public class WDJSDK : ChannelSDK<WDJSDK>
{
	public static string loginUid;
	public static string loginUNick;
	public static string loginToken;

	protected override string Channel { get { return "wdj"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUid = value("uid");
		loginUNick = value("nick");
		loginToken = value("token");
	}

	/// <summary>
	/// 获取豌豆荚订单号: the whole reply, whose status and data.billno Recharge reads.
	/// </summary>
	public void GetPatmentOrderId(CallbackJsonData callback) {
		RequestOrder("deposit_wdj.php?do=WDJBillno", null, true, callback);
	}
}
