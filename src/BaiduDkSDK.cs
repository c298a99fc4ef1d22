using System;

/// <summary>
/// 百度多酷SDK桥: the BaiduDk channel's login, products, order numbers and payment; Master.Login posts
/// its uid, user name and session.
/// </summary>
public class BaiduDkSDK : ChannelSDK<BaiduDkSDK>
{
	public static string loginUid;
	public static string loginUname;
	public static string loginSession;

	protected override string Channel { get { return "baidudk"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUid = value("uid");
		loginUname = value("uname");
		loginSession = value("session");
	}

	/// <summary>
	/// 获取百度订单号: the whole reply, whose status and data.billno Recharge reads.
	/// </summary>
	public void GetPatmentOrderId(CallbackJsonData callback) {
		RequestOrder("deposit_baidudk.php?do=BaiduDkBillno", null, true, callback);
	}
}
