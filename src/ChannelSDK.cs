/*
 * What the channel SDK bridges written after HuaweiSDK's pattern share: one scene-persistent
 * object named like the bridge, which is the reply target handed to the native plugin; Init, Login,
 * Logout and Pay, each passing the plugin the name of its reply method; the replies, JSON strings
 * with a status and a data string, which fill the bridge's login fields and answer the one stored
 * callback; and the product and order requests to the servers. In the Windows editor the plugin is
 * never touched and each request answers itself with success and test login values.
 */
using System;
using UnityEngine;
using LitJson;

/// <summary>
/// 渠道SDK桥基类: the shared part of a channel SDK bridge; each bridge gives its channel name and its
/// login fields.
/// </summary>
public abstract class ChannelSDK<T> : MonoBehaviour where T : ChannelSDK<T>
{
	static T _instance;
	/// <summary>
	/// Per bridge, as statics of ChannelSDK&lt;T&gt;. m_bInit is set on request and cleared by a failed
	/// reply, so a later Init tries again.
	/// </summary>
	public static bool m_bInit = false;
	public static bool m_bInitCompleted = false;

	/// <summary>
	/// The latest Login, Logout or Pay callback; a newer request replaces an unanswered one.
	/// </summary>
	CallbackInt m_pfunCallback;
	/// <summary>
	/// Whether the stored callback is the game's own Logout, whose reply is a login reply.
	/// </summary>
	bool m_bLogoutAsked;

	AndroidJavaObject m_pobjPlugin;

	/// <summary>
	/// A component already in the scene is kept as it is; only a newly created one gets Init here.
	/// </summary>
	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null) {
					GameObject go = new GameObject();
					_instance = go.AddComponent<T>();
					_instance.Init();
				}
				_instance.gameObject.name = typeof(T).Name;
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>
	/// The channel's key, the plugin's first Init argument.
	/// </summary>
	protected abstract string Channel { get; }

	protected virtual string AppID { get { return "YOUR_" + Channel.ToUpper() + "_APP_ID"; } }
	protected virtual string AppKey { get { return "YOUR_" + Channel.ToUpper() + "_APP_KEY"; } }

	/// <summary>
	/// Fills the bridge's login fields; value gives the string of a key of the login data.
	/// </summary>
	protected abstract void SetLogin(Func<string, string> value);

	static bool InEditor {
		get { return Application.platform == RuntimePlatform.WindowsEditor; }
	}

	protected AndroidJavaObject Plugin {
		get {
			if (m_pobjPlugin == null) {
				m_pobjPlugin = new AndroidJavaClass("com.raldarex.unityplugin.Platform").GetStatic<AndroidJavaObject>("platform");
			}
			return m_pobjPlugin;
		}
	}

	public void Init() {
		if (m_bInit) return;
		m_bInit = true;
		if (InEditor) {
			OnInitCallback("{\"status\":0}");
		} else {
			Plugin.Call("Init", Channel, AppID, AppKey, string.Empty, typeof(T).Name, "OnInitCallback");
		}
	}

	public void Login(CallbackInt callback) {
		m_pfunCallback = callback;
		m_bLogoutAsked = false;
		if (InEditor) {
			OnLoginCallback(string.Empty);
		} else {
			Plugin.Call("Login", "OnLoginCallback");
		}
	}

	/// <summary>
	/// With a callback the game asks to change the account: the reply is read as a login reply.
	/// </summary>
	public void Logout(CallbackInt callback = null) {
		m_pfunCallback = callback;
		m_bLogoutAsked = callback != null;
		if (InEditor) {
			OnLogoutCallback(string.Empty);
		} else {
			Plugin.Call("Logout", "OnLogoutCallback");
		}
	}

	public void Pay(string json, CallbackInt callback) {
		m_pfunCallback = callback;
		m_bLogoutAsked = false;
		if (InEditor) {
			Answer(0);
		} else {
			Plugin.Call("Pay", json, "OnPayCallback");
		}
	}

	public void SendServerId(string svrId) {
		Plugin.Call("SendServerId", svrId);
	}

	/// <summary>
	/// 获取商品: the Products of the master server's first PayInfos entry, or null when the request
	/// fails.
	/// </summary>
	public void GetPaymentProducts(CallbackJsonData callback) {
		RequestProducts(string.Empty, callback);
	}

	protected void RequestProducts(string query, CallbackJsonData callback) {
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "deposit.php?do=GetPayInfo&MonthCard=1" + query + HttpClient.Instance.GenOpID() + GameClient.Instance.Param, null, delegate(Response ret) {
			callback(ret.Success ? ret.Body["PayInfos"][0]["Products"] : null);
		});
	}

	/// <summary>
	/// 获取订单号: asks the game server for an order; the callback gets the reply's data, or its whole
	/// body, and null when the request fails.
	/// </summary>
	protected void RequestOrder(string operation, WWWForm form, bool wholeBody, CallbackJsonData callback) {
		HttpClient.Instance.Request(operation, form, delegate(Response ret) {
			callback(!ret.Success ? null : wholeBody ? ret.Body : ret.Data);
		});
	}

	/// <summary>
	/// Calls and clears the stored callback.
	/// </summary>
	void Answer(int ret) {
		CallbackInt callback = m_pfunCallback;
		m_pfunCallback = null;
		if (callback != null) {
			callback(ret);
		}
	}

	static string Field(JsonData data, string key) {
		return data.Contains(key) ? data[key].ToString() : string.Empty;
	}

	void OnInitCallback(string json) {
		DebugLog.Log("OnInitCallback" + json);
		if (Field(JsonMapper.ToObject(json), "status").Equals("0")) {
			m_bInitCompleted = true;
		} else {
			m_bInit = false;
		}
	}

	/// <summary>
	/// Status "0" fills the login fields from the data string, itself JSON, and answers 0; any other
	/// status answers 1.
	/// </summary>
	void OnLoginCallback(string json) {
		DebugLog.Log("OnLoginCallback" + json);
		if (InEditor) {
			SetLogin(key => "test_" + key);
			Answer(0);
			return;
		}
		JsonData reply = JsonMapper.ToObject(json);
		if (Field(reply, "status").Equals("0")) {
			JsonData data = JsonMapper.ToObject(Field(reply, "data"));
			SetLogin(key => Field(data, key));
			Answer(0);
		} else {
			Answer(1);
		}
	}

	/// <summary>
	/// A logout the game did not ask for, started inside the SDK, logs the game client out, even
	/// while a login or payment is unanswered.
	/// </summary>
	void OnLogoutCallback(string json) {
		DebugLog.Log("OnLogoutCallback" + json);
		if (m_bLogoutAsked) {
			m_bLogoutAsked = false;
			OnLoginCallback(json);
			return;
		}
		OnSDKLogout();
		GameClient.Instance.Logout();
	}

	protected virtual void OnSDKLogout() {
	}

	/// <summary>
	/// "0" answers 0 and "-1" answers 1; any other status drops the callback unanswered.
	/// </summary>
	void OnPayCallback(string json) {
		DebugLog.Log("OnPayCallback" + json);
		string status = Field(JsonMapper.ToObject(json), "status");
		if (status.Equals("0")) {
			Answer(0);
		} else if (status.Equals("-1")) {
			Answer(1);
		} else {
			m_pfunCallback = null;
		}
	}
}
