using System;

/// <summary>
/// 360SDK桥: the 360 channel's login, products and payment; Master.Login posts its authorization code.
/// After the player logs out inside the SDK, LoginRegisterUI logs in again through Logout.
/// </summary>
public class P360SDK : ChannelSDK<P360SDK>
{
	public static string authorization;
	public static bool isFromLogout = false;

	protected override string Channel { get { return "360"; } }

	protected override void SetLogin(Func<string, string> value) {
		authorization = value("authorization");
		isFromLogout = false;
	}

	protected override void OnSDKLogout() {
		isFromLogout = true;
	}
}
