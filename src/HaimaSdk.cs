/*
 * Scene-persistent component for a mobile platform SDK whose login and SDK calls do no work here.
 * It also re-enables the recharge screen's buy button after a payment reply. On the WP8 player,
 * Init feeds a fixed success reply into OnInitCallback.
 */
using UnityEngine;
using LitJson;

public class HaimaSdk : MonoBehaviour {


	private CallbackInt m_pfunCallback;

	private static HaimaSdk _instance = null;
	public static HaimaSdk Instance{
		get{
			DebugLog.Log ("HaimaSdk  Instance");
			if(_instance == null){
				_instance=FindObjectOfType(typeof(HaimaSdk))as HaimaSdk;
				if(_instance == null)
				{
					GameObject go=new GameObject();
					_instance=go.AddComponent<HaimaSdk>();
					_instance.gameObject.name="HaimaSdk";
					_instance.Init();
				}
				_instance.gameObject.name="HaimaSdk";
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private static Recharge _instanceRecharge = null;

	public static string loginToken = null;

	/// <summary>
	/// On every other platform Init returns without doing anything.
	/// </summary>
	public void Init() {
		if ( Application.platform == RuntimePlatform.WP8Player ) {
			OnInitCallback("{\"status\":0}");
			return;
		}
	}

	void PayCallback(){

		DebugLog.Log ("PayCallback");
		
		// Looks up the Recharge component in the scene on every call, then, while the recharge screen
		// is open, turns the buy button's parent collider back on so the button can be tapped again.
		_instanceRecharge = FindObjectOfType(typeof(Recharge))as Recharge;
		
		if (_instanceRecharge != null)
			_instanceRecharge.m_objBuyBtn.gameObject.transform.parent.GetComponent<BoxCollider> ().enabled = true;

	}


	void OnInitCallback(string json) {

		DebugLog.Log("onInitCallback: "+json);
		JsonData data = JsonMapper.ToObject(json);
		// Status "0" needs no action. Any other status logs the reply's errorMsg.
		if ( data["status"].ToString().Equals("0") ) {
		}
		else {
			DebugLog.Log(data["errorMsg"]);
		}

	}
		
	public void Login(){

		if ( Application.platform == RuntimePlatform.WP8Player ) {
			return;
		}

	}

	public static void initSDK() {
	}
	
	public static void showLogin() {
	}
	
	public static void showCenter() {
	}
	
	public static void loginQuickly() {
	}
	
	public void exchangeGoods(string paramPrice, int waresid, string paramBillNo) {
	}

	private static void HaimaSetUnityReceiver(string gbName) {
	}
}
