/*
 * Drives a store SDK through the Java bridge object on device and answers every request with
 * success in the Windows editor. Init passes the app id and key with this object's name, so native
 * replies reach onInitCallback, OnLoginCallback, handleLogout and OnPayCallback. Each of these
 * turns the reply into 0 or 1 for the single stored callback and then clears it. Init flags and
 * the service ticket are static and shared. Products and order numbers are requested from the game
 * server through HttpClient.
 */
using System;
using UnityEngine;
using LitJson;

public class LenovoSDK : MonoBehaviour
{
    static string lenovoAppId = "YOUR_LENOVO_APP_ID";
    static string lenovoAppKey = "YOUR_LENOVO_APP_KEY";
    public static string realm = "YOUR_LENOVO_REALM";
    static LenovoSDK _instance;
    /// <summary>
    /// Static, so the guard and the completion state are shared by all instances; m_bInit is set on
    /// request and cleared only by a failed init reply.
    /// </summary>
    public static bool m_bInit = false;
    public static bool m_bInitCompleted = false;
    /// <summary>
    /// Holds the callback of the latest Login, Logout or Pay; a newer request replaces an
    /// unanswered one.
    /// </summary>
    CallbackInt m_pfunCallback;

    /// <summary>
    /// Set from the ticket in a successful login reply, or to a fixed test value in the editor.
    /// </summary>
    public static string serviceTicket;

    #region public method
    public static LenovoSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LenovoSDK)) as LenovoSDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<LenovoSDK>();
                    // Init runs only for a component created here, not for one already present in
                    // the scene.
                    _instance.Init();
                }

                // The name must stay "LenovoSDK" to match the reply target passed in Init.
                _instance.gameObject.name = "LenovoSDK";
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
        if (m_bInit) return;
        m_bInit = true;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        onInitCallback("{\"status\":0}");
        }
        else
        {
        // Passes the platform key, the app id and key, one empty value, then the reply object and
        // method names.
        Plugin.Call("Init", "lenovo", lenovoAppId, lenovoAppKey, string.Empty, "LenovoSDK", "onInitCallback");
        }
    }

    public void Login(CallbackInt callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        OnLoginCallback(string.Empty);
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
        handleLogout(string.Empty);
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
        DebugLog.Log("lenovoSDK get products");
        // A relative path through Request, unlike the full master URL built by the other adapters.
        HttpClient.Instance.Request("deposit.php?do=GetPayInfo&MonthCard=1", null,
            delegate(Response ret)
                {
                    if (!ret.Success)
                    {
                        callback(null);
                        return;
                    }
                    // Takes Products from the first PayInfos entry only; a failed request passes
                    // null instead.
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
                // Passes the raw response Data rather than a field from Body.
                callback(ret.Data);
            });
    }
    #endregion

    #region callback
    void onInitCallback(string json)
    {
        
        DebugLog.Log("onInitCallback: " + json);
        JsonData data = JsonMapper.ToObject(json);

        // Success only when status prints as "0"; a numeric 0 from the editor prints that way too.
        if (data["status"].ToString().Equals("0"))
        {
            m_bInitCompleted = true;
        }
        else
        {
            DebugLog.Log(data.Contains("errorMsg") ? data["errorMsg"].ToString() : string.Empty);
            // Clearing the guard lets Init be called again after a failed reply.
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
			// The ticket sits inside the data string, which is parsed as its own JSON object.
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
            // Every non-"0" status, including an empty one, reports 1 before the callback is
            // cleared.
            if (m_pfunCallback != null)
            {
               m_pfunCallback(1);
            }
        }
		m_pfunCallback = null;
        }
    }

    void handleLogout(string json)
    {
        if (m_pfunCallback != null)
        {
            // The reply content is ignored, and the waiting caller always gets 0.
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
		// Both branches refresh user info and then report, 0 for status "0" and 1 for anything
		// else; with no callback waiting, neither happens.
		if (m_pfunCallback != null) {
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
