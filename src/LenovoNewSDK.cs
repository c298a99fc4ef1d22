/*
 * Connects the game to a store SDK through the Java bridge object, replacing each native reply
 * with a fixed success in the Windows editor. Each public call stores one callback, asks the
 * bridge to act and names the method that will receive the JSON reply. That handler reads status,
 * answers 0 for success or 1 for failure, then clears the callback. Init state and the login
 * ticket are static, so every instance shares them. Product lists and order numbers are fetched
 * from the game server over HTTP.
 */
using System;
using UnityEngine;
using LitJson;

public class LenovoNewSDK : MonoBehaviour
{
    /// <summary>
    /// A public instance field, so a value set on the component in the scene replaces this default.
    /// </summary>
    public string lenovoAppId = "YOUR_LENOVO_APP_ID";   //最新联想的游戏AppId

    static LenovoNewSDK _instance = null;
    /// <summary>
    /// Guards against a second Init while one is pending; onInitCallback clears it on failure so
    /// Init can run again.
    /// </summary>
    public static bool m_bInit = false;
    public static bool m_bInitCompleted = false;
    CallbackInt m_pfunCallback;

    /// <summary>
    /// Filled from the ticket inside the login reply's data, or empty if that field is missing.
    /// </summary>
    public static string serviceTicket;

    #region public method
    public static LenovoNewSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LenovoNewSDK)) as LenovoNewSDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<LenovoNewSDK>();
                    // Only a newly created component is initialized here; one found in the scene
                    // keeps whatever state it already has.
                    _instance.Init();
                }

                // Matches the object name "LenovoNewSDK" that Init passes to the native side as
                // the reply target.
                _instance.gameObject.name = "LenovoNewSDK";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    AndroidJavaObject m_pobjPlugin;
    AndroidJavaObject Plugin
    {
        get
        {
            if (m_pobjPlugin == null)
            {
                m_pobjPlugin = new AndroidJavaClass("com.raldarex.unityplugin.Platform").GetStatic<AndroidJavaObject>("platform");
            }
            return m_pobjPlugin;
        }
    }

    public void Init()
    {
        Debug.Log("lenovo new init");
        // The log above runs on every call, but the rest runs only until a call has set m_bInit.
        if (m_bInit) return;
        m_bInit = true;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        onInitCallback("{\"status\":0}");
        }
        else
        {
        Debug.Log("lenovo new initbefore");
        // Arguments in order: platform key, app id, two empty values, this object's name and the
        // reply method name.
        Plugin.Call("Init", "lenovonew", lenovoAppId, string.Empty, string.Empty, "LenovoNewSDK", "onInitCallback");
        Debug.Log("lenovo new init after");
        }
    }

    public void Login(CallbackInt callback)
    {
        Debug.Log("lenovo new Login");
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        OnLoginCallback("");
        }
        else
        {
        Plugin.Call("Login", "OnLoginCallback");
        }
    }

    public void Logout(CallbackInt callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        // handleLogout never reads its argument, so an empty string is enough for the editor path.
        handleLogout("");
        }
        else
        {
        Plugin.Call("Logout", "handleLogout");
        }
    }

    public void Pay(string json, CallbackInt callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        OnPayCallback(string.Empty);
        }
        else
        {
        Plugin.Call("Pay", json, "OnPayCallback");
        }
    }

    public void GetPaymentProducts(CallbackJsonData callback)
    {
        // The URL is joined in this order: master login address, fixed query, a fresh op id from
        // GenOpID, then the client's shared parameters.
        HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "deposit.php?do=GetPayInfo&MonthCard=1" +HttpClient.Instance.GenOpID() + GameClient.Instance.Param, null,
            delegate(Response ret)
                {
                    if (!ret.Success)
                    {
                        callback(null);
                        return;
                    }
                    JsonData body = ret.Body["PayInfos"][0]["Products"];
                    callback(body);
                });
    }
    /// <summary>
    /// 获取联想订单号信息
    /// </summary>
    /// <param name="callback"></param>
    public void GetPaymentOrderId(CallbackJsonData callback)
    {
        // Uses Request with a relative path instead of a full URL. On success the response's Data
        // is passed on as is, and on failure null is passed.
        HttpClient.Instance.Request("deposit_lenovo.php?do=LenovoBillno", null,
            delegate(Response ret)
            {
                DebugLog.Log("getOrderIdCallback");
                if (!ret.Success)
                {
                    DebugLog.Log("getOrderIdCallback1");
                    callback(null);
                    return;
                }
                DebugLog.Log("getOrderIdCallback2");
                callback(ret.Data);
            });
    }
    #endregion

    #region callback
    void onInitCallback(string json)
    {
        
        DebugLog.Log("onInitCallback: " + json);
        JsonData data = JsonMapper.ToObject(json);

        // The editor reply {"status":0} gives a numeric 0 whose ToString is "0", so it counts as
        // success.
        if (data["status"].ToString().Equals("0"))
        {
            m_bInitCompleted = true;
        }
        else
        {
            DebugLog.Log(data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty);
            // Clearing the flag lets a later Init call try again.
            m_bInit = false;
        }
    }

    void OnLoginCallback(string json)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        serviceTicket = "test_ticket";
        
		if (null != m_pfunCallback) {
		    m_pfunCallback(0);
		}
		m_pfunCallback = null;
        }
        else
        {
        DebugLog.Log("OnLoginCallback");
			
        JsonData data = JsonMapper.ToObject(json);
			
        string status = data.Contains("status") ? data["status"].ToString() : string.Empty;
        string returndata = data.Contains("data") ? data["data"].ToString() : string.Empty; 
        string errormsg = data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty;

        DebugLog.Log("status:" + status);
        if (status.Equals("0"))
        {
            DebugLog.Log("lenovosdk login success callback 1");
			// The data field is a JSON string nested inside the reply, so it is parsed again to
			// read the ticket.
			JsonData ljsondata = JsonMapper.ToObject(returndata);
			DebugLog.Log("lenovosdk login success callback 2");
			serviceTicket = ljsondata.Contains("ticket") ? ljsondata["ticket"].ToString() : string.Empty;
			DebugLog.Log("lenovosdk login success callback 3");
			if (m_pfunCallback != null) {
		        m_pfunCallback(0);
			}
            
        }
        else
        {
            DebugLog.Log("lenovosdk login failed callback 1");
            // Any status other than "0" is reported as failure 1, including a missing status that
            // was read as empty.
            if (m_pfunCallback != null)
            {
               m_pfunCallback(1);
            }
        }
		m_pfunCallback = null;
        }
    }

    /// <summary>
    /// The reply is never parsed, so any logout reply is reported as success 0.
    /// </summary>
    void handleLogout(string json)
    {
        if (m_pfunCallback != null)
        {
            m_pfunCallback(0);
        }
		m_pfunCallback = null;
    }

    void OnPayCallback(string json)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
		if (m_pfunCallback != null) {
            m_pfunCallback(0);
        }
		m_pfunCallback = null;
        }
        else
        {
		JsonData data = JsonMapper.ToObject(json);
		string status = data.Contains("status") ? data["status"].ToString() : string.Empty;
		string returndata = data.Contains("data") ? data["data"].ToString() : string.Empty; 
		string errormsg = data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty; 
		if(status.Equals("0"))
		{
		if (m_pfunCallback != null) {
		        // User info is refreshed on both outcomes, but only when a callback is waiting,
		        // and always before the callback runs.
		        UserData.Instance.RequestUserInfo();
		        m_pfunCallback(0);
		    }
		}   
		else
		{
			if (m_pfunCallback != null) {
				UserData.Instance.RequestUserInfo();
		        m_pfunCallback(1);
		    }
		}
		m_pfunCallback = null;
        }

    }
    #endregion

}
