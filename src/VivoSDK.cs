using System;
using UnityEngine;

/// <summary>
/// VivoSDK桥: the Vivo channel's login, products, orders and payment; Master.Login posts its token and
/// openid.
/// </summary>
public class VivoSDK : ChannelSDK<VivoSDK>
{
	public string orderDesc = "游戏币";

	public string loginUtoken;
	public string loginUopenid;

	protected override string Channel { get { return "vivo"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUtoken = value("token");
		loginUopenid = value("openid");
	}

	/// <summary>
	/// 获取Vivo订单: the reply's data, holding vivoOrder and vivoSignature for the game's order.
	/// </summary>
	public void GetVivoOrder(string cpOrder, string pushTime, string price, string productName, CallbackJsonData callback) {
		WWWForm form = new WWWForm();
		form.AddField("cpOrder", cpOrder);
		form.AddField("pushTime", pushTime);
		form.AddField("price", price);
		form.AddField("productName", productName);
		RequestOrder("deposit_vivo.php?do=VivoOrder", form, false, callback);
	}
}
