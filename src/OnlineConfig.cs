/*
 * Loads a remote JSON configuration and turns it into switches for payments, chat, gift codes, the
 * guide battle, activities, avatar count and HTTP timeouts. Refresh fetches online_config.txt from
 * the master login URL, retries on failure and finally falls back to a bundled resource. Either
 * way, the same setters run in the same order over m_pobjData. Until that data arrives, the
 * properties return the field initialisers.
 */
using System;
using LitJson;

internal class OnlineConfig : Singleton<OnlineConfig>
{
	/// <summary>
	/// Settings object read by every setter; each setter returns early while it is null.
	/// </summary>
	private JsonData m_pobjData;

	/// <summary>
	/// Count of failed requests; it is reset to 0 only when the local fallback is used.
	/// </summary>
	private int m_iRequestTime;

	private bool m_bOpenAliPay = true;

	private bool m_bOpenMSPay = true;

	private bool m_bShowMSWarning;

	private bool m_bLimitLv6Chat = true;

	private bool m_bLimitGiftCode = true;

	private int m_iGuideBattle = 1;

	private bool m_isActivities = true;

	private int m_iAvaterNum;

	public JsonData Data
	{
		get
		{
			return this.m_pobjData;
		}
	}

	public bool OpenAliPay
	{
		get
		{
			return this.m_bOpenAliPay;
		}
	}

	public bool OpenMSPay
	{
		get
		{
			return this.m_bOpenMSPay;
		}
	}

	public bool ShowMSWarning
	{
		get
		{
			return this.m_bShowMSWarning;
		}
	}

	public bool LimitLv6Chat
	{
		get
		{
			return this.m_bLimitLv6Chat;
		}
	}

	public bool LimitGiftCode
	{
		get
		{
			return this.m_bLimitGiftCode;
		}
	}

	public bool LimitActivities
	{
		get
		{
			return this.m_isActivities;
		}
	}

	public int GuideBattle
	{
		get
		{
			return this.m_iGuideBattle;
		}
	}

	public int AvaterNum
	{
		get
		{
			return this.m_iAvaterNum;
		}
	}

	public OnlineConfig()
	{
	}

	public void Refresh()
	{
		// The request is sent with a null form. Failures retry while the count is below 3, so the
		// count goes 0, 1, 2, 3 and the fourth consecutive failure loads the local file.
		HttpClient.Instance.RequestUrl(GameClient.Instance.m_strMasterLoginURL + "online_config.txt", null, delegate(Response ret)
		{
			if (ret.Success)
			{
				this.m_pobjData = ret.Data;
				DebugLog.Log("OnlineConfig request success");
				DebugLog.Log(this.m_pobjData.ToJson());
				this.SetUpdateApp();
				this.SetPaySwitch();
				this.SetHttpTimeout();
				this.SetLimitLv6Chat();
				this.SetLimitGiftCode();
				this.SetGuideBattle();
				this.SetActivities();
				this.SetAvater();
			}
			else if (this.m_iRequestTime < 3)
			{
				this.Refresh();
				this.m_iRequestTime++;
			}
			else
			{
				this.m_iRequestTime = 0;
				// The bundled file nests the settings under "data", so only that member is kept.
				this.m_pobjData = FileUtils.ReadResourceTextToJson("Language/online_config");
				this.m_pobjData = this.m_pobjData["data"];
				DebugLog.Log("OnlineConfig load local");
				DebugLog.Log(this.m_pobjData.ToJson());
				this.SetUpdateApp();
				this.SetPaySwitch();
				this.SetHttpTimeout();
				this.SetLimitLv6Chat();
				this.SetLimitGiftCode();
				this.SetGuideBattle();
				this.SetActivities();
				this.SetAvater();
			}
		});
	}

	/// <summary>
	/// Only acts when the LoginRegisterUI layer is open, and takes the LoginRegisterUI component
	/// from UISystem.Top, so that layer is expected to be on top.
	/// </summary>
	public void SetUpdateApp()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		if (!UISystem.Instance.InLayer("LoginRegisterUI"))
		{
			return;
		}
		JsonData updateData = this.m_pobjData["UpdateApp"];
		LoginRegisterUI loginRegisterUI = UISystem.Instance.Top.GetComponent<LoginRegisterUI>();
		loginRegisterUI.UpdateApp(updateData);
	}

	private void SetPaySwitch()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		// Each flag is true only when its entry equals 1.
		JsonData jsonData = this.m_pobjData["PaySwitch"];
		this.m_bOpenAliPay = jsonData["alipay"].Equals(1);
		this.m_bOpenMSPay = jsonData["mspay"].Equals(1);
		this.m_bShowMSWarning = jsonData["mspay_warning"].Equals(1);
	}

	private void SetHttpTimeout()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		// Both values are read as text and parsed as floats; for example, an "http" entry of 10
		// sets a timeout of 10.
		HttpClient.Instance.Timeout = float.Parse(this.m_pobjData["HttpTimeout"]["http"].ToString());
		HttpClient.Instance.BattleTimeout = float.Parse(this.m_pobjData["HttpTimeout"]["battle"].ToString());
	}

	private void SetLimitLv6Chat()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		int style = 0;
		JsonData jsonData = this.m_pobjData["Lv6Chat"];
		string channel = GameClient.Instance.m_strTDChannel;
		// A section for the current TD channel overrides the "default" section. Example: with no
		// entry for the channel and a default style of 1, chat is not limited (false); style 0
		// limits it.
		if (jsonData.Contains(channel))
		{
			style = int.Parse(jsonData[channel]["style"].ToString());
		}
		else
		{
			style = int.Parse(jsonData["default"]["style"].ToString());
		}
		this.m_bLimitLv6Chat = (style == 0);
	}

	private void SetLimitGiftCode()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		int style = 0;
		// Uses the same channel-or-default lookup as the Lv6Chat rule, where style 0 means
		// limited.
		JsonData jsonData = this.m_pobjData["GiftCode"];
		string channel = GameClient.Instance.m_strTDChannel;
		if (jsonData.Contains(channel))
		{
			style = int.Parse(jsonData[channel]["style"].ToString());
		}
		else
		{
			style = int.Parse(jsonData["default"]["style"].ToString());
		}
		this.m_bLimitGiftCode = (style == 0);
	}

	private void SetGuideBattle()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		JsonData jsonData = this.m_pobjData["GuideBattle"];
		string channel = GameClient.Instance.m_strTDChannel;
		if (jsonData.Contains(channel))
		{
			// The style number is stored as-is rather than mapped to a flag.
			this.m_iGuideBattle = int.Parse(jsonData[channel]["style"].ToString());
		}
		else
		{
			this.m_iGuideBattle = int.Parse(jsonData["default"]["style"].ToString());
		}
	}

	private void SetActivities()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		int style = 1;
		JsonData jsonData = this.m_pobjData["Activities"];
		string channel = GameClient.Instance.m_strTDChannel;
		if (jsonData.Contains(channel))
		{
			style = int.Parse(jsonData[channel]["style"].ToString());
		}
		else
		{
			style = int.Parse(jsonData["default"]["style"].ToString());
		}
		// Here style 1 means true, the reverse of the chat and gift-code rules; the value before
		// loading is also true.
		this.m_isActivities = (style == 1);
	}

	private void SetAvater()
	{
		if (this.m_pobjData == null)
		{
			return;
		}
		JsonData jsonData = this.m_pobjData["Avatar"];
		// No channel lookup is done here: the count always comes from Avatar.avatar.style.
		this.m_iAvaterNum = int.Parse(jsonData["avatar"]["style"].ToString());
	}
}
