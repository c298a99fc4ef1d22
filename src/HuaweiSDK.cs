/*
 * Connects the game to a native Android platform plugin for startup, login, logout and payment,
 * and fetches purchasable products from the master server. Init state and login results are
 * static, so other code can read them without the instance. The pending Login or Pay delegate
 * lives in one per-instance slot that each reply method calls and clears. The plugin replies with
 * JSON strings through the methods named in each call. On the WP8 player those methods are called
 * directly with fixed results instead.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;

public class HuaweiSDK : MonoBehaviour {

	private static HuaweiSDK _instance = null;
	/// <summary>
	/// Only a newly created component is initialised here, while one found in the scene keeps its
	/// state. The name is forced to match the receiver string passed to the plugin.
	/// </summary>
	public static HuaweiSDK Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(HuaweiSDK)) as HuaweiSDK;
				if (_instance == null) {
					GameObject go = new GameObject ();
					_instance = go.AddComponent<HuaweiSDK> ();
					_instance.Init ();
				}
				_instance.gameObject.name = "HuaweiSDK";
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}

	
	private CallbackInt m_pfunCallback=null;
	/// <summary>
	/// Static, so once any instance has run Init, later Init calls on any instance return at once.
	/// </summary>
	public static bool m_init;
	public static bool m_initCompleted;

	public static string loginUid=null;
	public static string loginUname=null;
	public static string loginUtoken=null;
	
	private AndroidJavaObject m_pobjPlugin;

	private static string HuaweiAppID = "YOUR_HUAWEI_APP_ID";
	private static string HuaweiAppSecret = "YOUR_HUAWEI_APP_SECRET";
	
	private AndroidJavaObject Plugin
	{
		get {
			if (m_pobjPlugin == null)
			{
				m_pobjPlugin = new AndroidJavaClass("com.ifreeteam.unityplugin.Platform").GetStatic<AndroidJavaObject>("platform");
			}
			return m_pobjPlugin;
		}
	}

	public  void Init() {
		if ( m_init ) {
			return;
		}

		m_init = true;	

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnInitCallback("{\"status\":0}");
			return;
		}

		// The argument order matches JallanorSDK's Init. Here the key position is empty and the secret
		// goes where that class sends an empty string.
		Plugin.Call("Init", "huawei", HuaweiAppID, string.Empty, HuaweiAppSecret, "HuaweiSDK", "OnInitCallback");

	}
	// Login
	public  void Login( CallbackInt callback ) {
		
		m_pfunCallback = callback;

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnLoginCallback(string.Empty);
			return;
		}
		
		Plugin.Call("Login", "OnLoginCallback");		
		
	}

	// Logout
	public  void Logout( ) {

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnLogoutCallback(string.Empty);
			return;
		}

		Plugin.Call("Logout", "OnLogoutCallback");

	}
	
	/// <summary>
	/// 获取商品
	/// </summary>
	public  void GetPaymentProducts( CallbackJsonData callback ) {
		// A failed request yields null. Success passes only the Products array of the first
		// PayInfos entry.
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "deposit.php?do=GetPayInfo&MonthCard=1" + HttpClient.Instance.GenOpID() + GameClient.Instance.Param, null, delegate(Response ret) {
			
			if (!ret.Success)
			{
				callback(null);
				return;
			}
			
			JsonData payinfo = ret.Body["PayInfos"][0]["Products"];
			callback(payinfo);
		} );
	}

	/// <summary>
	/// 玩家充值
	/// </summary>
	public  void Pay( string json, CallbackInt callback ) {
		m_pfunCallback = callback;

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnPayCallback(string.Empty);
			return;
		}
		
		Plugin.Call("Pay", json, "OnPayCallback");
		
	}
	
	void OnInitCallback(string json ) {
		
		JsonData data = JsonMapper.ToObject(json);
		
		if ( data["status"].ToString().Equals("0") ) {
			m_initCompleted = true;
			DebugLog.Log("Init successed");
		}
		else {
			DebugLog.Log("Init is failed");
		}
		
	}
	
	void OnLoginCallback( string json ) {
		
		if ( Application.platform == RuntimePlatform.WP8Player ) {
			loginUid = "TEST_HUAWEI_UID";
			loginUname = "test.player@mail.example";
			loginUtoken = "YOUR_TEST_LOGIN_TOKEN";
			if ( m_pfunCallback != null ) {
				 m_pfunCallback (0);
			}
			this.m_pfunCallback = null;
			return;
		}
		
		DebugLog.Log("OnLoginCallback"+json);
		
		JsonData resultdata = JsonMapper.ToObject(json);
		
		// Absent keys become empty strings, so a reply without a status is treated as a failure.
		string status = resultdata.Contains("status")?resultdata["status"].ToString():string.Empty;
		string data = resultdata.Contains("data")?resultdata["data"].ToString():string.Empty;
		string errorMsg = resultdata.Contains("errorMsg")?resultdata["errorMsg"].ToString():string.Empty;
		DebugLog.Log("status:"+status+" data:"+data);
		
		if(status.Equals("0")) {
			// data is itself a JSON string. For example, {"uid":"7","uname":"a","token":"t"} fills
			// all three static login fields, and any missing key leaves its field empty.
			JsonData mydata = JsonMapper.ToObject(data);
			HuaweiSDK.loginUid = mydata.Contains("uid")?mydata["uid"].ToString():string.Empty;
			HuaweiSDK.loginUname=mydata.Contains("uname")?mydata["uname"].ToString():string.Empty;
			HuaweiSDK.loginUtoken=mydata.Contains("token")?mydata["token"].ToString():string.Empty;
			
			if ( this.m_pfunCallback != null ) {
				DebugLog.Log("Do master login");
				this.m_pfunCallback(0);
			}
		}
		// Any status other than "0" answers 1, so the caller learns that the login failed.
		else if ( this.m_pfunCallback != null ) {
			this.m_pfunCallback(1);
		}
		this.m_pfunCallback = null;
		
	}

	void OnLogoutCallback( string json ) {
		
		DebugLog.Log("Logout is success");
		
		// Every logout reply, whatever it contains, logs the game client out and then answers any
		// pending delegate with 0. Logout itself sets no delegate.
		GameClient.Instance.Logout ();
		
		if ( m_pfunCallback != null ) {
			m_pfunCallback(0);
		}
		
		m_pfunCallback = null;
		
	}

	void OnPayCallback(string json ){
		
		DebugLog.Log ("OnPayCallback");
		
		if ( Application.platform == RuntimePlatform.WP8Player ) {
			if ( m_pfunCallback != null ) {
				m_pfunCallback(0);
			}
			
			m_pfunCallback = null;
			return;
		}
		
		DebugLog.Log ("json" + json);
		JsonData resultdata = JsonMapper.ToObject(json);
		
		string status = resultdata.Contains("status")?resultdata["status"].ToString():string.Empty;
		string data = resultdata.Contains("data")?resultdata["data"].ToString():string.Empty;
		string errorMsg = resultdata.Contains("errorMsg")?resultdata["errorMsg"].ToString():string.Empty;
		
		// "0" answers 0 and "-1" answers 1. Any other status drops the delegate without calling
		// it.
		if (status.Equals("0"))
		{
			if(m_pfunCallback!=null)
			{	
				m_pfunCallback(0);
			}
		}else if(status.Equals("-1"))
		{
			if(m_pfunCallback!=null)
			{	
				m_pfunCallback(1);
			}
		}
		
		m_pfunCallback = null;
		
	}
}
