using System;

/// <summary>
/// Jallanor SDK桥 (iOS): the English iOS channel's login, products and payment; Master.Login posts
/// openuid() and token(), and Recharge pays through exchangeGoods.
/// </summary>
public class iOSJallanor : ChannelSDK<iOSJallanor>
{
	static string loginUid;
	static string loginSessionKey;

	protected override string Channel { get { return "jallanor"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUid = value("uid");
		loginSessionKey = value("sessionKey");
	}

	public static string openuid() {
		return loginUid;
	}

	public static string token() {
		return loginSessionKey;
	}

	public static void exchangeGoods(string price, string uid, string serverId, string productId) {
		Instance.Plugin.Call("exchangeGoods", price, uid, serverId, productId);
	}
}
