using System;

/// <summary>
/// 当乐SDK桥: the Downjoy channel's login, products and payment; Master.Login posts its mid and token.
/// </summary>
public class DownjoySDK : ChannelSDK<DownjoySDK>
{
	public static string loginMid;
	public static string loginToken;

	protected override string Channel { get { return "downjoy"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginMid = value("mid");
		loginToken = value("token");
	}
}
