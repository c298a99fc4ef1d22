using UnityEngine;
using LitJson;

/// <summary>
/// UC SDK回调: the object the UC SDK answers UCGameSdk.initSDK to; LoginRegisterUI logs in once it is
/// inited and shows game_under_init while the init it asked (Uninited) is unanswered. A failed answer
/// lets the next tap init again.
/// </summary>
public class UCSDK : MonoBehaviour
{
	static UCSDK _instance;

	public bool Inited = false;
	public bool Uninited = false;

	public static UCSDK Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(UCSDK)) as UCSDK;
				if (_instance == null) {
					_instance = new GameObject().AddComponent<UCSDK>();
				}
				_instance.gameObject.name = "UCSDK";
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void OnInitCallback(string json) {
		DebugLog.Log("UC OnInitCallback" + json);
		JsonData data = JsonMapper.ToObject(json);
		Inited = data.Contains("status") && data["status"].ToString().Equals("0");
		Uninited = false;
	}
}
