/*
 * Bridges the game to a store SDK on Android through a single Java bridge object, and fakes each
 * SDK reply when running in the Windows editor. Init, Login, Logout and Pay each pass the bridge
 * the name of a callback method. The bridge's reply lands in the matching On...Callback, which
 * parses the JSON status and reports the result through the one stored callback. Login keeps the
 * returned id and token in public fields, while product lists come from the game server over HTTP
 * rather than from the SDK.
 */
using System;
using UnityEngine;
using LitJson;

public class KudongSDK : MonoBehaviour
{
	static string KudongAppKey = "YOUR_KUDONG_APP_KEY";
	static string  KudongAppId = "YOUR_KUDONG_APP_ID";

	/// <summary>
	/// Single shared instance; the Instance getter fills it on first use.
	/// </summary>
	static KudongSDK _instance;
	/// <summary>
	/// One pending callback slot shared by Login and Pay, so a new request overwrites an older one;
	/// each reply handler clears it so a repeated reply does nothing.
	/// </summary>
	CallbackInt m_pfunCallback;
	
	public bool m_init = false;
	public bool m_initCompleted = false;
	/// <summary>
	/// Set by Logout() before asking the SDK, so OnLogoutCallback can tell a game-started logout
	/// from one started inside the SDK.
	/// </summary>
	public bool logout = false;

	public string loginUmid;     //登录Id
	public string loginUtoken;     //token
	
	public static KudongSDK Instance {
		get {
			if (_instance == null) {
				// A component already in the scene is adopted as is; only a freshly created one
				// gets Init called below.
				_instance = FindObjectOfType (typeof(KudongSDK)) as KudongSDK;
				if (_instance == null) {
					GameObject go = new GameObject ();
					_instance = go.AddComponent<KudongSDK> ();
					_instance.Init();
				}
				
				// The name set here matches the object name "KudongSDK" that Init hands to the
				// native side as the reply target.
				_instance.gameObject.name = "KudongSDK";
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}

	AndroidJavaObject m_pobjPlugin;
	AndroidJavaObject Plugin {
		get {
			if (m_pobjPlugin == null)
			{
				// Looked up lazily, so editor paths that never touch Plugin never load the Java
				// class.
				m_pobjPlugin = new AndroidJavaClass ("com.raldarex.unityplugin.Platform").GetStatic<AndroidJavaObject> ("platform");
			}
			return m_pobjPlugin;
		}
	}
	
	#region public method

	public void Init()
	{
		// The flag is set before any reply arrives and is never cleared, so calling Init again
		// after a failed init does nothing.
		if (m_init) return;
        m_init = true;

		if (Application.platform == RuntimePlatform.WindowsEditor) {
        // The fake reply carries status as the number 0, whose ToString is "0", so OnInitCallback
        // treats it as success.
        OnInitCallback("{\"status\":0}");
		} else {
		DebugLog.Log("KudongSDK start init");
		Plugin.Call("Init", "kudong", KudongAppId, KudongAppKey, string.Empty, "KudongSDK", "OnInitCallback");
		}
	}
	
	public void Login(CallbackInt callback)
	{
		m_pfunCallback = callback;
		logout = false;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
		OnLoginCallback (string.Empty);
		} else {
		Plugin.Call("Login", "OnLoginCallback");
		}
	}

	public void Logout()
	{
		logout = true;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
		OnLogoutCallback (string.Empty);
		} else {
		Plugin.Call("Logout", "OnLogoutCallback");
		}
	}
	
	public void GetPaymentProducts(CallbackJsonData callback)
	{
			    HttpClient.Instance.RequestUrl( GameClient.Instance.m_strMasterLoginURL +
			                                  "deposit.php?do=GetPayInfo&MonthCard=1" +
			                                  HttpClient.Instance.GenOpID() + GameClient.Instance.Param,
			    null,
			    delegate(Response ret)
			    {
			        if (!ret.Success)
			        {
			            callback(null);
			            return;
			        }
			        // Only the first PayInfos entry is read, and its Products array is handed to
			        // the caller unchanged.
			        JsonData body = ret.Body["PayInfos"][0]["Products"];
			        callback(body);
			    });
	}
	
	public void Pay(string json, CallbackInt callback)
	{       
		m_pfunCallback = callback;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
		OnPayCallback(string.Empty);
		} else {
			Plugin.Call("Pay", json, "OnPayCallback");
		}
	}
        
    public void SendServerId(string svrId)
	{
		if (Application.platform != RuntimePlatform.WindowsEditor)
			Plugin.Call ("SendServerId", svrId);
	}

	#endregion

	#region callback
	void OnInitCallback(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		
		if (data["status"].ToString().Equals("0"))
		{
			m_initCompleted = true;
			DebugLog.Log("Init successed");
		}
		else
		{
			DebugLog.Log("Init is failed");
		}
	}
	
	void OnLoginCallback(string json)
	{
			if (Application.platform == RuntimePlatform.WindowsEditor) {
			loginUmid = "10000001";
			loginUtoken = "test_token";
			
			if (m_pfunCallback != null) {
		        m_pfunCallback(0);
			}
			
			m_pfunCallback = null;
			} else {
				
			DebugLog.Log("OnLoginCallback");
				
		    JsonData data = JsonMapper.ToObject(json);
				
		    string status = data.Contains("status") ? data["status"].ToString() : string.Empty;
		    // The data field holds a JSON string that is parsed a second time below to read mid
		    // and token.
		    string returndata = data.Contains("data") ? data["data"].ToString() : string.Empty; 
		    string errormsg = data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty; 
				
		    DebugLog.Log("status:" + status);
				
		    // Any status other than "0" leaves the id and token unchanged and does not invoke the
		    // callback, but the callback is still cleared.
		    if(status.Equals("0"))
		    {
				JsonData jsonData = JsonMapper.ToObject(returndata);
				loginUmid = jsonData.Contains("mid") ? jsonData["mid"].ToString() : string.Empty;     //登录Id
				loginUtoken = jsonData.Contains("token") ? jsonData["token"].ToString() : string.Empty;     //token
				if (m_pfunCallback != null) {	
					DebugLog.Log("Do master login");
					m_pfunCallback(0);
				}
		    }
				
		    m_pfunCallback = null;
			}
	}
	
	void OnLogoutCallback(string json)
	{
		DebugLog.Log("Logout is success");
		// After a game-started logout the flag is already true, so only an SDK-side logout reaches
		// GameClient.Logout; setting the flag makes later repeats do nothing.
		if(!logout)
		{
			logout = true;
			GameClient.Instance.Logout();
		}
		m_pfunCallback = null;
	}
	
	void OnPayCallback(string json)
	{
		DebugLog.Log("OnPayCallback");
			if (Application.platform == RuntimePlatform.WindowsEditor) {
			if (m_pfunCallback != null) {
		        m_pfunCallback(0);
		    }
			m_pfunCallback = null;
			} else {
				DebugLog.Log("json" + json);
				JsonData data = JsonMapper.ToObject(json);
				string status = data.Contains("status") ? data["status"].ToString() : string.Empty;
		    	string returndata = data.Contains("data") ? data["data"].ToString() : string.Empty; 
		    	string errormsg = data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty; 
				// Status "0" reports 0 and "-1" reports 1; any other status reports nothing but
				// still clears the callback.
				if (status == "0") {
		        	if (m_pfunCallback != null) {
		            	m_pfunCallback(0);
		        	}
				}
				else if (status.Equals("-1")) {
					if (m_pfunCallback != null) {
		            	m_pfunCallback(1);
		        	}
				}
			
			    m_pfunCallback = null;
			}
	}
	#endregion
}
