using System;

/// <summary>
/// Rodcell SDK桥: the Rodcell channel's login, products per pay channel (SMS, cards, in-app) and
/// payment; Master.Login posts its id, cpid and ppid.
/// </summary>
public class Rodcell : ChannelSDK<Rodcell>
{
	public static string loginId;
	public static string loginCpid;
	public static string loginPpid;

	protected override string Channel { get { return "rodcell"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginId = value("id");
		loginCpid = value("cpid");
		loginPpid = value("ppid");
	}

	/// <summary>
	/// 获取商品 of one pay channel (payID "1000", "1001", "1002").
	/// </summary>
	public void GetPaymentProducts(string payID, CallbackJsonData callback) {
		RequestProducts("&PayID=" + payID, callback);
	}
}
