/*
 * Connects the game to a native Android platform plugin for startup, login, logout and payment,
 * and fetches purchasable products from the master server. One scene-persistent GameObject carries
 * the component. Its name and the reply method names are passed to the plugin as strings, and the
 * plugin answers through those methods with JSON. Login and Pay keep the caller's delegate in one
 * slot, which the matching reply method calls and then clears. On the WP8 player the plugin is
 * never touched, and each request calls its reply method directly with a fixed result.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;


public class JallanorSDK : MonoBehaviour {

	public string JallanorAppID = "YOUR_JALLANOR_APP_ID";
	public string JallanorAppKey = "YOUR_JALLANOR_APP_KEY";
	
	public string orderDesc = "游戏币";
	
	private CallbackInt m_pfunCallback=null;

	public bool m_init;
	public bool m_initCompleted;

    public string loginUid = null;
	public string loginSessionKey = null;
	public string signature=null;

	private AndroidJavaObject m_pobjPlugin;
	
	private static JallanorSDK _instance = null;
	/// <summary>
	/// Reuses a component already in the scene, and only a newly created one gets Init here. In
	/// both cases the object is renamed to match the receiver string given to the plugin and kept
	/// across scene loads.
	/// </summary>
	public static JallanorSDK Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(JallanorSDK)) as JallanorSDK;
				if (_instance == null) {
					GameObject go = new GameObject ();
					_instance = go.AddComponent<JallanorSDK> ();
					_instance.Init ();
				}
				_instance.gameObject.name = "JallanorSDK";
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Read once from the plugin class's static field and cached, so later calls reuse the same
	/// Java object.
	/// </summary>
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

	public void Init() {

		if ( m_init ) {
			return;
		}
		
		// Set before any plugin call, so Init runs at most once and never retries after a failed
		// reply. Success is recorded separately in m_initCompleted.
		m_init = true;

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnInitCallback("{\"status\":0}");
			return;
		}

		// Must come before the plugin call, because the swapped ID and key are what Init sends.
		if(GameClient.Instance.m_strLanguage == "en")
		{
			JallanorAppID = "YOUR_JALLANOR_EN_APP_ID";
			JallanorAppKey = "YOUR_JALLANOR_EN_APP_KEY";
		}

		DebugLog.Log("JallanorSDK start init");

		Plugin.Call("Init", "jallanor", JallanorAppID, JallanorAppKey, string.Empty, "JallanorSDK", "OnInitCallback");

	}

	// Login
	public void Login( CallbackInt callback ) {

		// A second Login or Pay before this reply arrives replaces this delegate, and only the
		// newest caller is answered.
		m_pfunCallback = callback;

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnLoginCallback(string.Empty);
			return;
		}

		Plugin.Call("Login", "OnLoginCallback");

	}

	// Logout
	public void Logout( ) {

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnLogoutCallback(string.Empty);
			return;
		}

		Plugin.Call("Logout", "OnLogoutCallback");

	}

	/// <summary>
	/// 获取商品
	/// </summary>
	public void GetPaymentProducts( CallbackJsonData callback ) {
		WWWForm form=new WWWForm();
		form.AddField("PlatForm",UserPassportData.Plat);
        // A failed request gives the callback null. A successful one passes only the Products of
        // the first PayInfos entry.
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
	public void Pay( string json, CallbackInt callback ) {

        m_pfunCallback = callback;

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnPayCallback(string.Empty);
			return;
		}

		Plugin.Call("Pay", json, "OnPayCallback");

	}

	public void facebookShareFeed( string json ) {

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			return;
		}

		Plugin.Call("requestAntiAddition", json, "OnEmptyCallback");

	}

	private void OnInitCallback(string json ) {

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
			loginUid = "TEST_JALLANOR_UID";
			if ( m_pfunCallback != null ) {
				m_pfunCallback(0);
			}
			this.m_pfunCallback = null;
			return;
		}
		
		DebugLog.Log("OnLoginCallback"+json);
		
		JsonData resultdata = JsonMapper.ToObject(json);
		
		// Missing keys become empty strings instead of throwing, so a reply with no status counts
		// as a failed login.
		string status = resultdata.Contains("status")?resultdata["status"].ToString():string.Empty;
		string data = resultdata.Contains("data")?resultdata["data"].ToString():string.Empty;
		string errorMsg = resultdata.Contains("errorMsg")?resultdata["errorMsg"].ToString():string.Empty;
		DebugLog.Log("status:"+status+" data:"+data);
		
		if(status.Equals("0")) {
			// data holds a second JSON document as a string. For example,
			// {"uid":"42","sessionKey":"s"} sets loginUid to "42" and loginSessionKey to "s".
			JsonData mydata = JsonMapper.ToObject(data);
			this.loginUid = mydata.Contains("uid")?mydata["uid"].ToString():string.Empty;
			this.loginSessionKey = mydata.Contains("sessionKey")?mydata["sessionKey"].ToString():string.Empty;
			
			if ( this.m_pfunCallback != null ) {
				DebugLog.Log("Do master login");
				this.m_pfunCallback(0);
			}
			
		}
		// On any status other than "0" the delegate is dropped without being called.
		this.m_pfunCallback = null;
		
	}

	void OnLogoutCallback( string json ) {

		DebugLog.Log("Logout is success");

		JsonData resultdata = JsonMapper.ToObject(json);
		
		string status = resultdata.Contains("status")?resultdata["status"].ToString():string.Empty;

		// Logout sets no delegate, so the 1 only reaches one still pending from Login or Pay.
		if (status.Equals("1") && m_pfunCallback != null)
		{
			m_pfunCallback(1);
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

		// Status "0" answers 0 and "-1" answers 1. Any other value calls nothing before the slot
		// is cleared.
		if (status=="0")
		{
			if(m_pfunCallback!=null)
			{	
				m_pfunCallback(0);
			}
		}
		else if(status.Equals("-1"))
		{
			if(m_pfunCallback!=null)
			{	
				m_pfunCallback(1);
			}
		}

		m_pfunCallback = null;

	}
}
