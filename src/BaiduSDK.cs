using System;

/// <summary>
/// 百度SDK桥: the Baidu channel's login, products and payment; Master.Login posts its token and app id.
/// </summary>
public class BaiduSDK : ChannelSDK<BaiduSDK>
{
	public string BaiduAppID = "YOUR_BAIDU_APP_ID";
	public string loginUtoken;

	protected override string Channel { get { return "baidu"; } }

	protected override string AppID { get { return BaiduAppID; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUtoken = value("token");
	}
}
