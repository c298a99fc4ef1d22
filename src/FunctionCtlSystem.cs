/*
 * Init creates the lazily built singleton and calls LoadInfo, which asks ResourceSystem for the
 * language-specific asset and fills the static table inside the load callback.
 */
using System;
using LitJson;
using UnityEngine;

public class FunctionCtlSystem
{
	public static LitJson.JsonData m_objLanguageTable = null;

	private static FunctionCtlSystem _instance = null;

	public static FunctionCtlSystem Instance {
		get {
			if (_instance == null)
				_instance = new FunctionCtlSystem ();
			return _instance;
		}
	}

	public static void Init()
	{
		Instance.LoadInfo ();
	}

	void LoadInfo()
	{
		string path = "functionctl_" + Singleton<LanguageSystem>.Instance.CurrentLanguage;
					ResourceSystem.Load ("Language/" + path, delegate(UnityEngine.Object asset) {
					TextAsset ta = asset as TextAsset;
					// A missing or non-text asset leaves the table as it was, so it stays null
					// unless an earlier load succeeded.
					if (ta == null)
						return;

					FunctionCtlSystem.m_objLanguageTable = LitJson.JsonMapper.ToObject (ta.text);
					Resources.UnloadAsset (ta);
				});
	}
}
