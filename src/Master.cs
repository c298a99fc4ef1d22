/*
 * Sends the player's platform login to the master server and keeps the chosen game server for the
 * rest of the session. Login builds a form whose fields depend on which platform GameClient
 * reports, then posts it to mpassport.php with do=Plogin. It stores the current server and the
 * server list in static fields, and passes the account info and current server to
 * UserPassportData.writeMaster before calling back. The token overload stores Master.token first
 * because several branches read it. Pselect and Pcheck post the same UserPassportData fields to
 * other actions and only forward the response.
 */
using LitJson;
using System;
using UnityEngine;

public static class Master
{
	public static MasterInfo m_info;

	/// <summary>
	/// Session token read by the UC, KY, PP and As branches of Login. It stays empty until
	/// Login(callback, token) sets it, and keeps its last value for later calls to Login(callback).
	/// </summary>
	public static string token = string.Empty;

	/// <summary>
	/// Server entry chosen from the last successful login response. It is the "current" member if
	/// present, otherwise the first element of "list", and null when neither exists.
	/// </summary>
	public static JsonData currentServer;

	/// <summary>
	/// Raw "list" member from the login response; left unchanged when a response carries neither
	/// "current" nor a non-empty list array.
	/// </summary>
	public static JsonData serverListInfo;

	/// <summary>
	/// The callback runs after the static fields are updated, on success and on failure alike, and
	/// receives the raw Response.
	/// </summary>
	public static void Login(HttpClient.OnResponse callback)
	{
		WWWForm form = new WWWForm();
		// Platforms are tested in this fixed order and only the first match adds fields, so if
		// hasPlatform were true for two of them the earlier branch wins. The YKH branch adds
		// nothing, and when no platform matches the form is posted with no fields.
		if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.QQ_MSDK))
		{
			string openid = TencentSDK.Instance.openid;
			string openkey = TencentSDK.Instance.openkey;
			string qqPayToken = TencentSDK.Instance.qqPayToken;
			// Unlike the other branches that add fields, plat comes from GameClient.m_strOrigin
			// here rather than UserPassportData.Plat.
			form.AddField("plat", GameClient.Instance.m_strOrigin);
			form.AddField("openid", openid);
			form.AddField("openkey", openkey);
			form.AddField("qqPayToken", qqPayToken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.YKH))
		{
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC))
		{
			DebugLog.Log("Start UC MasterLogin " + UserPassportData.Plat);
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("sid", Master.token);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.KY))
		{
			// In the Windows editor a fixed tokenKey literal is sent in place of Master.token;
			// plat is the same in both paths.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("tokenKey", "<KY_TEST_TOKEN>");
			}
			else
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("tokenKey", Master.token);
			}
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.PP))
		{
			form.AddField("plat", UserPassportData.Plat);
			// plat is added before the editor check, so only token_key differs between editor and
			// device runs.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				form.AddField("token_key", "<PP_TEST_TOKEN>");
			}
			else
			{
				form.AddField("token_key", Master.token);
			}
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_91))
		{
			// Editor runs send fixed session, uin and nickname literals instead of the values from
			// SdkConector_91ios.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("sessionId", "<IOS91_TEST_SESSION>");
				form.AddField("loginUin", "<IOS91_TEST_UIN>");
				form.AddField("nickName", "testplayer");
			}
			else
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("sessionId", SdkConector_91ios.sessionId());
				form.AddField("loginUin", SdkConector_91ios.loginUin());
				form.AddField("nickName", SdkConector_91ios.nickName());
			}
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_TXWY))
		{
			DebugLog.Log("plat:" + UserPassportData.Plat);
			DebugLog.Log("uid:" + TxwySDKIOS.GetUid());
			DebugLog.Log("uname:" + TxwySDKIOS.GetUname());
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("uid", TxwySDKIOS.GetUid());
			form.AddField("sid", TxwySDKIOS.GetSid());
			form.AddField("uname", TxwySDKIOS.GetUname());
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android91))
		{
			DebugLog.Log("Start Android 91 MasterLogin: " + UserPassportData.Plat + " , ");
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("loginUin", P91SDK.loginUIN);
			form.AddField("nickName", P91SDK.loginUNick);
			form.AddField("sessionId", P91SDK.loginSession);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.BaiduDk))
		{
			DebugLog.Log(string.Format("Start BaiduDK MasterLogin plat:{0}, uid:{1}, userName:{2}", new object[]
			{
				UserPassportData.Plat,
				BaiduDkSDK.loginUid,
				BaiduDkSDK.loginUname
			}));
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("uid", BaiduDkSDK.loginUid);
			form.AddField("userName", BaiduDkSDK.loginUname);
			form.AddField("sessionId", BaiduDkSDK.loginSession);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.XiaoMi))
		{
			DebugLog.Log("param: " + UserPassportData.Plat + ",  " + XiaoMiSDK.loginUid);
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("uid", XiaoMiSDK.loginUid);
			form.AddField("sessionid", XiaoMiSDK.loginSessionId);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android360))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("authorizationCode", P360SDK.authorization);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoStore))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("lpsust", LenovoSDK.serviceTicket);
			form.AddField("realm", LenovoSDK.realm);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Oppo))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", OppoSDK.loginToken);
			form.AddField("secret", OppoSDK.loginSecret);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.WDJ))
		{
			DebugLog.Log(string.Format("Start WDJ MasterLogin plat:{0}, uid:{1}, nick:{2}", new object[]
			{
				UserPassportData.Plat,
				WDJSDK.loginUid,
				WDJSDK.loginUNick
			}));
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("uid", WDJSDK.loginUid);
			form.AddField("nick", WDJSDK.loginUNick);
			form.AddField("token", WDJSDK.loginToken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.DL))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("mid", DownjoySDK.loginMid);
			form.AddField("token", DownjoySDK.loginToken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("uid", TxwySDK.loginUid);
			form.AddField("uname", TxwySDK.loginUname);
			form.AddField("sid", TxwySDK.loginSid);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Anzhi))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("sid", AnzhiSDK.Instance.loginUsid);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.As))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", Master.token);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Meizu))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("app_id", MeizuSDK.Instance.MeizuAppID);
			form.AddField("token", MeizuSDK.Instance.loginUtoken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Vivo))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", VivoSDK.Instance.loginUtoken);
			form.AddField("openid", VivoSDK.Instance.loginUopenid);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Xy))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("app_id", XySdk.openuid());
			form.AddField("token", XySdk.token());
			form.AddField("name", XySdk.xyname());
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Kudong))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("mid", KudongSDK.Instance.loginUmid);
			form.AddField("token", KudongSDK.Instance.loginUtoken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Huawei))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", HuaweiSDK.loginUtoken);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Baidu))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", BaiduSDK.Instance.loginUtoken);
			form.AddField("appid", BaiduSDK.Instance.BaiduAppID);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.YXGame))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("username", YXGameSDK.loginUserName);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoNew))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", LenovoNewSDK.serviceTicket);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Youku))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("token", YoukuSDK.loginToken);
			form.AddField("userid", YoukuSDK.loginUerId);
			form.AddField("username", YoukuSDK.loginUerName);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell))
		{
			// Editor runs send fixed id literals instead of the values held by Rodcell.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("loginId", "<RODCELL_TEST_ID>");
				form.AddField("loginCpid", "<RODCELL_TEST_CPID>");
				form.AddField("loginPpid", "<RODCELL_TEST_PPID>");
			}
			else
			{
				form.AddField("plat", UserPassportData.Plat);
				form.AddField("loginId", Rodcell.loginId);
				form.AddField("loginCpid", Rodcell.loginCpid);
				form.AddField("loginPpid", Rodcell.loginPpid);
			}
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.JallanorEn))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("loginUid", JallanorSDK.Instance.loginUid);
			form.AddField("loginSessionKey", JallanorSDK.Instance.loginSessionKey);
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.iOS_JallanorEn))
		{
			form.AddField("plat", UserPassportData.Plat);
			form.AddField("loginUid", iOSJallanor.openuid());
			form.AddField("loginSessionKey", iOSJallanor.token());
		}
		// The URL appends hycltver and then GameClient.Param directly, with no separator added
		// between them here.
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Plogin&hycltver=" + GameClient.Instance.hycltver + GameClient.Instance.Param, form, delegate(Response ret)
		{
			if (ret.Success)
			{
				DebugLog.Log("MasterLogin GameServer Success!");
				// A response with "current" takes it as-is and still reads "list" alongside it.
				// Otherwise a non-empty "list" array supplies its first entry. Example: no
				// "current" and list [A, B] gives currentServer A and serverListInfo [A, B].
				if (ret.Data.Contains("current"))
				{
					Master.currentServer = ret.Data["current"];
					Master.serverListInfo = ret.Data["list"];
				}
				else if (ret.Data.Contains("list") && ret.Data["list"].IsArray && ret.Data["list"].Count > 0)
				{
					Master.currentServer = ret.Data["list"][0];
					Master.serverListInfo = ret.Data["list"];
				}
				else
				{
					// serverListInfo is not cleared here, so it may still hold a list from an
					// earlier login.
					Master.currentServer = null;
					DebugLog.LogError("no GameServer list!");
				}
				// The account info is passed to writeMaster only when a server was chosen, so a
				// response without a usable list skips this step.
				if (Master.currentServer != null)
				{
					DebugLog.Log("uinfo: " + ret.Data["uinfo"].ToJson());
					UserPassportData.writeMaster(ret.Data["uinfo"], Master.currentServer);
				}
				// Runs on every successful response, even when no server was chosen, and sends
				// whatever GameServerID UserPassportData holds at that point.
				if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Youku))
				{
					YoukuSDK.Instance.SendServerId(UserPassportData.GameServerID);
				}
			}
			else
			{
				DebugLog.Log("MasterLogin GameServer Failed!");
			}
			// Reached for both outcomes, so callers must check ret.Success themselves.
			if (callback != null)
			{
				callback(ret);
			}
		});
	}

	/// <summary>
	/// The token must be stored before delegating, because the Login form reads Master.token while
	/// it is being built.
	/// </summary>
	public static void Login(HttpClient.OnResponse callback, string token)
	{
		Master.token = token;
		Master.Login(callback);
	}

	/// <summary>
	/// Sends the current UserPassportData identity, signature and GameServerID to the Pselect
	/// action. The response changes nothing in Master and is only forwarded.
	/// </summary>
	public static void Pselect(HttpClient.OnResponse callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("plat", UserPassportData.Plat);
		form.AddField("uin", UserPassportData.Uin);
		form.AddField("nick", UserPassportData.UserName);
		form.AddField("time", UserPassportData.Timestamp);
		form.AddField("sign", UserPassportData.Sign);
		form.AddField("GS_ID", UserPassportData.GameServerID);
		form.AddField("MUid", UserPassportData.Uid);
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Pselect" + GameClient.Instance.Param, form, delegate(Response ret)
		{
			if (callback != null)
			{
				callback(ret);
			}
		});
	}

	/// <summary>
	/// Uses the same form as Pselect and differs only in the do=Pcheck action. The callback is
	/// optional and gets the raw response.
	/// </summary>
	public static void Pcheck(HttpClient.OnResponse callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("plat", UserPassportData.Plat);
		form.AddField("uin", UserPassportData.Uin);
		form.AddField("nick", UserPassportData.UserName);
		form.AddField("time", UserPassportData.Timestamp);
		form.AddField("sign", UserPassportData.Sign);
		form.AddField("GS_ID", UserPassportData.GameServerID);
		form.AddField("MUid", UserPassportData.Uid);
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Pcheck" + GameClient.Instance.Param, form, delegate(Response ret)
		{
			if (callback != null)
			{
				callback(ret);
			}
		});
	}
}
