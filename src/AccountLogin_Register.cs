/*
 * Drives the account registration screen. OnLoad fills the server label and decides whether the
 * server picker is shown. OnRegister checks the typed e-mail and passwords, and in SPP mode
 * RegistUserName sends the request; on success it stores the returned user record, with any invite
 * code, before logging into the game server. A server picked in AccountLogin_ServerList comes back
 * through SetSelect, which stores it in curSelectID for SPP or m_strDefaultServer for passport
 * mode. After the game-server login, OnLogin either requests user info and loads the update scene
 * or calls Flashback, which the server list screen also uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//帐号注册UI
public class AccountLogin_Register : MonoBehaviour
{

    private const string m_strName = "LoginName";
    private const string m_strPassword = "LoginPassword";
    private const string m_strCaptchaKey = "YOUR_RECAPTCHA_SITE_KEY";
    /// <summary>
    /// The challenge endpoint is requested with the site key appended, and the image endpoint with
    /// the token parsed from that reply.
    /// </summary>
    private const string m_strChallengeURL = "http://www.google.com/recaptcha/api/challenge?k=";
    private const string m_strImageURL = "http://www.google.com/recaptcha/api/image?c=";

    public UIInput m_objAccount;
    public UIInput m_objPassword1;
    public UIInput m_objPassword2;
    public UIInput m_objResponse;
    public UIInput m_objCode;   //邀请码
    public UITexture m_pobjCaptchaTex;
    public UILabel m_labelAccount;
    public UILabel m_labelCode;
    public GameObject m_objServer;				//服务器选择
    public UILabel m_labelNowServer;			//当前服务器

    List<GameServer> m_GameServers = new List<GameServer>();
    string m_strDefaultServer = string.Empty;

    /// <summary>
    /// Token cut out of GetCaptcha's first reply; it is also the query value for the image request.
    /// </summary>
    private string m_strCaptchaChallange;

    protected bool m_bNeedCaptcha;
    /// <summary>
    /// Set in OnLoad to the same value as the server picker's active state.
    /// </summary>
    protected bool m_bEnableUserSelectServer;

    /// <summary>
    /// Local y the panel moves to while the invite code field is focused; the captcha response
    /// field uses 100 less, so with 320 the panel sits at 220.
    /// </summary>
    public float m_fKeyboardHeight = 320f;

    /// <summary>
    /// OnLoad calls GetComponent on every slot in English, so each slot must be assigned and carry
    /// a StringIDLabel.
    /// </summary>
    public GameObject[] buttonTag = new GameObject[9];

    private void Awake()
    {
        // Only sprites from the ui_text atlas are resized to their pixel size; all other sprites
        // keep their layout scale.
        UISprite[] sArr = gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sArr)
        {
            if (s.atlas.name != "ui_text")
                continue;

            s.MakePixelPerfect();
        }
    }



    /// <summary>
    /// Receives the UI system's load operation and clears bResetSprite. SPP mode reports the load
    /// finished at once, while passport mode sets bInLoading so the operation stays open.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        m_labelAccount.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("inputMail");
        m_labelCode.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("optional");

        op.bResetSprite = false;

        if (GameClient.Instance.isSpp)
        {
            // SPP's NewServer entry gives the initial choice: its ServerId goes to curSelectID and
            // its ServerName to the label.
            JsonData json = Renbemex.SPP.NewServer;
            curSelectID = json["ServerId"].ToString();
            m_labelNowServer.text = json["ServerName"].ToString();
            UISystem.Instance.OnLoadOK(gameObject);
        }
        else if (GameClient.Instance.isPassport)
        {
            op.bInLoading = true;
            GetLoginGameServers();
        }

        // iPhone builds and the editor always show the picker. Elsewhere it is shown only for the
        // ru language, and SPP builds then replace that choice with the online config check below.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
        {
            m_objServer.gameObject.SetActive(true);
            m_bEnableUserSelectServer = true;
        }
        else
        {

            if (GameClient.Instance.m_strLanguage == "ru")
            {
                m_objServer.gameObject.SetActive(true);
                m_bEnableUserSelectServer = true;
            }
            else
            {
                m_objServer.gameObject.SetActive(false);
                m_bEnableUserSelectServer = false;
            }

            if (GameClient.Instance.isSpp)
            {
                // Visible by default. It is hidden only when CanSelectServer[language][clientType]
                // equals 0, with both keys lowercased; no config data, or a missing language or
                // client type entry, keeps it visible.
                bool config = true;
                if (Singleton<OnlineConfig>.Instance.Data != null)
                {
                	JsonData isVisable = Singleton<OnlineConfig>.Instance.Data["CanSelectServer"];
                	string language = GameClient.Instance.m_strLanguage.ToLower();
                	string strClientType = GameClient.Instance.m_strClientType.ToLower();
                	if(isVisable.Contains(language) 
                		&& isVisable[language].Contains(strClientType)
                		&& isVisable[language][strClientType].Equals(0)                		
                		){
                		config = false;
                	}
                }
                m_objServer.gameObject.SetActive(config);
                m_bEnableUserSelectServer = config;
            }
        }

        // In English every tagged button label gets a fixed 40x40 font size.
        if (GameClient.Instance.m_strLanguage == "en")
        {
            for (int i = 0; i < buttonTag.Length; i++)
            {

                StringIDLabel label = buttonTag[i].GetComponent<StringIDLabel>();

                label.FontSize = new Vector2(40f, 40f);

            }
        }

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("step", "openLoginReg");

    }

    private void GetLoginGameServers()
    {
    }

    /// <summary>
    /// Makes two chained requests: the first gets the challenge text and the second gets the image
    /// for that token, which is shown in m_pobjCaptchaTex. The texture's collider is disabled first
    /// and re-enabled when the challenge request fails or the image arrives, so it cannot be
    /// clicked while a request is pending.
    /// </summary>
    private void GetCaptcha()
    {
        if (m_pobjCaptchaTex.collider != null)
        {
            m_pobjCaptchaTex.collider.enabled = false;
        }

        HttpClient.Instance.RequestUrl(m_strChallengeURL + m_strCaptchaKey
            , new HttpClient.OnGet(delegate(WWW www)
            {
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    if (m_pobjCaptchaTex.collider != null)
                    {
                        m_pobjCaptchaTex.collider.enabled = true;
                    }
                    return;
                }

                string str = www.text;
                // The token is the text between the marker and the next quote-comma. For a reply
                // containing challenge : 'abc', offset lands on a and end on the quote after c,
                // which yields abc.
                int offset = str.IndexOf("challenge : '");
                offset += "challenge : '".Length;

                int end = str.IndexOf("',", offset);
                m_strCaptchaChallange = str.Substring(offset, end - offset);

                HttpClient.Instance.RequestUrl(m_strImageURL + m_strCaptchaChallange
                    , new HttpClient.OnGet(delegate(WWW www2)
                    {
                        if (string.IsNullOrEmpty(www2.error) == false)
                        {
                            // An image failure restarts the whole sequence after 3 seconds through
                            // Invoke by method name, and the collider stays disabled meanwhile; a
                            // challenge failure instead re-enables the collider and stops.
                            Invoke("GetCaptcha", 3f);
                            return;
                        }

                        m_pobjCaptchaTex.mainTexture = www2.texture;
                        m_pobjCaptchaTex.MakePixelPerfect();

                        // Add a collider if necessary
                        if (m_pobjCaptchaTex.collider == null)
                        {
                            NGUITools.AddWidgetCollider(m_pobjCaptchaTex.gameObject);
                        }

                        // Re-enable
                        m_pobjCaptchaTex.collider.enabled = true;
                    }
                ));
            }
        ));


    }

    private void CheckCaptcha(Callback cb)
    {
        
    }

	/// <summary>
	/// Selected SPP server id. It stays -1 until OnLoad or SetSelect sets it, and it is passed to
	/// registration and to the server list.
	/// </summary>
	string curSelectID = "-1";
    /// <summary>
    /// Called by AccountLogin_ServerList.OnClickOk with the chosen id. An id found in the current
    /// mode's server list updates the stored choice and the label; an unknown id changes nothing.
    /// </summary>
    public void SetSelect(string id)
    {
        DebugLog.Log("AccountLogin_Register SetSelect "+id);
        if (GameClient.Instance.isSpp)
        {
            JsonData json = Renbemex.SPP.m_serverlist_data["serverlist"];
            for (int x = 0; x < json.Count; x++)
            {
                if (json[x]["ServerId"].ToString().Equals(id))
                {
					curSelectID = id;
                    m_labelNowServer.text = json[x]["ServerName"].ToString();
                    break;
                }
            }
        }
        else if (GameClient.Instance.isPassport)
        {
            GameServer[] GSArray = m_GameServers.ToArray();
            for (int i = 0; i < GSArray.Length; ++i)
            {
                if (GSArray[i].gsId.Equals(id))
                {
                    m_strDefaultServer = id;
                    m_labelNowServer.text = GSArray[i].gsName;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame and sets only the y of localPosition. It raises the panel while the invite
    /// code or captcha response field is focused and returns it to 0 otherwise.
    /// </summary>
    void Update()
    {
        Vector3 pos = transform.localPosition;
        if (m_objCode.selected)
        {
            pos.y = m_fKeyboardHeight;
        }
        else if (m_objResponse.selected)
        {
            pos.y = m_fKeyboardHeight - 100;
        }
        else
        {
            pos.y = 0;
        }
        transform.localPosition = pos;
    }

    /// <summary>
    /// Opens the server list layer. In SPP mode the list is filled from the SPP server list and the
    /// current choice is highlighted; its OK button later reports back through SetSelect.
    /// </summary>
    void OnClickSelectServer()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_ServerList", delegate(GameObject layer)
        {
            AccountLogin_ServerList alsl = layer.GetComponent<AccountLogin_ServerList>();
            if (GameClient.Instance.isSpp)
            {
                alsl.SPPInit();
                alsl.SetSelect(curSelectID);
            }
        });
    }


    /// <summary>
    /// Checks run in order: e-mail present, at least 4 characters, matching the pattern; password
    /// present and at least 4 characters in passport mode or 6 in SPP; confirmation present and
    /// equal. The first failing check shows its message and stops. In SPP mode the chosen server is
    /// stored as both SelectServerId and SaveServerId before RegistUserName, and the callbacks
    /// close the loading overlay shown afterwards.
    /// </summary>
    void OnRegister()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("step", "accountLogin_clickReg");

        string strName = m_objAccount.text;
        if (string.IsNullOrEmpty(strName))
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_accountEmpty");
            return;
        }
        else if (strName.Length < 4)
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_nameLength");
            return;
        }
        

        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        if (!reg.IsMatch(strName))
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                string label = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("InputLegalMail");
                messageBox.setInfoText(label);
            });
            return;
        }

        string strPassword = m_objPassword1.text;
        if (string.IsNullOrEmpty(strPassword))
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_passwordEmpty");
            return;
        }
        else if (strPassword.Length < 4 && GameClient.Instance.isPassport)
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_passwordLength");
            return;
        }
        else if (strPassword.Length < 6 && GameClient.Instance.isSpp)
        {
            RenbemexSDK.ShowAlphaMsgBox("spp_passwordLength");
            return;
        }

        string strPasswordAgain = m_objPassword2.text;
        if (string.IsNullOrEmpty(strPasswordAgain))
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_passwordagain");    //重复密码未填写
            return;
        }
        else if (strPassword.Equals(strPasswordAgain) == false)
        {
            //两次输入密码不相同
            RenbemexSDK.ShowAlphaMsgBox("passport_pwdNotSame");
            return;
        }

        if (GameClient.Instance.isSpp) {
            Renbemex.SPP.SelectServerId = curSelectID;
            Renbemex.SPP.SaveServerId = Renbemex.SPP.SelectServerId;
            RegistUserName(strName, strPassword, Renbemex.SPP.SelectServerId, string.Empty, string.Empty);
        }
        UISystem.Instance.ShowLoading(gameObject);
    }

    /// <summary>
    /// Only SPP mode sends a request, and challenge and captcha are not read. Success needs no
    /// network error, retcode 0 and a non-null data field. Then puinfo is saved through saveSPP,
    /// SetTDAccount runs if a login cache exists, and the game-server login continues in OnLogin.
    /// Each failure closes loading and shows one of three texts: the server's message, a fixed
    /// no-data text, or the network error box.
    /// </summary>
    private void RegistUserName(string username, string password, string serverID
                , string challenge, string captcha)
    {
        if (GameClient.Instance.isSpp)
        {
            Renbemex.SPP.RegistUserName(username, password, serverID, delegate(Response callback)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                if (callback.NetError == false)//没有发生错误
                {
                    if (callback.Body.Contains("retcode") && (callback.Body["retcode"].ToString().Equals("0")))
                    {

                        if (callback.Body.Contains("data") && callback.Body["data"] != null)
                        {
                            parameters.Add("step", "regSppSuccess");
							   DebugLog.Log(callback.Body["data"]["puinfo"].ToJson());
                            saveSPP(callback.Body["data"]["puinfo"]);
                            if (UserPassportData.haveLoginCache())
                                Singleton<SDKManager>.Instance.SetTDAccount(UserPassportData.m_spp_info.PUID, username, serverID);
                            GameServerLogin.Login(new HttpClient.OnResponse(OnLogin));
                        }
                        else
                        {
                            parameters.Add("step", "regSppFailed_Nodata");
                            UISystem.Instance.OnLoadOK(gameObject);
                            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                            {
                                Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                                messageBox.setInfoText("spp register return null");
                            });
                        }
                    }
                    else
                    {
                        parameters.Add("step", "regSppFailed_Error");
                        UISystem.Instance.OnLoadOK(gameObject);
                        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                            messageBox.setInfoText(callback.Body["message"].ToString());
                        });
                    }
                }
                else
                {
                    parameters.Add("step", "regMasterFailed_NetError");
                    UISystem.Instance.OnLoadOK(gameObject);
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                        messageBox.Init("http_io", "dialog_sclose");
                    });
                }
            });
        }
    }

    private void ReLoginPassPord()
    {
    }

    private void savePassPort(JsonData pp)
    {
        string strCode = m_objCode.text;
        JsonData tmpPP = pp;
        if (!string.IsNullOrEmpty(strCode))
        {
            string str = string.Empty;
            if (strCode.Length >= 9)
            {
                str = strCode.Substring(3);
            }
            else
            {
                str = strCode;
            }
            tmpPP["invite_code"] = str;
        }
        UserPassportData.writePassPort(tmpPP.ToJson());

    }

    /// <summary>
    /// Adds the invite code field to the record before writing it. Codes of 9 or more characters
    /// lose their first 3, so a 10-character code stores its last 7; shorter codes are stored
    /// whole. The JsonData passed in is changed in place.
    /// </summary>
    private void saveSPP(JsonData spp)
    {
        string strCode = m_objCode.text;
        JsonData tmpSPP = spp;
        if (!string.IsNullOrEmpty(strCode))
        {
            string str = string.Empty;
            if (strCode.Length >= 9)
            {
                str = strCode.Substring(3);
            }
            else
            {
                str = strCode;
            }
            tmpSPP["invite_code"] = str;
        }
        UserPassportData.writeSPP(tmpSPP.ToJson());
    }

    void OnChangeCaptcha()
    {
        GetCaptcha();
    }

    /// <summary>
    /// Callback for the game-server login; a failed login is only logged. A zero isSetNick requests
    /// user info, and a successful reply loads the update scene through OnCheckVersion; any other
    /// value runs Flashback.
    /// </summary>
    private void OnLogin(Response ret)
    {
        if (!ret.Success)
        {
            DebugLog.Log("Login Game Server Failed!");
            return;
        }

        if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)   //未初始化角色名
        {
            DebugLog.Log("isSetNick 0, prepare to change scene");
            HttpClient.Instance.Request("user.php?do=GetUserinfo&OpenCardChip=1", null, new HttpClient.OnResponse(OnCheckVersion));
        }
        else
        {
            Flashback(gameObject);
        }

    }

    /// <summary>
    /// Static so the server list can call it after its own login. The CDN url request, on success,
    /// points ResourceSystem at the url and starts a check, while the rest runs at once without
    /// waiting for that reply. GuideBattle 0 opens only the nickname layer. Values 1 and 2, where 2
    /// also sets the skip flag, load the background, fade it in over 0.5 s, open the update and
    /// nickname layers and add ClickBattle to g. Any other value follows that same path, because
    /// isOnline starts true.
    /// </summary>
    public static void Flashback(GameObject g)
    {
        HttpClient.Instance.Request("login.php?do=cdnurl", null, new HttpClient.OnResponse(delegate(Response ret)
        {
            if (!ret.Success)
            {
                return;
            }
            DebugLog.Log("cdnurl:" + ret.Data["cdnurl"].ToString());
            ResourceSystem.Instance.SetUpdateUrl(ret.Data["cdnurl"].ToString());
            ResourceSystem.Instance.Check(new Callback(delegate()
                    {

                    }));


        }));
        bool isOnline = true;
        if (Singleton<OnlineConfig>.Instance.GuideBattle == 0)
        {
            isOnline = false;
        }
        else if (Singleton<OnlineConfig>.Instance.GuideBattle == 1)
        {
            isOnline = true;
        }
        else if (Singleton<OnlineConfig>.Instance.GuideBattle == 2)
        {
            SkipButton.s_isSKip = true;
            isOnline = true;
        }

        if (isOnline)
        {
            MainInterface.s_IsCompletionFlash = false;
            Singleton<GuideSystem>.Instance.InitGuideData();
            ResourceSystem.Load("GUI/CommonWindows/Background_1", delegate(UnityEngine.Object prefab)
            {
                GameObject BackgroundPrefab = UnityEngine.Object.Instantiate(prefab) as GameObject;
                BackgroundPrefab.transform.parent = UISystem.Instance.uiCamera.transform;
                BackgroundPrefab.transform.localScale = Vector3.one;
                BackgroundPrefab.transform.localPosition = new Vector3(0, 0, -800);
                BackgroundPrefab.transform.localEulerAngles = Vector3.zero;
                ClickBattle.m_Background = BackgroundPrefab;
                TweenAlpha tweena = TweenAlpha.Begin(BackgroundPrefab, 0.5f, 1f);
                tweena.from = 0f;
                UISystem.Instance.CreateLayer("Update/UpdateUI");
                UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
            });
            g.AddComponent<ClickBattle>();
        }
        else
        {
            UISystem.Instance.CreateLayer("LoginRegister/SetNickUI");
        }
    }

    private void OnCheckVersion(Response ret)
    {
        if (ret.Success)
        {
            GameClient.Instance.LoadScene("update");
        }
    }

    /// <summary>
    /// Closes this layer through the UI system's back step.
    /// </summary>
    private void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
