using System;

/// <summary>
/// TXWY SDK桥 (Android): the TXWY channel's login, products and payment; Master.Login posts its uid,
/// user name and sid. LoginRegisterUI counts the login answers in m_n32LoingCount.
/// </summary>
public class TxwySDK : ChannelSDK<TxwySDK>
{
	public static string loginUid;
	public static string loginUname;
	public static string loginSid;

	public int m_n32LoingCount = 0;

	protected override string Channel { get { return "txwy"; } }

	protected override void SetLogin(Func<string, string> value) {
		loginUid = value("uid");
		loginUname = value("uname");
		loginSid = value("sid");
	}
}
