/*
 * Runs the recharge screen. OnLoad checks the active platform with GameClient.hasPlatform and
 * fills m_ExUIMenuGroups with goods, either from that platform's SDK or from a server product
 * list. OnBuy then runs the matching purchase, often fetching a server bill number before the SDK
 * pay call and then showing the result. With no known platform, OnGetPayChannel sets up web menus
 * with pay IDs "2" and "1", and GetPayChannelProduct loads their goods. Card goods under pay ID
 * "1" open a panel whose amounts and input patterns come from GetYiBaoChannelInfo; OnYiBaoPayOk
 * posts the card and polls its result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;

/// <summary>
/// Recharge screen component. OnLoad receives a UISystem.LoadOperation. OnBuy, OnClickMenu,
/// OnClickALIMenu, OnYiBaoPayOk, OnYiBaoPayCancel, GetYiBaoPrice, OnReturn, OnBackkeyPress,
/// OnBuyVip and OnGetUserInfo have no caller inside the class. OnGetPayChannel,
/// GetPayChannelProduct, most Show*Products methods and the card status checks are called from code
/// here.
/// </summary>
public class Recharge : MonoBehaviour {
	/// <summary>
	/// Holds the pay-channel menus, the goods of each menu and the current selection. SelectMenu,
	/// GetSelectGoods and GetMenuPayID are read here both when a request starts and again inside
	/// its callback.
	/// </summary>
	public ExUIMenuGroups m_ExUIMenuGroups;
	/// <summary>
	/// Shows the player's cash. It is set from UserData at load time and again in OnGetUserInfo.
	/// </summary>
	public UILabel m_CashNum;
	/// <summary>
	/// Card-payment panel. It is hidden on load for the UC, PP and IOS_91 paths, shown by OnBuy for
	/// card goods, and hidden again after OnYiBaoPayOk sends a card or OnYiBaoPayCancel runs.
	/// </summary>
	public GameObject m_yiBaoUI;
	public UIInput m_InputValue;
	/// <summary>
	/// Card serial and password inputs. OnYiBaoPayOk matches them against m_strAccRegex and
	/// m_strPwdRegex, and both are emptied after sending or cancelling.
	/// </summary>
	public UIInput m_InputAcc;
	public UIInput m_InputPwd;
	public float m_fInputHeight = 78f;
	/// <summary>
	/// Hidden at the end of OnLoad for the UC, PP and IOS_91 paths, and only when the current
	/// language is "en".
	/// </summary>
	public GameObject m_Obj;
	/// <summary>
	/// Set to 0 at the start of OnGetPayChannel; no code in this class reads it.
	/// </summary>
	public int channel_count = 2;
	public UISprite m_pobjLine;
	public UIGrid m_pobjGrid;
	public GameObject m_pobjMSStatement;
	/// <summary>
	/// Amount choices for the card panel. OnBuy replaces its items with the list from
	/// GetYiBaoChannelInfo, and GetYiBaoPrice copies its selection into m_strYiBaoPrice.
	/// </summary>
	public UIPopupList m_pobjPopupList;
	/// <summary>
	/// OnBuy sets its stringID to "yibaoPay_" plus the channel code held as the selected goods'
	/// name, e.g. "yibaoPay_SZX".
	/// </summary>
	public StringIDLabel m_labelTitle;

	/// <summary>
	/// Anchored patterns for the card serial and password, written by GetYiBaoChannelInfo. They
	/// stay null until it has run for a known channel, and Regex.IsMatch throws
	/// ArgumentNullException on a null pattern, so the panel must be filled through OnBuy before
	/// OnYiBaoPayOk runs.
	/// </summary>
	private string m_strAccRegex;
	private string m_strPwdRegex;
	private string m_strYiBaoPrice;
	
	/// <summary>
	/// Maps menu keys to codes. Dictionary.Add throws on a key that is already present, so each
	/// load path adds its keys only once, into the empty dictionary of a new component.
	/// </summary>
	private Dictionary<string, int> m_dicPayChannel = new Dictionary<string, int>();
	
	/// <summary>
	/// Only logged by OnBuyVip. Nothing in the class assigns it after this initializer, and
	/// GetYiBaoChannelInfo's parameter of the same name shadows it.
	/// </summary>
	private string channel = "ALIPAY_WEB";
	public UISprite m_objBuyBtn;
	/// <summary>
	/// Counts pending answers while a card payment is polled. Every final branch of
	/// OnCheckYEEPAYStatus resets it to 0, so the next card starts from zero.
	/// </summary>
	private int checkCount;
	
	/// <summary>
	/// Picks the pay setup from the first platform that GameClient.hasPlatform reports, in branch
	/// order, so a build matching two platforms uses the earlier branch. Each SDK branch registers
	/// one MASTER_PAY menu with pay ID "1000", selects menu 0 and starts an asynchronous product
	/// request whose callback calls OnLoadOK. The final else hands over to OnGetPayChannel for the
	/// web channels.
	/// </summary>
	private void OnLoad(UISystem.LoadOperation op)
	{
		// Shows the cached cash at once, before any product list arrives.
		m_CashNum.text = UserData.Instance.Info.Cash.ToString();
		if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC))
		{
			// Marked as still loading before the product request starts; the request's callback
			// later calls UISystem.Instance.OnLoadOK to end it.
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			// Menu 0 is the only menu this branch creates, so selecting it makes SelectMenu and
			// GetSelectGoods refer to the MASTER_PAY goods.
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			// This branch has no return, so once the request is sent, control falls through to the
			// panel setup after the if chain.
			ShowUCProducts();
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.KY))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			
			// KY returns before the panel setup. PP below also uses ShowKYProducts but has no
			// return, so it reaches the setup.
			ShowKYProducts();
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Xy))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			
			ShowXyProducts();
			return;
		}
		else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.As))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			
			ShowAsProducts();
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.PP))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			
			// Same server product list as KY. There is no return, so the card panel is hidden
			// afterwards.
			ShowKYProducts();
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_91))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			// Requests the list with MonthCard=1 and labels prices with the currency string "91".
			// No return follows this call.
			Show91Products();
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android91))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			// The SDK delivers the products as a JSON array to this callback. OnLoadOK runs first,
			// so the loading state ends even when info is null and no goods are added.
			P91SDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					// Each element must hold Memory, Cash and ProductId, which are read without a
					// check; only ptype is optional.
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						// Memory is copied here as text, unchanged, unlike the branches that
						// divide it by 100.
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "91";
						// The default name is the Award_2 UI string plus " x" and the cash amount;
						// for example, Cash 60 gives the Award_2 text followed by " x60".
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						// When ptype is present, the goods become a month card: isMonthCard takes
						// the parsed ptype and the name is replaced by the yueka UI string.
						// int.Parse throws on a non-numeric ptype.
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					// The current page is shown after all goods are added, so one refresh covers
					// the whole list.
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.XiaoMi))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			XiaoMiSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						// Memory is parsed as an integer and divided by 100 with integer division,
						// so "600" gives "6" and "650" also gives "6". A non-numeric Memory throws
						// FormatException.
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android360))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			P360SDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Oppo))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			OppoSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						// The currency label comes from the kebi UI string instead of a fixed
						// code.
						item.productDefaultCurrency = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("kebi");
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoStore))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			LenovoSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.BaiduDk))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			BaiduDkSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						// Memory is kept as text with no division, as in the DL and Anzhi branches
						// and every branch after Anzhi.
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.WDJ))
		{
			// Logs before the request. Otherwise it matches the XiaoMi branch, including the
			// division of Memory by 100.
			DebugLog.Log("Rechange is getting paymentproducts");
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			WDJSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.DL))
		{
			DebugLog.Log("Rechange is getting paymentproducts");
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			DownjoySDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
		{
			DebugLog.Log("Rechange is getting paymentproducts");
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			TxwySDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				DebugLog.Log(info != null ? info.ToJson() : null);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = Convert.ToString(int.Parse(info[i]["Memory"].ToString()) / 100);
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Anzhi))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			AnzhiSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				// From here on the callbacks skip the debug log of info. The goods mapping is the
				// same as in the BaiduDk branch.
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Meizu))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			MeizuSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Vivo))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			VivoSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Kudong))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			KudongSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Huawei))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			HuaweiSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Baidu))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			BaiduSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.YXGame))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			YXGameSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoNew))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			LenovoNewSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						// waresid is read into productIap without a check, so every element must
						// carry it. The LenovoNew path in OnBuy later sends it as waresid.
						item.productIap = info[i]["waresid"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Youku))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			YoukuSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null )
				{
					for ( int i = 0; i < info.Count; ++i )
					{
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productIap = info[i]["waresid"].ToString();
						item.productDefaultCurrency = "CNY";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}

						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell)) {
			op.bInLoading = true;
			// Rodcell registers three channels, with pay IDs "1000", "1001" and "1002", in this
			// order. OnBuy sends the SelectMenu index as the type field.
			m_dicPayChannel.Add("EN_SMS", 1000);
			m_dicPayChannel.Add("EN_CARDS", 1001);
			m_dicPayChannel.Add("EN_IAB", 1002);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("EN_SMS", "1000");
			m_ExUIMenuGroups.ActivateMenu("EN_CARDS", "1001");
			m_ExUIMenuGroups.ActivateMenu("EN_IAB", "1002");
			// Only the "1000" list is loaded here. The other two channels are fetched by
			// GetPayChannelProduct when OnClickMenu selects them.
			Rodcell.Instance.GetPaymentProducts("1000", new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null ) {
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productIap = info[i]["waresid"].ToString();
						// Prices are labelled THB. GetPayChannelProduct repeats the same mapping
						// for the other Rodcell channels, using their own pay ID.
						item.productDefaultCurrency = "THB";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.JallanorEn))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			JallanorSDK.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null ) {
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productIap = info[i]["waresid"].ToString();
						// Both Jallanor branches label prices USD and also read waresid into
						// productIap.
						item.productDefaultCurrency = "USD";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.iOS_JallanorEn))
		{
			op.bInLoading = true;
			m_dicPayChannel.Add("MASTER_PAY", 1000);
			m_ExUIMenuGroups.SelectMenu = 0;
			m_ExUIMenuGroups.ActivateMenu("MASTER_PAY", "1000");
			iOSJallanor.Instance.GetPaymentProducts(new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null ) {
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = "1000";
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productIap = info[i]["waresid"].ToString();
						item.productDefaultCurrency = "USD";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		else
		{
			// No platform matched, so OnGetPayChannel with code 1 sets up the web channels. It
			// either loads the selected menu's goods or ends the loading state itself.
			DebugLog.Log("PayCenter Android");
			OnGetPayChannel( 1 );
			return;
		}
		// Reached only from the UC, PP and IOS_91 branches, because every other branch returns
		// first.
		m_yiBaoUI.gameObject.SetActive(false);
		// m_Obj is hidden only for the English language; other languages leave its active state
		// unchanged.
		if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "en") {
			m_Obj.SetActive(false);
		}
	}
	
	/// <summary>
	/// Logs the channel field, which still holds its initial "ALIPAY_WEB"; no purchase starts here.
	/// </summary>
	private void OnBuyVip()
	{
		DebugLog.Log(channel);
	}
	
	/// <summary>
	/// Starts a purchase of the selected goods for the current platform, using the same branch
	/// order as OnLoad, so the goods and the pay path come from the same platform. Paths that
	/// request a bill number read GetSelectGoods again inside the callback, so they use whatever is
	/// selected when the answer arrives. With nothing selected, the method only shows the
	/// select_goods message.
	/// </summary>
	private void OnBuy( )
	{
		if (m_ExUIMenuGroups.GetSelectGoods() != null)
		{
			if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC))
			{
				// UC pays in a single call. The price text is parsed as a float, e.g. "6" becomes
				// 6.0, and the token argument is the master login URL plus the DepositUC query.
				float price = float.Parse(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				int serverid = UCConfig.serverid;
				string account = UserData.Instance.Info.UID;
				string roleName = UserData.Instance.Info.NickName;
				string roleLevel = UserData.Instance.Info.Level.ToString();
				string payId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string tocken = GameClient.Instance.m_strMasterLoginURL+"mpassport.php?do=DepositUC&platform=uc";
				UCGameSdk.pay(false,price,serverid,account,roleName,roleLevel, payId, tocken);
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.KY))
			{
				// A loading overlay covers the bill-number request. The callback removes it before
				// checking Success, so a failed request simply ends with no message.
				UISystem.Instance.ShowLoading(this.gameObject);
				HttpClient.Instance.Request("deposit_kuaiyong.php?do=KuaiYongBillno", null, (ret) => {
					UISystem.Instance.OnLoadOK(this.gameObject);
					
					if (!ret.Success)
					{
						return;
					}
					
					UnityEngine.Debug.Log("KuaiYongBillno back:" + ret.ToJson());
					// The server's billno becomes the order number for the KY pay view, passed
					// together with the goods' price text and name.
					string ret_outtxdno = ret.Data["billno"].ToString();
					string ret_price = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					string ret_cpid = "YOUR_KY_CP_ID";
					string ret_extdinfo = string.Empty;
					string ret_subject = m_ExUIMenuGroups.GetSelectGoods().productName;
					string ret_ykey = "YOUR_KY_APP_KEY";
					string ret_gmurl = string.Empty;
					
					KYPlugin.showPayView(
						ret_outtxdno,
						ret_price,
						ret_cpid,
						ret_extdinfo,
						ret_subject,
						ret_ykey,
						ret_gmurl);
				});
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.As))
			{
				UISystem.Instance.ShowLoading(this.gameObject);
				
				// Builds the form for the shared CommPlatBillno request: platform and user from
				// UserPassportData, the price as amount, the cash points as cash and the game host
				// as server. Xy and the Android branches from Anzhi onward build the same form.
				WWWForm www = new WWWForm();
				www.AddField("plat",UserPassportData.Plat);
				www.AddField("uin",UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server",GameClient.Instance.m_strHost);
				
				// The bill request goes to the master login URL rather than the game host.
				// OnLoadOK runs before the Success check, so a failure closes the overlay and ends
				// silently.
				HttpClient.Instance.RequestUrl( GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					UISystem.Instance.OnLoadOK(this.gameObject);
					
					if (!ret.Success)
					{
						return;
					}
					
					UnityEngine.Debug.Log("asBillno back:" + ret.ToJson());
					string ret_outtxdno = ret.Data["billno"].ToString();
					// AsSdk takes the price as an integer, so productDefaultPrice must be
					// whole-number text such as "6"; "6.5" would make int.Parse throw.
					int ret_price = int.Parse(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
					string ret_subject = m_ExUIMenuGroups.GetSelectGoods().productName;
					string ret_uid = UserPassportData.Uin;

					AsSdk.exchangeGoods( ret_price, ret_outtxdno, ret_subject, ret_uid, 1 );
				});
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Xy))
			{
				UISystem.Instance.ShowLoading(this.gameObject);
				
				WWWForm www = new WWWForm();
				www.AddField("plat",UserPassportData.Plat);
				www.AddField("uin",UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server",GameClient.Instance.m_strHost);
				
				HttpClient.Instance.RequestUrl( GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					UISystem.Instance.OnLoadOK(this.gameObject);
					
					if (!ret.Success)
					{
						return;
					}
					UnityEngine.Debug.Log("xy Billno back:" + ret.ToJson());
					string ret_outtxdno = ret.Data["billno"].ToString();
					string ret_price = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					// Xy receives only the price text and the bill number.
					XySdk.exchangeGoods( ret_price, ret_outtxdno);
				});
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.PP))
			{
				UISystem.Instance.ShowLoading(this.gameObject);
				// PP takes its bill number from the deposit_ppApple endpoint through
				// HttpClient.Request rather than from the master login URL.
				HttpClient.Instance.Request("deposit_ppApple.php?do=PPBillno", null, (ret) => {
					UISystem.Instance.OnLoadOK(this.gameObject);
					
					if (!ret.Success)
					{
						return;
					}
					string billno = ret.Data["billno"].ToString() ;
					int ret_price = int.Parse(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
					string ret_subject = m_ExUIMenuGroups.GetSelectGoods().productName;
					DebugLog.Log("billno:" + billno);
					
					// The last argument is GameServerID parsed as an integer, so a non-numeric ID
					// throws before the SDK is reached.
					PpPluginSdk.exchangeGoods( ret_price, billno, ret_subject, UserData.Instance.Info.UID,
						int.Parse(UserPassportData.GameServerID));
				});
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_91))
			{
				string jiaGe = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				DebugLog.Log("jiaGe::"+jiaGe);
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				DebugLog.Log("productName::"+productName);
				// No server request is made here: a new GUID serves as the order ID, and the price
				// is parsed as a float and passed with the product ID and name.
				Guid cpOrderID	 = Guid.NewGuid();
				SdkConector_91ios.NdUniPayAsyn(cpOrderID.ToString(), m_ExUIMenuGroups.GetSelectGoods().productId
					, m_ExUIMenuGroups.GetSelectGoods().productName, float.Parse(jiaGe), 1, UserPassportData.GameServerID );
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android91))
			{
				string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				string serverName = UserPassportData.ServerName;
				// Android91 sends a single JSON string. The SDK's integer result 0 shows
				// pay_success and any other value shows pay_failed; user info is not refreshed.
				JsonData param = new JsonData();
				param["productId"] = productId;
				param["productName"] = productName;
				param["productPrice"] = productPrice;
				param["serverName"] = serverName;
				
				string jsonStr = param.ToJson();
				P91SDK.Instance.Pay(jsonStr, new CallbackInt( (int ret) => {
					if ( ret == 0 )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_success", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
					else
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
				})
				);
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.XiaoMi))
			{
				string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				string serverName = UserPassportData.ServerName;
				string userBalance = UserData.Instance.Info.Cash.ToString();
				string gameVip = "0";
				string level = UserData.Instance.Info.Level.ToString();
				string partyName = UserData.Instance.Info.LeaderShip.ToString();
				string roleName = UserData.Instance.Info.NickName;
				string roleId = UserData.Instance.Info.UID;
				// XiaoMi's JSON carries role data as well as the goods: the balance from current
				// cash, the level, LeaderShip as party_name, the nickname and the UID, with
				// game_vip fixed at "0".
				JsonData param = new JsonData();
				param["amount"] = productPrice;
				param["user_balance"] = userBalance;
				param["game_vip"] = gameVip;
				param["lv"] = level;
				param["party_name"] = partyName;
				param["role_name"] = roleName;
				param["roleid"] = roleId;
				param["server_name"] = serverName;
				param["productId"] = productId;
				string jsonStr = param.ToJson();
				
				XiaoMiSDK.Instance.Pay(jsonStr, new CallbackInt( (int ret) => {
					if ( ret == 0 )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_success", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
					else
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
				})
				);
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android360))
			{

				string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				string serverName = UserPassportData.ServerName;
				// The notify URI is the game host plus deposit_qh_hy.php; the rate is sent as "10"
				// unchanged.
				string notifyUri = GameClient.Instance.m_strHost + "deposit_qh_hy.php";
				string appName = "TTHY";
				string appUserName = UserData.Instance.Info.NickName;
				string appUserId = UserData.Instance.Info.UID;
				string appExt1 = string.Empty;
				string appExt2 = string.Empty;
				string rate = "10";

				
				string userId = UserPassportData.Uin;
				string accessToken = UserPassportData.AccessToken;
				JsonData param = new JsonData();
				param["access_token"] = accessToken;
				param["qihoo_user_id"] = userId;
				// The price is scaled by 100 before sending, so "6" becomes "600". int.Parse
				// requires whole-number text here.
				param["amount"] = Convert.ToString(int.Parse(productPrice) * 100);
				param["rate"] = rate;
				param["product_name"] = productName;
				param["product_id"] = productId;
				param["roleid"] = appUserId;
				param["notify_uri"] = notifyUri;
				param["app_name"] = appName;
				param["app_user_name"] = appUserName;
				param["app_user_id"] = appUserId;
				param["app_ext_1"] = appExt1;
				param["app_ext_2"] = appExt2;
				
				string jsonStr = param.ToJson();
				P360SDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
					if ( ret2 == 0 )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_success", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
					else
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
				})
				);
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Oppo))
			{
				// Oppo first asks its SDK for an order ID. A null answer shows pay_failed and
				// stops; otherwise billno is read from the answer and the pay JSON is built inside
				// this callback.
				OppoSDK.Instance.GetPaymentOrderId(new CallbackJsonData((JsonData ret) => {
					if ( ret == null )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						return;
					}
					string orderId = ret["billno"].ToString();
					string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
					string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
					string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					string desc = m_ExUIMenuGroups.GetSelectGoods().productName;
					string serverName = UserPassportData.ServerName;
					// The callback URL is the game host followed by /deposit_oppo.php, and
					// goodsCount is the constant "1".
					string callbackUrl = GameClient.Instance.m_strHost + "/deposit_oppo.php";
					
					JsonData param = new JsonData();
					param["orderid"] = orderId;
					// Scaled by 100 in the same way as the Android360 amount, e.g. "6" becomes
					// "600".
					param["amount"] = Convert.ToString(int.Parse(productPrice) * 100);
					param["desc"] = desc;
					param["productId"] = productId;
					param["productName"] = productName;
					param["callbackUrl"] = callbackUrl;
					param["goodsCount"] = "1";
					
					string jsonStr = param.ToJson();
					OppoSDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
						if ( ret2 == 0 )
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					})
					);
				}));
			}
			else if(GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoStore))
			{
				// Lenovo follows the same order-then-pay pattern as Oppo but sends the price
				// unscaled. It sends the product ID as waresid, the name as cpPrivateInfo, and the
				// host plus /deposit_lenovo.php as notifyUrl.
				LenovoSDK.Instance.GetPaymentOrderId(new CallbackJsonData((JsonData ret) => {
					if ( ret == null )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						return;
					}
					string orderId = ret["billno"].ToString();
					string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
					string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
					string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					string desc = m_ExUIMenuGroups.GetSelectGoods().productName;
					string serverName = UserPassportData.ServerName;
					string notifyUrl = GameClient.Instance.m_strHost + "/deposit_lenovo.php";
					
					JsonData param = new JsonData();
					param["notifyUrl"] = notifyUrl;
					param["waresid"] = productId;
					param["price"] = productPrice;
					param["cpPrivateInfo"] = productName;
					param["exorderno"] = orderId;
					
					string jsonStr = param.ToJson();
					LenovoSDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
						if ( ret2 == 0 )
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					})
					);
				}));
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.BaiduDk))
			{
				// orderId is declared outside the callback and assigned inside it. The order
				// answer must have status "1" and carry data.billno; otherwise pay_failed is
				// shown.
				string orderId = string.Empty;
				BaiduDkSDK.Instance.GetPatmentOrderId(new CallbackJsonData((JsonData ret) => {
					if ( ret == null )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						return;
					}
					DebugLog.Log("GetPatmentOrderId -->" + ret.ToString ());
					// status is compared as text, so a JSON number 1 also matches "1" once
					// ToString is applied.
					if (ret["status"].ToString() == "1") {
						orderId = ret["data"]["billno"].ToString ();
						DebugLog.Log("orderId--->" + orderId);
						string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
						string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
						string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
						string serverName = UserPassportData.ServerName;
						
						JsonData param = new JsonData();
						param["orderId"] = orderId;
						param["productId"] = productId;
						param["productName"] = productName;
						param["productPrice"] = productPrice;
						param["serverName"] = serverName;
						
						string jsonStr = param.ToJson();
						DebugLog.Log("Will do Pay");
						
						// The pay result code is ignored: user info is refreshed after every
						// BaiduDk pay callback, whether it succeeded or not.
						BaiduDkSDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
							GameClient.Instance.payBackRefreshUserInfo();
						}));
					} else {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
					}
				}));
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.WDJ))
			{
				 // WDJ repeats the BaiduDk order check. Its pay callback shows pay_success and
				 // refreshes user info on 0, and shows pay_failed otherwise.
				 WDJSDK.Instance.GetPatmentOrderId(new CallbackJsonData((JsonData ret) => {
						if ( ret == null )
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							return;
						}
						DebugLog.Log("GetPatmentOrderId -->" + ret.ToString ());
						if (ret["status"].ToString() == "1") {
							string orderId = ret["data"]["billno"].ToString ();
							DebugLog.Log("orderId--->" + orderId);
							string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
							string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
							string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
							string serverName = UserPassportData.ServerName;
							
							DebugLog.Log("productId--->" + productId);
							DebugLog.Log("productName--->" +productName);
							DebugLog.Log("productPrice--->" + productPrice);
							DebugLog.Log("serverName--->" + serverName);
							
							JsonData param = new JsonData();
							param["orderId"] = orderId;
							param["productId"] = productId;
							param["productName"] = productName;
							param["productPrice"] = productPrice;
							param["serverName"] = serverName;
							
							string jsonStr = param.ToJson();
							DebugLog.Log("Will do Pay");
							
							WDJSDK.Instance.Pay(jsonStr, new CallbackInt((int retInfo) => {
								if ( retInfo == 0 )
								{
									UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
										Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
										msgBox.Init("pay_success", "dialog_sclose");
										msgBox.SetCallback(null);
									});
									GameClient.Instance.payBackRefreshUserInfo();
								}
								else
								{
									UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
										Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
										msgBox.Init("pay_failed", "dialog_sclose");
										msgBox.SetCallback(null);
									});
								}
							})
							);
						} else {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					}));
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.DL))
			{
				// DL pays without an order request. On result 0 it shows pay_success and refreshes
				// user info; other results show nothing.
				string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				JsonData param = new JsonData();
				param["productId"] = productId;
				param["productName"] = productName;
				param["productPrice"] = productPrice;
				
				string jsonStr = param.ToJson();
				
				DownjoySDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
					if ( ret2 == 0 )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_success", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						GameClient.Instance.payBackRefreshUserInfo();
					}
				})
				);
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
			{
				// TXWY sends product ID, name, price and level without a bill number. Result 0
				// shows pay_success and refreshes user info; other results show nothing.
				string productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
				string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				string productCash = m_ExUIMenuGroups.GetSelectGoods().productPoint;
				string level = UserData.Instance.Info.Level.ToString();
				string currencyType = m_ExUIMenuGroups.GetSelectGoods().productDefaultCurrency;
				string tokenID = m_ExUIMenuGroups.GetSelectGoods().productPoint;
				JsonData param = new JsonData();
				param["productId"] = productId;
				param["productName"] = productName;
				param["productPrice"] = productPrice;
				param["productNum"] = productPrice;
				param["level"] = level;
				
				string jsonStr = param.ToJson();
				
				TxwySDK.Instance.Pay(jsonStr, new CallbackInt((int ret2) => {
					if ( ret2 == 0 )
					{
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_success", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						GameClient.Instance.payBackRefreshUserInfo();
					}
				})
				);
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Anzhi))
			{
				// Anzhi gets a bill number from CommPlatBillno, then calls the SDK pay with order,
				// product ID, name, price and points. The result code picks pay_success or
				// pay_failed.
				WWWForm www = new WWWForm();
				www.AddField("plat",UserPassportData.Plat);
				www.AddField("uin",UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server",GameClient.Instance.m_strHost);
				
				// Unlike As and Xy, this request shows no loading overlay, and a failed request
				// ends silently.
				HttpClient.Instance.RequestUrl( GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					DebugLog.Log(ret.Data.ToJson ());
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productId"] = m_ExUIMenuGroups.GetSelectGoods().productId;
					param["productName"] = m_ExUIMenuGroups.GetSelectGoods().productName;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					param["productPoint"] = m_ExUIMenuGroups.GetSelectGoods().productPoint;
					string jsonStr = param.ToJson();
					AnzhiSDK.Instance.Pay(jsonStr, new CallbackInt((int retInfo) => {
						if ( retInfo == 0 )
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
						}
					})
					);
				});
				// Runs right after the bill request is sent, before its callback, so user info is
				// refreshed once while the purchase is still pending. The Meizu through Rodcell
				// branches and JallanorEn do the same.
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Meizu))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					DebugLog.Log(ret.Data.ToJson());
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productName"] = m_ExUIMenuGroups.GetSelectGoods().productName;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					param["serverName"] = UserPassportData.ServerName;
					string jsonStr = param.ToJson();
					MeizuSDK.Instance.Pay(jsonStr, new CallbackInt((int retInfo) => {
						// Meizu shows no message on success: result 0 only refreshes user info,
						// and other results show pay_failed.
						if (retInfo == 0) {
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Vivo))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					DebugLog.Log(ret.Data.ToJson());
					if (!ret.Success) {
						return;
					}
					string cpOrder = ret.Data["billno"].ToString();
					string productName = m_ExUIMenuGroups.GetSelectGoods().productName;
					string productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					// The push time is the local time formatted as 14 digits, from year through
					// second.
					string pushTime = DateTime.Now.ToString("yyyyMMddHHmmss");

					// Vivo needs a second order from its SDK. The server bill number and push time
					// go to GetVivoOrder, whose answer supplies vivoSignature and vivoOrder for
					// the pay JSON; a null answer stops without a message.
					VivoSDK.Instance.GetVivoOrder(cpOrder, pushTime, productPrice, productName, new CallbackJsonData((JsonData info) => {
						if (info == null) {
							return;
						}
						string vivoSignature = info["vivoSignature"].ToString();
						string orderId = info["vivoOrder"].ToString();

						JsonData param = new JsonData();
						param["orderId"] = orderId;
						param["productName"] = productName;
						param["productPrice"] = productPrice;
						param["serverName"] = UserPassportData.ServerName;
						param["vivoSignature"] = vivoSignature;
						param["orderDesc"] = VivoSDK.Instance.orderDesc;

						string jsonStr = param.ToJson();
						VivoSDK.Instance.Pay(jsonStr, new CallbackInt((int retInfo) => {
							if (retInfo == 0) {
								GameClient.Instance.payBackRefreshUserInfo();
							}
							else
							{
								UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
									Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
									msgBox.Init("pay_failed", "dialog_sclose");
									msgBox.SetCallback(null);
								});
							}
						})
						);
					}));
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Kudong))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					DebugLog.Log(ret.Data.ToJson());
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					// Kudong sends the server ID and the passport user name along with order and
					// price, but no product name.
					param["serverId"] = UserPassportData.GameServerID;
					param["nickName"] = UserPassportData.UserName;
					string jsonStr = param.ToJson();
					KudongSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Huawei))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					DebugLog.Log(ret.Data.ToJson());
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productPrice"] = Convert.ToDouble(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice).ToString("0.00");
					param["productName"] = m_ExUIMenuGroups.GetSelectGoods().productName;

					string jsonStr = param.ToJson();
					HuaweiSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_failed", "dialog_sclose");
								msgBox.SetCallback(null);
							});
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Baidu))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;

					string jsonStr = param.ToJson();
					// Baidu and the four branches after it show pay_success and refresh user info
					// on result 0, and do nothing on other results.
					BaiduSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.YXGame))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["orderId"] = orderId;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					// username comes from the static YXGameSDK.loginUserName, and playname comes
					// from the player's nickname.
					param["username"] = YXGameSDK.loginUserName;
					param["playname"] = UserData.Instance.Info.NickName;

					string jsonStr = param.ToJson();
					YXGameSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoNew))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					param["notifyurl"] = string.Empty;
					param["appid"] = LenovoNewSDK.Instance.lenovoAppId;
					// productIap, read from waresid in OnLoad, is sent as waresid; appid comes
					// from the SDK instance.
					param["waresid"] = m_ExUIMenuGroups.GetSelectGoods().productIap;
					param["exorderno"] = orderId;
					param["price"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					param["notifyurl"] = m_ExUIMenuGroups.GetSelectGoods().productName;

					string jsonStr = param.ToJson();
					LenovoNewSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Youku))
			{
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					string serverName = UserPassportData.ServerName;
					DebugLog.Log("serverName:" + serverName);
					DebugLog.Log("serverId:" + UserPassportData.GameServerID);
					param["orderId"] = orderId;
					param["productPrice"] = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
					// Youku sends only order, price and server ID; the server name is logged but
					// not sent.
					param["serverId"] = UserPassportData.GameServerID;

					string jsonStr = param.ToJson();
					YoukuSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							GameClient.Instance.payBackRefreshUserInfo();
						}
						else
						{
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell)) {
				WWWForm www = new WWWForm();
				www.AddField("plat", UserPassportData.Plat);
				www.AddField("uin", UserPassportData.Uin);
				www.AddField("amount", m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice);
				www.AddField("cash", m_ExUIMenuGroups.GetSelectGoods().productPoint);
				www.AddField("server", GameClient.Instance.m_strHost);

				HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=CommPlatBillno", www, (ret) => {
					if (!ret.Success) {
						return;
					}
					string orderId = ret.Data["billno"].ToString();
					JsonData param = new JsonData();
					string serverName = UserPassportData.ServerName;
					DebugLog.Log("serverName:" + serverName);
					DebugLog.Log("serverId:" + UserPassportData.GameServerID);
					param["orderId"] = orderId;
					// product uses productIap, and type is the SelectMenu index, a number rather
					// than a pay ID.
					param["product"] = m_ExUIMenuGroups.GetSelectGoods().productIap;
					param["type"] = m_ExUIMenuGroups.SelectMenu;

					string jsonStr = param.ToJson();
					Rodcell.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
						if (retInfo == 0) {
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
								Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
								msgBox.Init("pay_success", "dialog_sclose");
								msgBox.SetCallback(null);
							});
							GameClient.Instance.payBackRefreshUserInfo();
						} else {
						}
					})
					);
				});
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.JallanorEn)) {
				JsonData param = new JsonData();
				// JallanorEn needs no bill number. The amount is the price with two decimals, so
				// "5" becomes "5.00", and roleId is the passport Uid.
				param["amount"] = Convert.ToDouble(m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice).ToString("0.00");
				param["serverId"] = UserPassportData.GameServerID;
				param["roleId"] = UserPassportData.Uid;
				var jsonStr = param.ToJson();
				JallanorSDK.Instance.Pay(jsonStr, new CallbackInt((retInfo) => {
					if (retInfo == 0) {
						GameClient.Instance.payBackRefreshUserInfo();
					} else {
						UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
							Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
							msgBox.Init("pay_failed", "dialog_sclose");
							msgBox.SetCallback(null);
						});
					}
				}
				));
				GameClient.Instance.payBackRefreshUserInfo();
			}
			else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.iOS_JallanorEn)) {
				var productPrice = m_ExUIMenuGroups.GetSelectGoods().productDefaultPrice;
				var serverId = UserPassportData.GameServerID;
				var productId = m_ExUIMenuGroups.GetSelectGoods().productId;
				var productName = m_ExUIMenuGroups.GetSelectGoods().productPoint;
				// iOS_JallanorEn passes the price text, UID, server ID and product ID straight to
				// exchangeGoods and shows no message itself.
				iOSJallanor.exchangeGoods(productPrice, UserData.Instance.Info.UID, serverId, productId);
			}
			else
			{
				// Path for builds with no matching platform. When isSpp is set, card goods open
				// the card panel and other goods open a web pay page; when it is not set, only the
				// cashpackage check below runs.
				if( GameClient.Instance.isSpp == true ){
					string webURL = GameClient.Instance.m_strHost;
					// Host, user name and server name are percent-escaped with
					// Uri.EscapeDataString so they can sit in the query; the user ID and product
					// ID are inserted as they are.
					webURL = Uri.EscapeDataString( webURL );
					string userID = UserData.Instance.Info.UID;
					string userName = Uri.EscapeDataString(UserData.Instance.Info.UserName);
					string productID = m_ExUIMenuGroups.GetSelectGoods().productId;
					string serverName = Uri.EscapeDataString(UserPassportData.ServerName);
					// Card goods open the card panel instead of a web page. productName holds the
					// channel code, which selects the amount list and also sets the input
					// patterns.
					if (m_ExUIMenuGroups.IsYiBaoPay()) {
						DebugLog.Log("is yibao zhifu");
						m_pobjPopupList.items = GetYiBaoChannelInfo(m_ExUIMenuGroups.GetSelectGoods().productName);
						m_labelTitle.stringID = "yibaoPay_" + m_ExUIMenuGroups.GetSelectGoods().productName;
						m_yiBaoUI.gameObject.SetActive(true);
					} else {
						// Builds the pay page query. extra joins fixed text with the user ID,
						// escaped server name and product ID, e.g. user 123, server S1 and product
						// p6 give "ttrz_droid__123_S1_p6_0".
						string buyURL = GameClient.Instance.m_strAliDoPayUrl + "?custom=" + webURL + "&" +
							"lng=chs" + "&" +
							"n_supports=100" + "&" +
							"product_id=HY-DROID-CHS" + "&" +
							"sdk_version=1" + "&" +
							"user_id=" + userID + "&" +
							"user_name=" + userName + "&" +
							"price_id=" + productID + "&" +
							"extra=" + "ttrz_droid__" + userID + "_" + serverName + "_" + productID + "_0";
				
						DebugLog.Log(buyURL);
						// Opens the URL in a web view attached to this object; the purchase
						// continues outside this class.
						RenbemexSDK.OpenWebView( buyURL, this.gameObject);
					}
					return;
				}
				
				DebugLog.Log("webPay : " + m_ExUIMenuGroups.GetMenuPayID(m_ExUIMenuGroups.SelectMenu) + "   " + m_ExUIMenuGroups.GetSelectGoods());
				
				// A product ID containing cashpackage while CardResidueDay is above 0 shows
				// monthCardDaysFull with the remaining days filled in, e.g. 12, and returns. The
				// method ends here on every other path.
				if( string.IsNullOrEmpty( m_ExUIMenuGroups.GetSelectGoods().productId ) == false )
				{
					if( m_ExUIMenuGroups.GetSelectGoods().productId.IndexOf( "cashpackage" ) != -1 )
					{
						if( UserData.Instance.Info.CardResidueDay > 0 )
						{
							UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
								Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
								box.Init("monthCardDaysFull",string.Empty);
								box.setFormatInfo(new string[] { UserData.Instance.Info.CardResidueDay.ToString() });
							});
							return;
						}
					}
				}
			}
		}
		else
		{
			// No goods are selected, so only the select_goods message is shown.
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init("select_goods",null);
			});
		}
	}
	
	/// <summary>
	/// Requests welfare data first, then UISystem.Backward closes this screen.
	/// </summary>
	private void OnReturn()
	{
		UserData.Instance.RequestWelfare();
		UISystem.Instance.Backward(this.gameObject);
	}
	
	/// <summary>
	/// Makes the same welfare request as OnReturn but does not call Backward.
	/// </summary>
	private void OnBackkeyPress()
	{
		UserData.Instance.RequestWelfare();
	}
	
	/// <summary>
	/// Loads products from deposit.php GetPayInfo without MonthCard and names each one by its
	/// Description field. It reads no ptype, so it sets no month-card data.
	/// </summary>
	private void ShowQQProducts()
	{
		HttpClient.Instance.Request("deposit.php?do=GetPayInfo", null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			// Only the first PayInfos entry is used; its Products array supplies Memory, Cash and
			// ProductId for each goods.
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "CNY";
				item.productName = products[i]["Description"].ToString();
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	/// <summary>
	/// Same request as ShowUCProducts, with MonthCard=1, but prices are labelled with the currency
	/// string "91".
	/// </summary>
	private void Show91Products()
	{
		HttpClient.Instance.Request("deposit.php?do=GetPayInfo&MonthCard=1", null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "91";
				item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + products[i]["Cash"].ToString();
				if (products[i].Contains("ptype")) {
					item.isMonthCard = int.Parse(products[i]["ptype"].ToString());
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
				} else {
					item.isMonthCard = 0;
				}
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	/// <summary>
	/// Path-only HttpClient.Request to deposit.php with MonthCard=1. Goods get pay ID "1000" to
	/// match the MASTER_PAY menu, and OnLoadOK runs before the Success check, so a failed request
	/// still ends the loading state.
	/// </summary>
	private void ShowUCProducts()
	{
		HttpClient.Instance.Request("deposit.php?do=GetPayInfo&MonthCard=1", null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "CNY";
				item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + products[i]["Cash"].ToString();
				if (products[i].Contains("ptype")) {
					item.isMonthCard = int.Parse(products[i]["ptype"].ToString());
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
				} else {
					item.isMonthCard = 0;
				}
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	private void ShowAsProducts()
	{
		// As and Xy call the master login URL with hycltver and Param appended, unlike the
		// path-only Request used for UC, KY, PP and IOS_91.
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "deposit.php?do=GetPayInfo&MonthCard=1" + GameClient.Instance.hycltver + GameClient.Instance.Param, null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			DebugLog.Log(ret.ToJson());
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "CNY";
				item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + products[i]["Cash"].ToString();
				if (products[i].Contains("ptype")) {
					item.isMonthCard = int.Parse(products[i]["ptype"].ToString());
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
				} else {
					item.isMonthCard = 0;
				}
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	/// <summary>
	/// Same request and mapping as ShowAsProducts; this one is used by the Xy branch.
	/// </summary>
	private void ShowXyProducts()
	{
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "deposit.php?do=GetPayInfo&MonthCard=1" + GameClient.Instance.hycltver  + GameClient.Instance.Param, null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			DebugLog.Log(ret.ToJson());
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "CNY";
				item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + products[i]["Cash"].ToString();
				if (products[i].Contains("ptype")) {
					item.isMonthCard = int.Parse(products[i]["ptype"].ToString());
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
				} else {
					item.isMonthCard = 0;
				}
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	/// <summary>
	/// Used by both the KY and PP branches of OnLoad.
	/// </summary>
	private void ShowKYProducts()
	{
		HttpClient.Instance.Request("deposit.php?do=GetPayInfo&MonthCard=1", null, (ret) => {
			UISystem.Instance.OnLoadOK(this.gameObject);
			
			if (!ret.Success)
			{
				return;
			}
			DebugLog.Log(ret.ToJson());
			JsonData products = ret.Body["PayInfos"][0]["Products"];
			for (int i = 0; i < products.Count; ++i)
			{
				GoodsData item = new GoodsData();
				item.payID = "1000";
				item.productDefaultPrice = products[i]["Memory"].ToString();
				item.productPoint = products[i]["Cash"].ToString();
				item.productId = products[i]["ProductId"].ToString();
				item.productDefaultCurrency = "CNY";
				item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + products[i]["Cash"].ToString();
				if (products[i].Contains("ptype")) {
					item.isMonthCard = int.Parse(products[i]["ptype"].ToString());
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
				} else {
					item.isMonthCard = 0;
				}
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
		});
	}
	
	/// <summary>
	/// Sets up the web pay channels when OnLoad finds no platform. Code 1 activates two menus,
	/// ALIPAY_WEB with pay ID "2" and YEEPAY with pay ID "1"; any other code adds none. If a menu
	/// is then selected, GetPayChannelProduct loads its goods and ends the loading state.
	/// </summary>
	private void OnGetPayChannel( int returnCode ) {
		channel_count = 0;
		if( returnCode == 1 )
		{
			m_ExUIMenuGroups.ActivateMenu("ALIPAY_WEB", "2" );
			// Keys here are pay IDs with values 0 and 1, unlike the platform branches, which key
			// by menu name.
			m_dicPayChannel.Add( "2", 0 );

			m_ExUIMenuGroups.ActivateMenu("YEEPAY", "1" );
			m_dicPayChannel.Add( "1", 1 );
		}
		
		
		m_ExUIMenuGroups.Reposition();
		// -1 is treated as no selection: there is nothing to load, so the loading state ends here.
		if( m_ExUIMenuGroups.SelectMenu != -1 )
		{
			string payID = m_ExUIMenuGroups.GetMenuPayID( m_ExUIMenuGroups.SelectMenu ); 
			GetPayChannelProduct( payID );
		}
		else
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
		}
	}
	
	/// <summary>
	/// Changes the selected menu without fetching goods. A repeat click on the current index does
	/// nothing; otherwise the buttons are refreshed and ClearUI is broadcast with the index.
	/// </summary>
	private void OnClickALIMenu(int index)
	{
		if (m_ExUIMenuGroups.SelectMenu == index)
		{
			return;
		}
		
		m_ExUIMenuGroups.SelectMenu = index;
		m_ExUIMenuGroups.RefreshMenuBtns(index);
		// BroadcastMessage reaches this object and its children; DontRequireReceiver keeps Unity
		// from logging an error when no component has ClearUI.
		BroadcastMessage("ClearUI", index, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Fetches one pay channel's goods into m_ExUIMenuGroups. Rodcell uses its SDK list for the
	/// given pay ID. Otherwise pay ID "1" builds goods locally and "2" downloads the web price
	/// list. Other IDs start no request, so nothing here calls OnLoadOK for them.
	/// </summary>
	private void GetPayChannelProduct(string payID)
	{
		DebugLog.Log("payID !!!!!!!!!!!! :  " + payID);
		if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell)) {
			Rodcell.Instance.GetPaymentProducts(payID, new CallbackJsonData((JsonData info) => {
				UISystem.Instance.OnLoadOK(this.gameObject);
				if ( info != null ) {
					for ( int i = 0; i < info.Count; ++i ) {
						GoodsData item = new GoodsData();
						item.payID = payID;
						item.productDefaultPrice = info[i]["Memory"].ToString();
						item.productPoint = info[i]["Cash"].ToString();
						item.productId = info[i]["ProductId"].ToString();
						item.productIap = info[i]["waresid"].ToString();
						item.productDefaultCurrency = "THB";
						item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + info[i]["Cash"].ToString();
						if (info[i].Contains("ptype")) {
							item.isMonthCard = int.Parse(info[i]["ptype"].ToString());
							item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("yueka");
						} else {
							item.isMonthCard = 0;
						}
						m_ExUIMenuGroups.AddGoods(item);
					}
					m_ExUIMenuGroups.ShowNowPageGoods();
				}
			}));
			return;
		}
		// Goods under pay ID "1" carry only a name taken from ExUIMenuGroups.m_yiBaoPayName, with
		// empty price, points, product ID and currency. GetYiBaoChannelInfo later reads that name
		// as the channel code.
		if (payID == "1") {
			for (int i = 0; i < ExUIMenuGroups.m_yiBaoPayName.Length; i++) {
				GoodsData item = new GoodsData();
				item.payID = payID;
				item.productDefaultPrice = string.Empty;
				item.productPoint = string.Empty;
				item.productId = string.Empty;
				item.productDefaultCurrency = string.Empty;
				item.productName = ExUIMenuGroups.m_yiBaoPayName[i];
				item.isMonthCard = 0;
				m_ExUIMenuGroups.AddGoods(item);
			}
			m_ExUIMenuGroups.ShowNowPageGoods();
			// The list is built synchronously, so the loading state ends right after the page is
			// shown.
			UISystem.Instance.OnLoadOK(this.gameObject);
		} else if (payID == "2") {
			// Fetches the list from m_strALIPayListUrl. On a transport error, loading ends with
			// only a log line.
			HttpClient.Instance.RequestUrl(GameClient.Instance.m_strALIPayListUrl,delegate(WWW www) {
				UISystem.Instance.OnLoadOK(this.gameObject);
				
				if(!string.IsNullOrEmpty(www.error))
				{
					DebugLog.Log(www.error);
					return;
				}

				JsonData js = JsonMapper.ToObject(www.text);
				if (js == null) {
					DebugLog.Log("InitWPPayList failed! text:" + www.text);
				}
				if (!js["code"].Equals("0")){
					DebugLog.Log("InitWPPayList failed! code:" + js["code"].ToString() + " msg:" + js["msg"].ToString());
					return;
				}
			
				// obj.plist holds one entry per price, with price, gem, id, unit and an optional
				// monthcard.
				JsonData groups = js["obj"]["plist"];
			
				for ( int j = 0; j < groups.Count; ++j ) {
					// price and gem may be decimal text; the cast truncates, so "6.00" gives 6 and
					// "6.50" also gives 6.
					int price = (int)(float.Parse(groups[j]["price"].ToString()));
					int cash = (int)(float.Parse(groups[j]["gem"].ToString()));
				
					GoodsData item = new GoodsData();
					item.payID = payID;
					item.productDefaultPrice = price.ToString();
					item.productPoint = cash.ToString();
					item.productId = groups[j]["id"].ToString();
					item.productDefaultCurrency = groups[j]["unit"].ToString();
					item.productName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_2") + " x" + cash.ToString();
					
					// monthcard is optional; when present and not null it must parse as an
					// integer, otherwise isMonthCard is 0. Unlike the SDK lists, the name is not
					// replaced for month cards.
					if (groups[j].Contains("monthcard") && groups[j]["monthcard"] != null)
					{
						item.isMonthCard = int.Parse(groups[j]["monthcard"].ToString());
					}
					else
					{
						item.isMonthCard = 0;
					}
					m_ExUIMenuGroups.AddGoods(item);
				}
				
				m_ExUIMenuGroups.ShowNowPageGoods();
			});
		}
	}
	
	/// <summary>
	/// Switches to another pay channel and reloads its goods. A click on the current menu, or on a
	/// menu with no pay ID, does nothing. For pay ID "1" with OnlineConfig.ShowMSWarning set, the
	/// switch waits until the MSStatement window calls back.
	/// </summary>
	private void OnClickMenu( int index )
	{
		if (m_ExUIMenuGroups.SelectMenu == index)
		{
			return;
		}
		string payID = m_ExUIMenuGroups.GetMenuPayID( index );
		if( Singleton<OnlineConfig>.Instance.ShowMSWarning && (payID == "1"))
		{
			// The statement prefab loads asynchronously and is parented to this screen at unit
			// scale, at local z -40.
			ResourceSystem.Load( "GUI/Store/MSStatement", (prefab) => {
				GameObject instance = Instantiate( prefab ) as GameObject;
				instance.transform.parent = this.transform;
				instance.transform.localScale = Vector3.one;
				instance.transform.localPosition = new Vector3(0, 0, -40);
			
				MSStatement statement = instance.GetComponent<MSStatement>();
				// Runs the same switch as the direct path below, but only after the statement's
				// callback fires.
				statement.setCallback(() => {
					if( !string.IsNullOrEmpty( payID ) )
					{
						m_ExUIMenuGroups.SelectMenu = index;
						UISystem.Instance.ShowLoading(this.gameObject);
						// SelectMenu is set and the overlay shown before ClearMenu and the
						// request, so the OnLoadOK in GetPayChannelProduct closes this overlay.
						m_ExUIMenuGroups.ClearMenu(payID);
						GetPayChannelProduct(payID);
					}
				});
			});
		} else
		{
			if( !string.IsNullOrEmpty( payID ) )
			{
				m_ExUIMenuGroups.SelectMenu = index;
				UISystem.Instance.ShowLoading(this.gameObject);
				m_ExUIMenuGroups.ClearMenu(payID);
				GetPayChannelProduct(payID);
			}
		}
	}
	
	/// <summary>
	/// Refreshes the cash label from UserData; the Response argument is not read.
	/// </summary>
	private void OnGetUserInfo(Response ret)
	{
		m_CashNum.text = UserData.Instance.Info.Cash.ToString();
	}
	
	/// <summary>
	/// Sends the card entered in the panel. Serial and password must each fully match their channel
	/// pattern, or yibao_7 is shown and nothing is sent. The URL carries language, user, channel
	/// code as frp_id, server IP and amount. The inputs are cleared and the panel hidden as soon as
	/// the request is sent, while the loading overlay stays until polling ends.
	/// </summary>
	private void OnYiBaoPayOk()
	{
		string accountNumber = m_InputAcc.text;
		string passwordNumber = m_InputPwd.text;
		if (!checkRechargeInfo(accountNumber, m_strAccRegex) || !checkRechargeInfo(passwordNumber, m_strPwdRegex)) {
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("yibao_7", "dialog_sclose");
			});
			return;
		}
		
		GoodsData item = m_ExUIMenuGroups.GetSelectGoods();
		UISystem.Instance.ShowLoading(this.gameObject);
		string translion_id = string.Empty;
		translion_id = "HY-DROID-CHS";
		// The amount comes from m_strYiBaoPrice with two decimals, e.g. "30" gives "30.00"; of the
		// query values, only user_name is escaped.
		string post_url = GameClient.Instance.m_strYeePayUrl + "pay_request.php" + 
			"?lng=" + Singleton<LanguageSystem>.Instance.CurrentLanguage + 
			"&product_id=" + translion_id +
			"&user_id=" + UserData.Instance.Info.UID + 
			"&user_name=" + Uri.EscapeDataString(UserData.Instance.Info.UserName) + 
			"&frp_id=" + item.productName +
			"&custom=" + UserPassportData.GameServerIP + 
			"&cardAmt=" + Convert.ToDouble(m_strYiBaoPrice).ToString("0.00");
		// Serial and password travel in the form body rather than in the URL.
		WWWForm card = new WWWForm();
		card.AddField("serial", accountNumber);
		card.AddField("password", passwordNumber);
		HttpClient.Instance.RequestUrl(post_url, card, new HttpClient.OnGet(OnGetYEEPAYStatus));
		
		m_InputAcc.text = string.Empty;
		m_InputPwd.text = string.Empty;
		m_yiBaoUI.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Asks pay_result.php for the current card result; OnCheckYEEPAYStatus handles the answer.
	/// </summary>
	private void CheckYEEPAYStatus()
	{
		string get_url = GameClient.Instance.m_strYeePayUrl + "pay_result.php" + "?t=code";
		HttpClient.Instance.RequestUrl(get_url, new HttpClient.OnGet(OnCheckYEEPAYStatus));
	}
	
	/// <summary>
	/// Handles the reply to the card post. A transport failure ends loading with pay_failed. A
	/// reply with msg "success" and t other than "0" starts polling; any other reply shows
	/// pay_failed. For example, msg success with t 1 polls, while t 0 fails.
	/// </summary>
	private void OnGetYEEPAYStatus(WWW www)
	{
		// The request counts as failed when it has error text, is not done, or has progress below
		// 1.
		if (!string.IsNullOrEmpty(www.error) || !www.isDone || www.progress < 1.0f)
		{
			DebugLog.Log(www.error);
			UISystem.Instance.OnLoadOK(this.gameObject);
			RenbemexSDK.ShowAlphaMsgBox("pay_failed");
			return;
		}
		
		// HttpClient.Process parses the body; msg and t are read without a presence check.
		JsonData js = HttpClient.Instance.Process(www);
		if (js["msg"].ToString() == "success" && js["t"].ToString() != "0") {
			// The first poll is deferred through NextTick with 3 as its second argument rather
			// than sent at once; the overlay shown by OnYiBaoPayOk stays open.
			GameClient.Instance.NextTick(() => {
				CheckYEEPAYStatus();
			},3);
		} else {		
			UISystem.Instance.OnLoadOK(this.gameObject);
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("pay_failed", "dialog_sclose");
			});
			return;
		}
	}
	
	/// <summary>
	/// Handles one poll answer by status: "1" is success, "2", "0" and "10" are failure, and
	/// anything else is still pending. Each pending answer raises checkCount; the first four take
	/// it from 0 to 4, and a fifth shows yibaoRechargeFailed, so at most five status requests run
	/// per card.
	/// </summary>
	private void OnCheckYEEPAYStatus(WWW www)
	{
		if (!string.IsNullOrEmpty(www.error) || !www.isDone || www.progress < 1.0f)
		{
			DebugLog.Log(www.error);
			UISystem.Instance.OnLoadOK(this.gameObject);
			// Every final branch, including this transport failure, ends the loading overlay and
			// resets checkCount.
			checkCount = 0;
			RenbemexSDK.ShowAlphaMsgBox("yibaoRechargeFailed");
			return;
		}
		JsonData js = HttpClient.Instance.Process(www);
		string status = js["status"].ToString();
		if (status.Equals("1"))
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			checkCount = 0;
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("pay_success", "dialog_sclose");
			});
		}
		else if(status.Equals("2") || status.Equals("0") || status.Equals("10"))
		{
			UISystem.Instance.OnLoadOK(this.gameObject);
			checkCount = 0;
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("pay_failed", "dialog_sclose");
			});
		}
		else
		{
			DebugLog.Log("reset check");
			if (checkCount == 4) {
				UISystem.Instance.OnLoadOK(this.gameObject);
				checkCount = 0;
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) => {
					Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
					msgBox.Init("yibaoRechargeFailed", "dialog_sclose");
				});
			} else {
				// Counts this pending answer and schedules the next poll with the same NextTick
				// call as the first.
				checkCount++;
				GameClient.Instance.NextTick(() => {
						CheckYEEPAYStatus();
					},3);
			}
		}
	}
	
	/// <summary>
	/// Closes the card panel without sending and clears both inputs.
	/// </summary>
	private void OnYiBaoPayCancel()
	{
		m_InputAcc.text = string.Empty;
		m_InputPwd.text = string.Empty;
		m_yiBaoUI.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Copies the popup's current selection as the card amount; until this runs, m_strYiBaoPrice
	/// stays null.
	/// </summary>
	private void GetYiBaoPrice()
	{
		m_strYiBaoPrice = m_pobjPopupList.selection;
	}
	
	/// <summary>
	/// Returns true only when the whole string fits, because every pattern is anchored with ^ and
	/// $. For example, with ^[0-9]{8}$, "12345678" passes and "1234567" fails.
	/// </summary>
	private bool checkRechargeInfo(string str, string regex)
	{
		return Regex.IsMatch(str, regex);
	}
	
	/// <summary>
	/// Returns the card amounts offered for a channel code and, as a side effect, stores the serial
	/// and password patterns that OnYiBaoPayOk checks. The channel parameter shadows the field of
	/// the same name.
	/// </summary>
	public List<string> GetYiBaoChannelInfo(string channel) {
		List<string> money = new List<string>();
		
		switch (channel) {
		case "SZX":
			money.Add("10");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("300");
			money.Add("500");
			// The serial must be exactly 17 digits and the password exactly 18.
			m_strAccRegex = "^[0-9]{17}$";
			m_strPwdRegex = "^[0-9]{18}$";
			break;
		case "SNDACARD":
			money.Add("5");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("350");
			money.Add("500");
			// The serial takes 15 or 16 letters or digits; the password takes 8 or 9 digits.
			m_strAccRegex = "^[A-Za-z0-9]{15,16}$";
			m_strPwdRegex = "^[0-9]{8,9}$";
			break;
		case "JUNNET":
			money.Add("5");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("300");
			money.Add("500");
			m_strAccRegex = "^[0-9]{16}$";
			m_strPwdRegex = "^[0-9]{16}$";
			break;
		case "ZHENGTU":
			money.Add("5");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("300");
			money.Add("500");
			m_strAccRegex = "^[0-9]{16}$";
			m_strPwdRegex = "^[0-9]{8}$";
			break;
		case "UNICOM":
			money.Add("20");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("300");
			money.Add("500");
			m_strAccRegex = "^[0-9]{15}$";
			m_strPwdRegex = "^[0-9]{19}$";
			break;
		case "QQCARD":
			money.Add("5");
			money.Add("10");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			money.Add("200");
			m_strAccRegex = "^[0-9]{9}$";
			m_strPwdRegex = "^[0-9]{12}$";
			break;
		case "JIUYOU":
			money.Add("5");
			money.Add("10");
			money.Add("30");
			money.Add("50");
			m_strAccRegex = "^[0-9]{13}$";
			m_strPwdRegex = "^[0-9]{10}$";
			break;
		case "NETEASE":
			money.Add("10");
			money.Add("15");
			money.Add("20");
			money.Add("30");
			money.Add("50");
			m_strAccRegex = "^[0-9]{13}$";
			m_strPwdRegex = "^[0-9]{9}$";
			break;
		case "WANMEI":
			money.Add("10");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			m_strAccRegex = "^[0-9]{10}$";
			m_strPwdRegex = "^[0-9]{15}$";
			break;
		case "SOHU":
			money.Add("5");
			money.Add("10");
			money.Add("15");
			money.Add("30");
			money.Add("40");
			money.Add("100");
			m_strAccRegex = "^[0-9]{20}$";
			m_strPwdRegex = "^[0-9]{12}$";
			break;
		case "TELECOM":
			money.Add("50");
			money.Add("100");
			m_strAccRegex = "^[0-9]{19}$";
			m_strPwdRegex = "^[0-9]{18}$";
			break;
		case "TIANXIA":
			money.Add("5");
			money.Add("10");
			money.Add("15");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			m_strAccRegex = "^[0-9]{15}$";
			m_strPwdRegex = "^[0-9]{8}$";
			break;
		case "ZONGYOU":
			money.Add("5");
			money.Add("10");
			money.Add("15");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			m_strAccRegex = "^[0-9]{15}$";
			m_strPwdRegex = "^[0-9]{15}$";
			break;
		case "TIANHONG":
			money.Add("5");
			money.Add("10");
			money.Add("15");
			money.Add("30");
			money.Add("50");
			money.Add("100");
			// Ranges here: the serial takes 10 to 12 letters or digits, and the password 8 to 10
			// digits.
			m_strAccRegex = "^[A-Za-z0-9]{10,12}$";
			m_strPwdRegex = "^[0-9]{8,10}$";
			break;
		}
		
		// An unknown code matches no case: the list is empty, and both patterns keep their values
		// from the previous call, or stay null if there was none.
		return money;
	}
}
