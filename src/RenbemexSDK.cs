/*
 * Singleton with helpers for localized message boxes, opening a web view and clearing web cookies.
 * It also declares payment, sharing and social-account entry points whose bodies do no work. The
 * constructor calls InitRenbemexSDK, which is empty.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;

public class RenbemexSDK : Singleton<RenbemexSDK>
{
	public const string sm_pp_server = "httpService.do";
	public const string sm_pp_paymentWeb = "v2Pay.do";
	public const string sm_pp_loginWeb = "start.do";
	public const string sm_pp_payment = "pay.do";
	public RenbemexSDK ()
	{
		InitRenbemexSDK();
	}
	public void InitRenbemexSDK()
	{
	}
	
	
	public static void ShareData()
	{
		if(UserData.Instance.Info == null)
		{
			return;
		}
	}
	
	/// <summary>
	/// Returns true without calling the callback.
	/// </summary>
	public bool GetRenbemexPayChannel(CallbackInt callback)
	{
		return true;
	}
	
	public bool GetRenbemexPayChannelProduct(string channelID, CallbackInt callback)
	{
		return true;
	}
	
	public void webPay(string pcId, string productID, CallbackInt callback)
	{
	}
	
	public static void ShowAlphaMsgBox(string strID)
	{
		string key = strID;
		string localized = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(key);
		// An ID with no localized string is logged and replaced by the passport_svrerror key, so
		// the box still shows a message.
		if (localized == null)
		{
			DebugLog.LogWarning("passport_svrerror id:" + strID);
			key = "passport_svrerror";
		}
		
		// The box is created on a later tick through NextTick. The key, not the looked-up text,
		// goes to Alpha_MsgBox.Init together with the dialog_sclose key.
		GameClient.Instance.NextTick (()=> {
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
			{
				Alpha_MsgBox component = layer.GetComponent<Alpha_MsgBox>();
				component.Init(key, "dialog_sclose");
			});
		});
	}

	public static void OpenWebBrowser(string url) {
	}
	
	public static void ShareWeiBo(string txt, CallbackInt cb)
	{
	}

	public void LoginGameByFacebook( CallbackInt callback )
	{
	}
	
	public void BandFacebook(string password, CallbackInt callback)
	{
	}
	
	public void UnBandFacebook(string password, CallbackInt callback)
	{
	}
	
	private void _BandFacebook(string password, bool isBind, CallbackInt callback)
	{
	}
	
	public void GetOAuth_Facebook(CallbackInt callback)
	{
	}

	public static void OpenWebView(string url, GameObject obj)
	{
		// Null or empty URLs are ignored. Any other URL is handed to the client's platform plugin.
		if(string.IsNullOrEmpty(url))
			return;
			
			GameClient.Instance.PlugPlatform.OpenWebview( url );
	}
	
	public void ClearCookie()
	{
		// Clearing is left entirely to Connector.Connector.ClearWebCookie.
		Connector.Connector.ClearWebCookie();
	}
	
	
	public void CleanFacebookToken()
	{
	}
	
	//*************************************  VK  *********************************************
	
	public void LoginGameByVK( CallbackInt callback )
	{
	}
	
	public void BandVK(string password, CallbackInt callback)
	{
	}
	
	public void UnBandVK(string password, CallbackInt callback)
	{
	}
	
	private void _BandVK(string password, bool isBind, CallbackInt callback)
	{
	}
	
	public void XsollaPay(CallbackInt callback)
	{
	}

	public void GiftCodeForKey()
	{
	}

	private void OnReceiveGiftCode()
	{
		
	}
}
