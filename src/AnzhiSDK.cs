using System;

/// <summary>
/// 安智SDK桥: the Anzhi channel's login, products and payment; Master.Login posts its sid.
/// </summary>
public class AnzhiSDK : ChannelSDK<AnzhiSDK>
{
	public string loginUsid;

	protected override string Channel { get { return "anzhi"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUsid = value("sid");
	}
}
