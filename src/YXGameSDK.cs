using System;

/// <summary>
/// YXGame SDK桥: the YXGame channel's login, products and payment; Master.Login and Recharge post its
/// user name.
/// </summary>
public class YXGameSDK : ChannelSDK<YXGameSDK>
{
	public static string loginUserName;

	protected override string Channel { get { return "yxgame"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUserName = value("username");
	}
}
