/*
 * Links the game to a store SDK via the Java bridge object, and in the Windows editor answers with
 * a canned success. Public calls store one callback and name the handler that gets the native JSON
 * reply; each handler reads status, reports to the callback and clears it. Status "-2" on login or
 * payment logs the game out through GameClient instead of reporting. The login token is kept in a
 * public field, and products come from the game server over HTTP.
 */
using System;
using UnityEngine;
using LitJson;

public class MeizuSDK : MonoBehaviour
{
	/// <summary>
	/// Public instance fields, so values set on the component in the scene replace these defaults
	/// before Init sends them.
	/// </summary>
	public string MeizuAppID = "YOUR_MEIZU_APP_ID";
	public string  MeizuAppKey = "YOUR_MEIZU_APP_KEY";
	
	static MeizuSDK _instance = null;
	/// <summary>
	/// Single slot shared by Login, Logout and Pay; whichever was called last owns it until its
	/// reply clears it.
	/// </summary>
	CallbackInt m_pfunCallback;
	
	public bool m_init = false;
	public bool m_initCompleted = false;

	public string 	 loginUtoken;
	
	public static MeizuSDK Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(MeizuSDK)) as MeizuSDK;
				if (_instance == null) {
					GameObject go = new GameObject ();
					_instance = go.AddComponent<MeizuSDK> ();
					// Init runs only for a component created here; the name below matches the
					// "MeizuSDK" reply target used in Init.
					_instance.Init();
				}
				
				_instance.gameObject.name = "MeizuSDK";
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
				m_pobjPlugin = new AndroidJavaClass("com.raldarex.unityplugin.Platform").GetStatic<AndroidJavaObject> ("platform");
			}
			return m_pobjPlugin;
		}
	}
	
	#region public method

	public void Init()
	{
		if (m_init) return;
        // Set before any reply arrives and never cleared, so Init does nothing after its first
        // call, even if that call failed.
        m_init = true;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
        // The canned reply has status as the number 0, which prints as "0" and so counts as
        // success.
        OnInitCallback("{\"status\":0}");
		} else {
		DebugLog.Log("MeizuSDK start init");
		Plugin.Call("Init", "meizu", MeizuAppID, MeizuAppKey, string.Empty, "MeizuSDK", "OnInitCallback");
		}
	}
	
	public void Login(CallbackInt callback)
	{
		m_pfunCallback = callback;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
		OnLoginCallback (string.Empty);
		} else {
		Plugin.Call("Login", "OnLoginCallback");
		}
	}
	
	public void Logout( CallbackInt callback )
	{
		m_pfunCallback = callback;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
		OnLogoutCallback ("{\"status\":1}");
		} else {
		Plugin.Call("Logout", "OnLogoutCallback");
		}
	}
	
	public void GetPaymentProducts(CallbackJsonData callback)
	{
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL +
		                               "deposit.php?do=GetPayInfo&MonthCard=1"
		                               + HttpClient.Instance.GenOpID() + GameClient.Instance.Param,
		                               null,
		                               delegate(Response ret)
		                               {
			if (!ret.Success)
			{
				callback(null);
				return;
			}
			// Only the first PayInfos entry's Products are returned; a failed request returns
			// null.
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
			loginUtoken = "TEST_TOKEN";
			
			if (m_pfunCallback != null) {
		        m_pfunCallback(0);
			}
			
			m_pfunCallback = null;
			} else {
				
			DebugLog.Log("OnLoginCallback");
				
		    JsonData data = JsonMapper.ToObject(json);
				
		    string status = data.Contains("status") ? data["status"].ToString() : string.Empty;
		    string returndata = data.Contains("data") ? data["data"].ToString() : string.Empty; 
		    string errormsg = data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty; 
				
		    DebugLog.Log("status:" + status);
				
		    if(status.Equals("0"))
		    {
				// The data field is a JSON string holding the token, so it is parsed again here.
				JsonData jsonData = JsonMapper.ToObject(returndata);
				loginUtoken = jsonData.Contains("token") ? jsonData["token"].ToString() : string.Empty;     //token
				if (m_pfunCallback != null) {	
					DebugLog.Log("Do master login");
					m_pfunCallback(0);
				}
		    }
			else if (status.Equals("-2")) {
			   	GameClient.Instance.Logout();
			}
			else if (m_pfunCallback != null) {
				m_pfunCallback(1);
			}
				
		    m_pfunCallback = null;
			}
	}
	
	void OnLogoutCallback(string json)
	{
		DebugLog.Log("Logout is success");
		JsonData data = JsonMapper.ToObject(json);
		string status = data.Contains("status") ? data["status"].ToString() : string.Empty; 
		// Only status "1" invokes the callback, with 1; any other status clears it without a
		// report.
		if(status.Equals("1"))
		{
			if (m_pfunCallback != null) {
				m_pfunCallback(1);
			}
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
				// Status "0" reports 0 and "-1" reports 1, while "-2" logs the game out without
				// reporting; any other status is dropped.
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
				else if (status.Equals("-2")) {
			    	GameClient.Instance.Logout();
				}
			
			    m_pfunCallback = null;
			}
	}
	#endregion
}
