using System;

/// <summary>
/// Wellevo SDK桥: the Wellevo channel's login, whose reply carries no field that Master.Login posts.
/// </summary>
public class Wellevo : ChannelSDK<Wellevo>
{
	protected override string Channel { get { return "wellevo"; } }

	protected override void SetLogin(Func<string, string> value) {
	}
}
