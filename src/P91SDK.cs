using System;

/// <summary>
/// 91助手SDK桥 (Android): the 91 channel's login, products and payment; Master.Login posts its uin, nick
/// and session.
/// </summary>
public class P91SDK : ChannelSDK<P91SDK>
{
	public static string loginUIN;
	public static string loginUNick;
	public static string loginSession;

	protected override string Channel { get { return "91"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUIN = value("uin");
		loginUNick = value("nickname");
		loginSession = value("session");
	}
}
