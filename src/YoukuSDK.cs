using System;

/// <summary>
/// 优酷SDK桥: the Youku channel's login, products and payment; Master.Login posts its token, user id
/// and user name, then sends the game server id.
/// </summary>
public class YoukuSDK : ChannelSDK<YoukuSDK>
{
	public static string loginToken;
	public static string loginUerId;
	public static string loginUerName;

	protected override string Channel { get { return "youku"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginToken = value("token");
		loginUerId = value("userid");
		loginUerName = value("username");
	}
}
