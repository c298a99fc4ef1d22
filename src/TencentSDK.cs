using System;

/// <summary>
/// 腾讯MSDK桥: the QQ channel's login; Master.Login posts its openid, openkey and pay token.
/// </summary>
public class TencentSDK : ChannelSDK<TencentSDK>
{
	public string openid;
	public string openkey;
	public string qqPayToken;

	protected override string Channel { get { return "qq"; } }

	protected override void SetLogin(Func<string, string> value) {
		openid = value("openid");
		openkey = value("openkey");
		qqPayToken = value("pay_token");
	}
}
