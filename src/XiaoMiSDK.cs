using System;

/// <summary>
/// 小米SDK桥: the XiaoMi channel's login, products and payment; Master.Login posts its uid and session.
/// </summary>
public class XiaoMiSDK : ChannelSDK<XiaoMiSDK>
{
	public static string loginUid;
	public static string loginSessionId;

	protected override string Channel { get { return "xiaomi"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUid = value("uid");
		loginSessionId = value("session");
	}
}
