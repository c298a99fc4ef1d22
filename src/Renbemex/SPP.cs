using LitJson;
using UnityEngine;

namespace Renbemex
{
	/// <summary>
	/// 通行证服务: the client of the publisher's passport service, RenbemexSDK.sm_pp_server under the
	/// passport URL. Each call posts the form with its action and the client's fields, and answers its
	/// callback with the service's Response: retcode 0 on success, else a message. Init asks for the
	/// game server list, and tells the layers (OnGetServerList) when it has come.
	/// </summary>
	public static class SPP
	{
		private const string SaveServerKey = "SPP_ServerId";

		private static string m_strURL = string.Empty;
		private static string m_strUDID = string.Empty;
		private static string m_strClientType = string.Empty;
		private static string m_strGameName = string.Empty;
		private static string m_strLocale = string.Empty;
		private static string m_strOrigin = string.Empty;

		/// <summary>
		/// The service's server list: serverlist [{ServerId, ServerName, GSHost}], CommendServer and
		/// NewServer (ids); null until it has come.
		/// </summary>
		public static JsonData m_serverlist_data;

		/// <summary>
		/// The server the next login goes to.
		/// </summary>
		public static string SelectServerId = string.Empty;

		/// <summary>
		/// The server of the last login, kept in PlayerPrefs.
		/// </summary>
		public static string SaveServerId
		{
			get { return PlayerPrefs.GetString(SaveServerKey); }
			set { PlayerPrefs.SetString(SaveServerKey, value); }
		}

		/// <summary>
		/// The selected server of the list, or null.
		/// </summary>
		public static JsonData ServerInfo
		{
			get { return Server(SelectServerId); }
		}

		public static JsonData NewServer
		{
			get { return m_serverlist_data == null ? null : Server(m_serverlist_data["NewServer"].ToString()); }
		}

		public static string CommendServer
		{
			get { return m_serverlist_data == null ? null : m_serverlist_data["CommendServer"].ToString(); }
		}

		/// <summary>
		/// The game server host of the selected server.
		/// </summary>
		public static string GSHost
		{
			get { return ServerInfo["GSHost"].ToString(); }
		}

		public static bool ServerIDIsValid(string id)
		{
			return Server(id) != null;
		}

		private static JsonData Server(string id)
		{
			if (m_serverlist_data == null)
				return null;
			JsonData list = m_serverlist_data["serverlist"];
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i]["ServerId"].ToString().Equals(id))
					return list[i];
			}
			return null;
		}

		public static void Init(string url, string udid, string clientType, string gameName, string locale, string origin)
		{
			m_strURL = url;
			m_strUDID = udid;
			m_strClientType = clientType;
			m_strGameName = gameName;
			m_strLocale = locale;
			m_strOrigin = origin;
			m_serverlist_data = null;
			Request("serverlist", new WWWForm(), delegate(Response ret)
			{
				if (!ret.Success)
				{
					DebugLog.Log("SPP server list failed: " + ret.ErrorMessage);
					return;
				}
				m_serverlist_data = ret.Data;
				SelectServerId = ServerIDIsValid(SaveServerId) ? SaveServerId : CommendServer;
				UISystem.Instance.BroadcastMessage("OnGetServerList");
			});
		}

		/// <summary>
		/// Logs the device in: data.puinfo is the passport, kept for the game server login. A device
		/// the service does not know yet gets an account and no data: it logs in again later.
		/// </summary>
		public static void LoginByUdid(HttpClient.OnResponse callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("ServerId", SelectServerId);
			Request("udidlogin", form, delegate(Response ret)
			{
				if (ret.Success && ret.Data != null)
					UserPassportData.writeSPP(ret.Data["puinfo"].ToJson());
				callback(ret);
			});
		}

		public static void RegistUserName(string username, string password, string serverID, HttpClient.OnResponse callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("UserName", username);
			form.AddField("Password", password);
			form.AddField("ServerId", serverID);
			Request("register", form, callback);
		}

		/// <summary>
		/// The service mails the account its password.
		/// </summary>
		public static void FindPassword(string username, HttpClient.OnResponse callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("UserName", username);
			Request("findpassword", form, callback);
		}

		private static void Request(string action, WWWForm form, HttpClient.OnResponse callback)
		{
			form.AddField("action", action);
			form.AddField("Udid", m_strUDID);
			form.AddField("ClientType", m_strClientType);
			form.AddField("GameName", m_strGameName);
			form.AddField("Locale", m_strLocale);
			form.AddField("Origin", m_strOrigin);
			HttpClient.Instance.RequestUrl(m_strURL + RenbemexSDK.sm_pp_server, form, callback);
		}
	}
}
