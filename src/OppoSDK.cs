using System;

/// <summary>
/// OppoSDK桥: the Oppo channel's login, products, order numbers and payment; Master.Login posts its
/// token and secret.
/// </summary>
public class OppoSDK : ChannelSDK<OppoSDK>
{
	public static string loginToken;
	public static string loginSecret;

	protected override string Channel { get { return "oppo"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginToken = value("token");
		loginSecret = value("secret");
	}

	/// <summary>
	/// 获取Oppo订单号: the reply's data, holding the billno.
	/// </summary>
	public void GetPaymentOrderId(CallbackJsonData callback) {
		RequestOrder("deposit_oppo.php?do=OppoBillno", null, false, callback);
	}
}
