/// <summary>
/// Drives a Unity login screen. It waits for the client config, then sets the version text, the
/// logo and which login buttons are shown, and routes button clicks into one of several login
/// chains. The account button either starts a vendor SDK login, chosen by GameClient.hasPlatform,
/// whose success callback runs Master.Login into OnMasterLogin, or, for passport and SPP builds,
/// opens an account layer. The device button uses either a stored game key or an SPP device-ID
/// login, and both routes end in OnLogin. Most login steps pair UISystem.ShowLoading on this object
/// with OnLoadOK on failure paths, and success ends by loading the "update" scene or calling
/// AccountLogin_Register.Flashback. A forced-update flag and a reachability check gate both login
/// buttons, and the editor-only server switch toggles rewrite GameClient's SPP settings, clearing
/// PlayerPrefs on every toggle except the first.
/// </summary>
public class LoginRegisterUI : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject m_objFacebook;
    public UnityEngine.GameObject m_objVK;
    /// <summary>
    /// Device-ID login button. Awake makes its idle tint transparent, and Start_ shows or hides it
    /// depending on the login entry type.
    /// </summary>
    public UnityEngine.GameObject m_objUIID;
    public UnityEngine.GameObject m_objAccount;
    /// <summary>
    /// Background sprite of the device-ID button. Start_ and OnGetServerList switch it to
    /// "login_bk".
    /// </summary>
    public UISprite m_spriteUIID;
    public UISprite m_spriteAccount;
    public UnityEngine.GameObject m_pobjBackground;
    public UILabel m_pobjVersion;
    public UnityEngine.GameObject m_pobjPlaytesting;
    public UnityEngine.GameObject m_pobjServerSwitch;
    public UnityEngine.GameObject m_ButtonCrt;
    public UnityEngine.GameObject m_ButtonUpdate;
    private UnityEngine.GameObject m_pobjBackgroundCamera;
    private UnityEngine.Camera m_3dCamera;
    /// <summary>
    /// Start_ reads exactly two entries from this array when the language is "en". Both must then
    /// be assigned and carry a StringIDLabel.
    /// </summary>
    public UnityEngine.GameObject[] buttonTag;
    public UITexture m_textureBackground;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance of this screen.
    /// </summary>
    public static LoginRegisterUI s_LoginRegisterUI;
    /// <summary>
    /// While true, both login buttons call OnlineConfig.SetUpdateApp instead of logging in.
    /// UpdateApp sets it false when the channel has no entry or when the offered version is not
    /// newer.
    /// </summary>
    public bool m_bForcedUpdate;
    /// <summary>
    /// Download address of the offered update. UpdateApp assigns it before any update dialog opens,
    /// and the dialog callbacks and OnClickUpdate read it.
    /// </summary>
    public static string s_updateURL;
    public static string s_crtURL;
    public UITexture m_pobjLogo;
    /// <summary>
    /// Starts true so that the first ClearPlayerPrefs call only resets this flag and keeps the
    /// stored preferences.
    /// </summary>
    private bool isInitSelectServer;

    /// <summary>
    /// Field defaults that are set when the component object is constructed.
    /// </summary>
    public LoginRegisterUI()
    {
        // Sized for the two entries that Start_ walks in its English-language branch.
        this.buttonTag = new UnityEngine.GameObject[2];
        this.isInitSelectServer = true;
    }

    private void Awake()
    {
        // Publishes this instance before Start runs, so static callers can reach the screen as
        // soon as it wakes.
        LoginRegisterUI.s_LoginRegisterUI = this;
        // White with zero alpha, so the two login buttons draw no tint in their default state and
        // only their own sprites show.
        UnityEngine.Color defaultColor = new UnityEngine.Color(1f, 1f, 1f, 0f);
        this.m_objUIID.GetComponent<UIButton>().defaultColor = defaultColor;
        this.m_objAccount.GetComponent<UIButton>().defaultColor = defaultColor;
    }

    private void Start()
    {
        // The layout work runs as a coroutine because it has to wait for the configuration to
        // load. SetUpdateUrl therefore runs before that layout has happened.
        this.StartCoroutine(this.Start_());
        this.SetUpdateUrl();
    }

    /// <summary>
    /// Lays out the screen once the config is ready, then decides between playing the main sound
    /// and scheduling an automatic account login. It ends by setting up the server switch.
    /// </summary>
    private System.Collections.IEnumerator Start_()
    {
        // Yields one frame at a time until GameClient reports its config as loaded. Every value
        // read below depends on that config.
        while (!GameClient.Instance.configLoaded)
            yield return null;
        // The full version string is copied from m_strGameVersion here, and UpdateApp later
        // compares offered versions against it.
        GameClient.Instance.m_strGameFullVersion = GameClient.Instance.m_strGameVersion;
        string versionString = "ver: " + GameClient.Instance.m_strGameFullVersion;
        // A support contact line is added under the version unless the IOS_TXWY platform is
        // present. English builds use a fixed address, and all other languages use the configured
        // m_strSupportEmail.
        if (!GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_TXWY))
        {
            if (GameClient.Instance.m_strLanguage == "en")
                versionString = versionString + "\nsupport@mail.example";
            else
                versionString = versionString + "\n" + GameClient.Instance.m_strSupportEmail;
        }
        // The logo texture is shown for "cht" and "chs". For "chs" with the Oppo platform flag, a
        // different logo is loaded asynchronously into it. English builds skip the logo and
        // enlarge the two tagged button labels to 40×40.
        if (GameClient.Instance.m_strLanguage == "cht")
        {
            this.m_pobjLogo.gameObject.SetActive(true);
        }
        else
        {
            if (GameClient.Instance.m_strLanguage == "chs")
            {
                if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Oppo))
                {
                    // ResourceSystem.Load finishes in a callback. The logo object is therefore
                    // activated straight away and its texture changes when the load completes.
                    ResourceSystem.Load(
                        "Imgs/Logo/logo_oppo",
                        (UnityEngine.Object texture) => this.m_pobjLogo.mainTexture = (texture as UnityEngine.Texture));
                }
                this.m_pobjLogo.gameObject.SetActive(true);
            }
            else
            {
                if (GameClient.Instance.m_strLanguage == "en")
                {
                    for (int i = 0; i < 2; i++)
                    {
                        StringIDLabel tag = this.buttonTag[i].GetComponent<StringIDLabel>();
                        tag.FontSize = new UnityEngine.Vector2(40f, 40f);
                    }
                }
            }
        }
        // The text is written only after the language checks, so it carries the optional support
        // line built above.
        this.m_pobjVersion.text = versionString;
        LoginRegisterUI.EmptyIconBadgeNum();
        // Master builds show only the account button. Passport and SPP builds show both buttons.
        // In SPP mode, the button sprites switch to "login_bk" only once Renbemex.SPP.ServerInfo
        // exists, and OnGetServerList sets them later otherwise.
        if (GameClient.Instance.isMaster)
        {
            this.m_objAccount.SetActive(true);
            this.m_objUIID.SetActive(false);
            this.m_spriteUIID.spriteName = "login_bk";
            this.m_spriteAccount.spriteName = "login_bk";
        }
        else
        {
            if (GameClient.Instance.isPassport)
            {
                this.m_objAccount.SetActive(true);
                this.m_objUIID.SetActive(true);
                this.m_spriteUIID.spriteName = "login_bk";
                this.m_spriteAccount.spriteName = "login_bk";
            }
            else if (GameClient.Instance.isSpp)
            {
                this.m_objAccount.SetActive(true);
                this.m_objUIID.SetActive(true);
                if (Renbemex.SPP.ServerInfo != null)
                {
                    this.m_spriteUIID.spriteName = "login_bk";
                    this.m_spriteAccount.spriteName = "login_bk";
                }
            }
        }
        // Only sprites drawn from the atlas named "ui_text" are resized to their native pixel
        // size. Every other child sprite keeps its layout size.
        UISprite[] sprites = this.gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas.name != "ui_text")
            {
                continue;
            }
            sprite.MakePixelPerfect();
        }
        // If neither TXWY flavour is present, the main music plays. Otherwise the account login
        // starts on its own on the next tick, so the player never has to press the button.
        if (!GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY) && !GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_TXWY))
        {
            AudioSystem.PlayMainSound();
        }
        else
        {
            GameClient.Instance.NextTick(new Callback(this.OnClickAccountLogin));
        }
        GameClient.Instance.InitUmeng();
        // Runs last, so the server-switch panel's visibility is set only after everything else has
        // been laid out.
        this.ServerSwitchInit();
    }

    public void SetUpdateUrl()
    {
    }

    /// <summary>
    /// Looks up this build's channel in the update JSON and compares the offered "appver" with the
    /// running version. When it is newer, the method stores the URL and opens one of two dialogs
    /// depending on the "update" field.
    /// </summary>
    public void UpdateApp(LitJson.JsonData updateData)
    {
        // A JSON object without this channel's key means there is nothing to offer, so forced
        // update is turned off.
        if (!updateData.Contains(GameClient.Instance.m_strUmengChannel))
        {
            this.m_bForcedUpdate = false;
            return;
        }
        LitJson.JsonData appData = updateData[GameClient.Instance.m_strUmengChannel];
        string updateVersion = appData["appver"].ToString();
        // System.Version compares component by component as numbers. For example, an offered
        // "1.2.10" against a running "1.2.9" gives a positive result and goes on to the dialog,
        // while an equal version gives 0 and returns.
        if (new System.Version(updateVersion).CompareTo(new System.Version(GameClient.Instance.m_strGameFullVersion)) <= 0)
        {
            this.m_bForcedUpdate = false;
            return;
        }
        // Stored statically so that the dialog callbacks and OnClickUpdate can read the address
        // after this method returns.
        LoginRegisterUI.s_updateURL = appData["url"].ToString();
        // With "update" equal to 1, an agree/cancel box opens, and UpdateApk is called only when
        // the callback reports 1, meaning the player agreed.
        if (appData["update"].Equals(1))
        {
            UISystem.Instance.CreateMessageBox(
                "CommonWindows/Agree_Cancel_MsgBox",
                (UnityEngine.GameObject layer) =>
                {
                    Agree_Cancel_MsgBox msgBoxDialog = layer.GetComponent<Agree_Cancel_MsgBox>();
                    msgBoxDialog.Init("updateTxt2");
                    msgBoxDialog.SetCallback(
                        (int ret) => 
                        {
                            if (ret == 1)
                            {
                                GameClient.Instance.Plugin.Call("UpdateApk", new object[] { LoginRegisterUI.s_updateURL });
                            }
                        });
                });
        }
        // With "update" equal to 2, a one-button box opens whose callback calls UpdateApk whatever
        // id it receives, so closing the box still starts the update. Any other value opens no
        // dialog.
        if (appData["update"].Equals(2))
        {
            UISystem.Instance.CreateMessageBox(
                "CommonWindows/Alpha_MsgBox",
                (UnityEngine.GameObject layer) =>
                {
                    Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                    msgBoxDialog.setInfoText(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("updateTxt2"));
                    msgBoxDialog.setHintsID("dialog_sclose");
                    msgBoxDialog.SetCallback(
                        (int id) => GameClient.Instance.Plugin.Call("UpdateApk", new object[] { LoginRegisterUI.s_updateURL }));

                });
        }
    }

    private void OnClickCrt()
    {
        // Passes the static s_crtURL straight to MiniPlugin.UpdateApp.
        MiniPlugin.UpdateApp(LoginRegisterUI.s_crtURL);
    }

    private void OnClickUpdate()
    {
        // Passes the address that UpdateApp stored. Until UpdateApp has assigned it, the value is
        // null.
        MiniPlugin.UpdateApp(LoginRegisterUI.s_updateURL);
    }

    public static void EmptyIconBadgeNum()
    {
    }
    
    /// <summary>
    /// Called when the layer finishes loading. It hides the playtesting panel and reports an Open
    /// event with value 0 through MATPlugins.
    /// </summary>
    private void OnLoad(UISystem.LoadOperation op)
    {
        this.m_pobjPlaytesting.SetActive(false);

        MATPlugins.MATtrackAction(MATPlugins.EventID.Open, 0d, null);
    }

    private void OnRefresh(UISystem.LoadOperation op)
    {
    }

    /// <summary>
    /// Only the NotReachable state counts as offline. In that case a message box is shown and false
    /// is returned, and the caller must stop the login.
    /// </summary>
    private bool isReachable()
    {
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            UISystem.Instance.CreateMessageBox(
                "CommonWindows/Alpha_MsgBox",
                (UnityEngine.GameObject layer) =>
                {
                    Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                    msgBoxDialog.setInfoText(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("networkSettingsUnavailable"));
                    msgBoxDialog.setHintsID("dialog_sclose");
                });
            return false;
        }
        return true;
    }

    /// <summary>
    /// Device-login button handler. After the reachability and forced-update gates, several
    /// platform SDKs take over with their own quick login and return early. Otherwise, a stored
    /// game key leads to a direct game-server login, and without one the method falls back to
    /// UDIDLogin.
    /// </summary>
    private void OnClickUDIDLogin()
    {
        if (!this.isReachable())
        {
            return;
        }
        // Checked before any platform branch, so a pending forced update blocks every login route
        // from this button.
        if (this.m_bForcedUpdate)
        {
            Singleton<OnlineConfig>.Instance.SetUpdateApp();
            return;
        }
        // These quick-login SDKs show the loading overlay first, and the SDK's own callbacks carry
        // the flow from there. This method returns without touching the stored key.
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.KY))
        {
            UISystem.Instance.ShowLoading(this.gameObject);
            KYPlugin.loginQuickly();
            return;
        }
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.As))
        {
            UISystem.Instance.ShowLoading(this.gameObject);
            AsSdk.loginQuickly();
            return;
        }
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Xy))
        {
            UISystem.Instance.ShowLoading(this.gameObject);
            XySdk.loginQuickly();
            return;
        }
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_91))
        {
            SdkConector_91ios.NdLoginEx();
            return;
        }
        // This branch does not return. After the TXWY iOS login click, the code still goes on to
        // the stored-key check below.
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_TXWY))
        {
            TxwySDKIOS.OnBtnLoginClick();
        }
        // If a login game key is stored, the device login is skipped and the game server is
        // contacted directly. The key is deleted in OnLogin when the server's error body has
        // "type" equal to "2".
        if (UserPassportData.hasLoginGameKey())
        {
            if (GameClient.Instance.isSpp)
            {
                // The saved server id wins when it differs and is still valid. For example, with
                // Save=5, Select=3 and 5 valid, Select becomes 5. If 5 is invalid, Select stays 3
                // and Save is overwritten with 3.
                if (Renbemex.SPP.SaveServerId != Renbemex.SPP.SelectServerId &&
                    Renbemex.SPP.ServerIDIsValid(Renbemex.SPP.SaveServerId))
                {
                    Renbemex.SPP.SelectServerId = Renbemex.SPP.SaveServerId;
                }
                Renbemex.SPP.SaveServerId = Renbemex.SPP.SelectServerId;
            }
            UISystem.Instance.ShowLoading(this.gameObject);
            GameServerLogin.Login(new HttpClient.OnResponse(this.OnLogin));
        }
        else
        {
            // Without a stored key, the current selection is recorded as the saved server before
            // the device login runs.
            if (GameClient.Instance.isSpp)
            {
                Renbemex.SPP.SaveServerId = Renbemex.SPP.SelectServerId;
            }
            this.UDIDLogin();
        }
    }

    private void OnNextTimeClick()
    {
        this.m_pobjPlaytesting.SetActive(false);
        if (!this.ShowPrivacy())
        {
            this.UDIDLogin();
        }
    }

    private void OnRegisterClick()
    {
        this.m_pobjPlaytesting.SetActive(false);
        this.OnClickAccountLogin();
    }

    /// <summary>
    /// Device-ID login. It shows the loading overlay first, and every path below either continues
    /// the login chain or calls OnLoadOK to remove the overlay again. Outside SPP mode, it only
    /// removes the overlay.
    /// </summary>
    private void UDIDLogin()
    {
        UISystem.Instance.ShowLoading(this.gameObject);
        if (GameClient.Instance.isSpp)
        {
            // Without server info there is nothing to log in to, so the overlay is removed and the
            // method stops.
            if (Renbemex.SPP.ServerInfo == null)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
            }
            else
            {
                // A successful response that carries Data goes on to the game-server login. A
                // successful response with null Data is retried after three seconds, and a failure
                // shows either the network message or the server's own error text.
                Renbemex.SPP.LoginByUdid(
                    (Response ret) =>
                    {
                        if (ret.Success)
                        {
                            if (ret.Data != null)
                            {
                                GameServerLogin.Login(new HttpClient.OnResponse(this.OnLogin));
                            }
                            else
                            {
                                DebugLog.Log("New UDID incoming! Wait for 3 seconds to relogin");
                                // Invoke looks the method up by name, so renaming UDIDLogin would
                                // silently stop this retry. The overlay stays up while the method
                                // waits.
                                this.Invoke("UDIDLogin", 3f);
                            }
                        }
                        else
                        {
                            UISystem.Instance.OnLoadOK(this.gameObject);
                            if (ret.NetError)
                            {
                                UISystem.Instance.CreateMessageBox(
                                    "CommonWindows/Alpha_MsgBox",
                                    (UnityEngine.GameObject layer) =>
                                    {
                                        Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                        msgBoxDialog.Init("http_io", "dialog_sclose");
                                    });
                            }
                            else
                            {
                                UISystem.Instance.CreateMessageBox(
                                    "CommonWindows/Alpha_MsgBox",
                                    (UnityEngine.GameObject layer) =>
                                    {
                                        Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                        msgBoxDialog.setInfoText(ret.ErrorMessage);
                                    });
                            }
                        }
                    });
            }
        }
        else
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
        }
    }

    /// <summary>
    /// Handles the game-server login result. On failure, the loading overlay is removed. On
    /// success, isSetNick decides between fetching user info before loading the update scene and
    /// going to the nickname step.
    /// </summary>
    private void OnLogin(Response ret)
    {
        if (!ret.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            // Only a body whose "type" reads "2" removes the stored game key. The next
            // device-login click then takes the UDIDLogin path instead of reusing the key. Other
            // failures keep the key.
            if (ret.Body != null && ret.Body.Contains("type") && ret.Body["type"].ToString().Equals("2"))
            {
                UserPassportData.deleteLoginGameKey();
                DebugLog.Log("OnLogin Failed -- deleteLoginGameKey");
            }
        }
        else
        {
            string isSetNick = ret.Data["isSetNick"].ToString();
            // int.Parse expects a numeric string. Zero keeps the overlay up while GetUserinfo
            // runs, and OnCheckVersion then loads the update scene or removes the overlay. Any
            // other number removes the overlay and opens the nickname flow.
            if (int.Parse(isSetNick) == 0)
            {
                HttpClient.Instance.Request("user.php?do=GetUserinfo", null, new HttpClient.OnResponse(this.OnCheckVersion));
            }
            else
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                AccountLogin_Register.Flashback(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Account-login button handler. It goes through the same reachability and forced-update gates
    /// as the device button, then picks exactly one branch for master builds or opens the account
    /// layer for passport and SPP builds.
    /// </summary>
    private void OnClickAccountLogin()
    {
        if (!this.isReachable())
        {
            return;
        }
        if (this.m_bForcedUpdate)
        {
            Singleton<OnlineConfig>.Instance.SetUpdateApp();
            return;
        }
        // Master builds pick the first platform flag that matches, in the order below. If none
        // matches and the app is not running in the Windows editor, the click does nothing.
        if (GameClient.Instance.isMaster)
        {
            System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
            dictionary.Add("step", "startMasterLogin");
            // Uses a three-state check. Once initialised, the login opens. While initialisation is
            // pending, which is marked by Uninited, a "game_under_init" notice is shown. Before
            // either, Uninited is set and then initSDK is called, so a second click during init
            // only shows the notice.
            if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC))
            {
                if (UCSDK.Instance.Inited)
                {
                    UCGameSdk.login(false, string.Empty);
                }
                else if (UCSDK.Instance.Uninited)
                {
                    UISystem.Instance.CreateMessageBox(
                        "CommonWindows/Alpha_MsgBox",
                        (UnityEngine.GameObject layer) =>
                        {
                            Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                            msgBoxDialog.Init("game_under_init", "dialog_sclose");
                        });
                }
                else
                {
                    UCSDK.Instance.Uninited = true;
                    UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.cpid, UCConfig.gameid, UCConfig.serverid, UCConfig.servername, UCConfig.enablePayHistory, UCConfig.enableLogout);
                }
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android91))
            {
                // Same three states as above, driven by m_bInitCompleted and m_bInit: log in, show
                // "game under init", or start initialisation. A first click that starts init does
                // not log in, so the player has to click again after init completes.
                if (!P91SDK.m_bInitCompleted)
                {
                    if (P91SDK.m_bInit)
                    {
                        UISystem.Instance.CreateMessageBox(
                            "CommonWindows/Alpha_MsgBox",
                            (UnityEngine.GameObject layer) =>
                            {
                                Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                msgBoxDialog.Init("game_under_init", "dialog_sclose");
                            });
                    }
                    else
                    {
                        P91SDK.Instance.Init();
                    }
                }
                else
                {
                    // The SDK reports 0 on success, and only then does the master-server login
                    // start, with the overlay shown. Any other code removes the overlay.
                    P91SDK.Instance.Login(
                        new CallbackInt(
                            (ret) =>
                            {
                                DebugLog.Log("Should start login now!");
                                if (ret == 0)
                                {
                                    UISystem.Instance.ShowLoading(this.gameObject);
                                    Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                                }
                                else
                                {
                                    UISystem.Instance.OnLoadOK(this.gameObject);
                                }
                            }));
                }
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.XiaoMi))
            {
                if (!XiaoMiSDK.m_bInitCompleted)
                {
                    if (XiaoMiSDK.m_bInit)
                    {
                        UISystem.Instance.CreateMessageBox(
                            "CommonWindows/Alpha_MsgBox",
                            (UnityEngine.GameObject layer) =>
                            {
                                Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                msgBoxDialog.Init("game_under_init", "dialog_sclose");
                            });
                    }
                    else
                    {
                        XiaoMiSDK.Instance.Init();
                    }
                }
                else
                {
                    XiaoMiSDK.Instance.Login(
                        new CallbackInt(
                            (ret) =>
                            {
                                DebugLog.Log("Should start login now!");
                                if (ret == 0)
                                {
                                    UISystem.Instance.ShowLoading(this.gameObject);
                                    Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                                }
                                else
                                {
                                    UISystem.Instance.OnLoadOK(this.gameObject);
                                }
                            }));
                }
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Android360))
            {
                if (!P360SDK.m_bInitCompleted)
                {
                    if (P360SDK.m_bInit)
                    {
                        UISystem.Instance.CreateMessageBox(
                            "CommonWindows/Alpha_MsgBox",
                            (UnityEngine.GameObject layer) =>
                            {
                                Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                msgBoxDialog.Init("game_under_init", "dialog_sclose");
                            });
                    }
                    else
                    {
                        P360SDK.Instance.Init();
                    }
                }
                else
                {
                    // After a logout, this SDK is driven through Logout with the same success
                    // handling, instead of Login.
                    if (P360SDK.isFromLogout)
                    {
                        P360SDK.Instance.Logout(
                            new CallbackInt(
                                (ret) =>
                                {
                                    if (ret == 0)
                                    {
                                        UISystem.Instance.ShowLoading(this.gameObject);
                                        Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                                    }
                                    else
                                    {
                                        UISystem.Instance.OnLoadOK(this.gameObject);
                                    }
                                }));
                    }
                    else
                    {
                        P360SDK.Instance.Login(
                            new CallbackInt(
                                (ret) =>
                                {
                                    DebugLog.Log("Should start login now!");
                                    if (ret == 0)
                                    {
                                        UISystem.Instance.ShowLoading(this.gameObject);
                                        Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                                    }
                                    else
                                    {
                                        UISystem.Instance.OnLoadOK(this.gameObject);
                                    }
                                }));
                    }
                }
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoStore))
            {
                // From here on, each vendor branch follows the pattern where the SDK callback's 0
                // starts Master.Login into OnMasterLogin under the loading overlay, and a non-zero
                // code calls OnLoadOK.
                LenovoSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Oppo))
            {
                OppoSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.BaiduDk))
            {
                BaiduDkSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.WDJ))
            {
                WDJSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.DL))
            {
                DebugLog.Log("downjoy login");
                DownjoySDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
            {
                DebugLog.Log("txwy login");
                // The counter is reset before the call and increased on every callback, so it
                // counts the callbacks since this click.
                TxwySDK.Instance.m_n32LoingCount = 0;
                TxwySDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            TxwySDK.Instance.m_n32LoingCount++;
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Anzhi))
            {
                DebugLog.Log("anzhiSDK 登录");
                AnzhiSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Huawei))
            {
                DebugLog.Log("hwSDK login");
                HuaweiSDK.Instance.Login(
                    new CallbackInt(
                    (ret) =>
                    {
                        if (ret == 0)
                        {
                            UISystem.Instance.ShowLoading(this.gameObject);
                            Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                        }
                        else
                        {
                            UISystem.Instance.OnLoadOK(this.gameObject);
                        }
                    }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Meizu))
            {
                DebugLog.Log("mz login");
                MeizuSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Vivo))
            {
                DebugLog.Log("VivoSDK login");
                VivoSDK.Instance.Login(
                    new CallbackInt(
                        (ret) =>
                        {
                            if (ret == 0)
                            {
                                UISystem.Instance.ShowLoading(this.gameObject);
                                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                            }
                        }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Kudong))
            {
                DebugLog.Log("KudongSDK login");
                KudongSDK.Instance.Login(new CallbackInt((ret) =>
                {
                    if (ret == 0) {
                        UISystem.Instance.ShowLoading(base.gameObject);
                        Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
                        // The server id is sent to the SDK only when one has already been stored.
                        // It is sent right after Master.Login starts, without waiting for its
                        // result.
                        if (UserPassportData.GameServerID != string.Empty)
                        {
                            KudongSDK.Instance.SendServerId(UserPassportData.GameServerID);
                        }
                    }
                    else {
                        UISystem.Instance.OnLoadOK(base.gameObject);
                    }
                }));
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Baidu))
            {
                DebugLog.Log("BaiduSDK login");
                BaiduSDK.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.YXGame))
            {
                DebugLog.Log("YXGameSDK login");
                YXGameSDK.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.LenovoNew))
            {
                DebugLog.Log("LenovoNew login");
                LenovoNewSDK.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Youku))
            {
                DebugLog.Log("LenovoNew login");
                YoukuSDK.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Wellevo))
            {
                Wellevo.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.JallanorEn))
            {
                JallanorSDK.Instance.Login(delegate(int ret)
                {
                    if (ret == 0)
                    {
                        UISystem.Instance.ShowLoading(gameObject);
                        Master.Login(OnMasterLogin);
                        return;
                    }
                    UISystem.Instance.OnLoadOK(gameObject);
                });
            }
            else if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                UISystem.Instance.ShowLoading(this.gameObject);
                Master.Login(new HttpClient.OnResponse(this.OnMasterLogin));
            }
        }
        else
        {
            // Passport and SPP builds open the account-login layer, but only once SPP server info
            // exists. Without it, the click returns without any message.
            if (GameClient.Instance.isPassport || GameClient.Instance.isSpp)
            {
                if (Renbemex.SPP.ServerInfo != null)
                {
                    System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
                    parameters.Add("step", "startSppLogin");
                    UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin");
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Public entry point that receives a token from outside this class. It marks the session as
    /// logged in via SDK, then passes the token to Master.Login and handles the result in
    /// OnMasterLogin.
    /// </summary>
    public void masterLoginCallback(string token)
    {
        DebugLog.Log("masterLoginCallback");
        GameClient.Instance.LogoutBySDK = true;
        Master.Login(new HttpClient.OnResponse(this.OnMasterLogin), token);
    }

    /// <summary>
    /// The PTM callbacks below match on name only. Three have empty bodies, and the logout and pay
    /// handlers only log the info string they receive.
    /// </summary>
    private void PTMInitCallback(string info)
    {
    }

    private void PTMReadFileCallback(string info)
    {
    }

    private void PTMLoginCallback(string info)
    {
    }

    private void PTMLoginOutCallback(string info)
    {
        DebugLog.Log("PTMLoginOutCallback");
        DebugLog.Log("info = " + info);
    }

    private void PTMPayCallback(string info)
    {
        DebugLog.Log("PTMPayCallback");
        DebugLog.Log("info = " + info);
    }

    /// <summary>
    /// Facebook login. It first gets OAuth through RenbemexSDK. A result of 0 shows the overlay and
    /// moves on to LoginGameByFacebook, and any other result shows the "passport_svrerror" box.
    /// </summary>
    private void OnClickFacebookLogin()
    {
        Singleton<RenbemexSDK>.Instance.GetOAuth_Facebook(
            (int retgetoauth) =>
            {
                if (retgetoauth != 0)
                {
                    RenbemexSDK.ShowAlphaMsgBox("passport_svrerror");
                }
                else
                {
                    UISystem.Instance.ShowLoading(this.gameObject);
                    this.LoginGameByFacebook();
                }
            });
    }

    /// <summary>
    /// Handles the master-server login result. After checking for failure, it needs a "current"
    /// entry. New accounts go to the server list, and existing ones log in to the game server and
    /// then reach the nickname step or the update scene.
    /// </summary>
    public void OnMasterLogin(Response ret)
    {
        if (!ret.Success)
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            // A network failure shows the generic "http_io" message, while a server-side failure
            // shows the server's ErrorMessage text instead.
            if (ret.NetError)
            {
                UISystem.Instance.CreateMessageBox(
                    "CommonWindows/Alpha_MsgBox",
                    (UnityEngine.GameObject layer) =>
                    {
                        Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                        msgBoxDialog.Init("http_io", "dialog_sclose");
                    });
                return;
            }
            UISystem.Instance.CreateMessageBox(
                "CommonWindows/Alpha_MsgBox",
                (UnityEngine.GameObject layer) =>
                {
                    Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                    msgBoxDialog.Init(string.Empty, "dialog_sclose");
                    msgBoxDialog.setInfoText(ret.ErrorMessage);
                });
        }
        else
        {
            DebugLog.Log(ret.Data.ToJson());
            // Without "current", the response is treated as unusable and the generic network
            // message is shown.
            if (!ret.Data.Contains("current"))
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                UISystem.Instance.CreateMessageBox(
                    "CommonWindows/Alpha_MsgBox",
                    (UnityEngine.GameObject layer) =>
                    {
                        Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                        msgBoxDialog.Init("http_io", "dialog_sclose");
                    });
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }
            // The cast needs a JSON boolean here. A new account opens the server list, initialised
            // for master mode, with Master.currentServer's GS_ID preselected, and no game-server
            // login happens.
            if ((bool)ret.Data["new"])
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                UISystem.Instance.CreateLayer(
                    "LoginRegister/AccountLogin/AccountLogin_ServerList",
                    (UnityEngine.GameObject layer) =>
                    {
                        AccountLogin_ServerList list = layer.GetComponent<AccountLogin_ServerList>();
                        list.MasterInit();
                        list.SetSelect(Master.currentServer["GS_ID"].ToString());
                    });
                return;
            }
            // The TD account is set only when cached login details exist, using the cached uid,
            // user name and server id.
            if (UserPassportData.haveLoginCache())
            {
                Singleton<SDKManager>.Instance.SetTDAccount(UserPassportData.Uid, UserPassportData.UserName, UserPassportData.GameServerID);
            }
            // Game-server login for an existing master account. The nickname check below reads the
            // outer master response captured by this closure, not retMpLogin.
            GameServerLogin.Login(
                new HttpClient.OnResponse((Response retMpLogin) =>
                {
                    if (!retMpLogin.Success)
                    {
                        UISystem.Instance.OnLoadOK(this.gameObject);
                        UISystem.Instance.CreateMessageBox(
                            "CommonWindows/Alpha_MsgBox",
                            (UnityEngine.GameObject layer) =>
                            {
                                Alpha_MsgBox msgBoxDialog = layer.GetComponent<Alpha_MsgBox>();
                                msgBoxDialog.Init("http_io", "dialog_sclose");
                            });
                        return;
                    }
                    System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
                    dictionary.Add("step", "masterLoginSuccess");
                    // Only an "isSetNick" of exactly 1 goes to the nickname flow. A missing key or
                    // any other number leads to the user-info request.
                    if (ret.Data.Contains("isSetNick") && int.Parse(ret.Data["isSetNick"].ToString()) == 1)
                    {
                        UISystem.Instance.OnLoadOK(this.gameObject);
                        AccountLogin_Register.Flashback(this.gameObject);
                        return;
                    }
                    // The update scene loads only after user info has been fetched. Until then the
                    // overlay stays up, and a failure removes it and shows "http_io".
                    HttpClient.Instance.Request(
                        "user.php?do=GetUserinfo&OpenCardChip=1", 
                        null, 
                        delegate(Response retInfo)
                        {
                            if (retInfo.Success)
                            {
                                GameClient.Instance.LoadScene("update");
                            }
                            else
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                                RenbemexSDK.ShowAlphaMsgBox("http_io");
                            }
                        });
                }));
        }
    }

    /// <summary>
    /// Logs in to the game with Facebook. If the SDK reports success but no login game key is
    /// stored yet, it checks again every three seconds by name via Invoke. Once the key exists, it
    /// runs the game-server login into OnLogin.
    /// </summary>
    private void LoginGameByFacebook()
    {
        Singleton<RenbemexSDK>.Instance.LoginGameByFacebook(
            (int ret) =>
            {
                if (ret == 0)
                {
                    if (!UserPassportData.hasLoginGameKey())
                    {
                        // Each retry calls the SDK login again, so this repeats for as long as
                        // success keeps arriving without a key.
                        this.Invoke("LoginGameByFacebook", 3f);
                    }
                    else
                    {
                        UISystem.Instance.ShowLoading(this.gameObject);
                        GameServerLogin.Login(new HttpClient.OnResponse(this.OnLogin));
                    }
                }
                else
                {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                }
            });
    }

    /// <summary>
    /// VK login with the same key-wait loop as the Facebook path. Unlike that path, it shows no
    /// loading overlay before calling GameServerLogin.Login.
    /// </summary>
    private void OnClickVKLogin()
    {
        Singleton<RenbemexSDK>.Instance.LoginGameByVK(
            (int ret) =>
            {
                if (ret == 0)
                {
                    if (!UserPassportData.hasLoginGameKey())
                    {
                        // The retry re-runs this handler by name, which starts the whole VK SDK
                        // login again three seconds later.
                        this.Invoke("OnClickVKLogin", 3f);
                    }
                    else
                    {
                        GameServerLogin.Login(new HttpClient.OnResponse(this.OnLogin));
                    }
                }
                else
                {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                }
            });
    }

    /// <summary>
    /// Final step after GetUserinfo in OnLogin. On success, the "update" scene loads and the
    /// overlay is left in place. On failure, only the overlay is removed.
    /// </summary>
    private void OnCheckVersion(Response ret)
    {
        if (ret.Success)
        {
            GameClient.Instance.LoadScene("update");
        }
        else
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
        }
    }

    /// <summary>
    /// Shows the service terms loaded from "Language/service_chs" when the "loginedGame" preference
    /// is missing. It returns true at once, so the caller knows the dialog will decide what happens
    /// next.
    /// </summary>
    private bool ShowMetroPrivacy()
    {
        if (!UnityEngine.PlayerPrefs.HasKey("loginedGame"))
        {
            string serviceRes = "Language/service_chs";
            ResourceSystem.Load(
                serviceRes,
                (UnityEngine.Object asset)=>
                {
                    UnityEngine.TextAsset htmlTxt = asset as UnityEngine.TextAsset;
                    string htmlStr = htmlTxt.text;
                    // The text is copied into htmlStr before the TextAsset is unloaded, so the
                    // dialog does not depend on the asset.
                    UnityEngine.Resources.UnloadAsset(htmlTxt);
                    UISystem.Instance.CreateMessageBox(
                        "CommonWindows/Agree_Cancel_HtmlMsgBox",
                        (UnityEngine.GameObject layer) =>
                        {
                            Agree_Cancel_HtmlMsgBox msgBox = layer.GetComponent<Agree_Cancel_HtmlMsgBox>();
                            msgBox.Init(htmlStr);
                            msgBox.SetCallback(
                                (int ret) =>
                                {
                                    // Agreeing runs UDIDLogin, and any other answer quits the
                                    // application. No preference is written here, so the dialog
                                    // shows again on every call while "loginedGame" is missing.
                                    if (ret == 1)
                                    {
                                        this.UDIDLogin();
                                        return;
                                    }
                                    UnityEngine.Application.Quit();
                                });
                        });
                });
            // Loading and the dialog are asynchronous. True only means a dialog is on its way, not
            // that the player agreed.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Age-policy variant of the privacy prompt. Agreeing stores "loginedGame", so later calls
    /// return false and skip the dialog, and then it runs UDIDLogin. Declining quits.
    /// </summary>
    private bool ShowWP8Privacy()
    {
        if (!UnityEngine.PlayerPrefs.HasKey("loginedGame"))
        {
            UISystem.Instance.CreateMessageBox(
                "CommonWindows/Agree_Cancel_MsgBox",
                (UnityEngine.GameObject layer) =>
                {
                    Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    msgBox.Init("policy_age");
                    msgBox.SetCallback(
                        (int ret) =>
                        {
                            if (ret == 1)
                            {
                                UnityEngine.PlayerPrefs.SetString("loginedGame", "true");
                                UDIDLogin();
                                return;
                            }
                            UnityEngine.Application.Quit();
                        });
                });
            return true;
        }
        return false;
    }

    private bool ShowPrivacy()
    {
        // Because this returns false, OnNextTimeClick goes straight to UDIDLogin.
        return false;
    }

    /// <summary>
    /// The server-switch panel is hidden first and shown again only when running in the Windows
    /// editor.
    /// </summary>
    private void ServerSwitchInit()
    {
        this.m_pobjServerSwitch.SetActive(false);
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
        {
            this.m_pobjServerSwitch.SetActive(true);
        }
    }

    /// <summary>
    /// Handler for one of the server-switch toggles. Unchecked events return at once, so only the
    /// newly selected toggle applies its settings.
    /// </summary>
    private void OnActivateWP(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateWP");
        this.ClearPlayerPrefs();
        // The GameClient fields must be set before Renbemex.SPP.Init, because Init is given these
        // same values and the login entry is forced to SPP.
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://wspp.game-portal.example/";
        GameClient.Instance.m_strGameName = "HXHY_WP8_CHS";
        GameClient.Instance.m_strOrigin = "WP8";
        GameClient.Instance.m_strClientType = "wp8";
        GameClient.Instance.m_strLanguage = "chs";
        GameClient.Instance.m_strLocale = "ZH_CN_HY";
        // Reinitialises SPP with the values just written and the device's UDID.
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// English Android preset for the server switch. Like the other toggle handlers, it clears
    /// preferences, rewrites the SPP settings and then calls Init.
    /// </summary>
    private void OnActivateEN(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateEN");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://203.0.113.10/spp/";
        GameClient.Instance.m_strGameName = "HXHY_DROID_EN";
        GameClient.Instance.m_strOrigin = "ANDROID";
        GameClient.Instance.m_strClientType = "android";
        GameClient.Instance.m_strLanguage = "en";
        GameClient.Instance.m_strLocale = "EN";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// English test preset. It uses the same name for game name, origin and client type, with
    /// locale "EN_HY".
    /// </summary>
    private void OnActivateENTEST(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateENTEST");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://test.spp.publisher.example/";
        GameClient.Instance.m_strGameName = "HXHY_EN_TEST";
        GameClient.Instance.m_strOrigin = "HXHY_EN_TEST";
        GameClient.Instance.m_strClientType = "HXHY_EN_TEST";
        GameClient.Instance.m_strLanguage = "en";
        GameClient.Instance.m_strLocale = "EN_HY";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// Local PC preset. It reuses the "wp8" client settings and Chinese locale and points the
    /// passport login at a local server.
    /// </summary>
    private void OnActivatePC(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivatePC");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://localhost:8077/";
        GameClient.Instance.m_strGameName = "HXHY_WP8_CHS";
        GameClient.Instance.m_strOrigin = "WP8";
        GameClient.Instance.m_strClientType = "wp8";
        GameClient.Instance.m_strLanguage = "chs";
        GameClient.Instance.m_strLocale = "ZH_CN_HY";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// Chinese Android/iOS preset that uses the "android" client type.
    /// </summary>
    private void OnActivateAndroidiOS(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateAndroidiOS");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://spp.game-portal.example/";
        GameClient.Instance.m_strGameName = "HXHY_DROID_CHS";
        GameClient.Instance.m_strOrigin = "ANDROID";
        GameClient.Instance.m_strClientType = "android";
        GameClient.Instance.m_strLanguage = "chs";
        GameClient.Instance.m_strLocale = "ZH_CN_HY";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// English test preset. It shares its game name and locale with OnActivateEN but uses a
    /// different origin and client type.
    /// </summary>
    private void OnActivateTest(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateTest");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://203.0.113.10/spp/";
        GameClient.Instance.m_strGameName = "HXHY_DROID_EN";
        GameClient.Instance.m_strOrigin = "ANDROID_VELRETO_EN";
        GameClient.Instance.m_strClientType = "ANDROID_VELRETO_EN";
        GameClient.Instance.m_strLanguage = "en";
        GameClient.Instance.m_strLocale = "EN";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// Preset for a self-hosted test server, with game name "CARD-HYRZ-TEST" and the "wp8" client
    /// settings.
    /// </summary>
    private void OnActivateTestSelfSvr(bool bChecked)
    {
        if (!bChecked)
        {
            return;
        }
        DebugLog.Log("OnActivateTestSelfSvr");
        this.ClearPlayerPrefs();
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Spp;
        GameClient.Instance.m_strPassPortLoginURL = "http://192.168.1.222/master/";
        GameClient.Instance.m_strGameName = "CARD-HYRZ-TEST";
        GameClient.Instance.m_strOrigin = "WP8";
        GameClient.Instance.m_strClientType = "wp8";
        GameClient.Instance.m_strLanguage = "chs";
        GameClient.Instance.m_strLocale = "ZH_CN_HY";
        Renbemex.SPP.Init(
            GameClient.Instance.m_strPassPortLoginURL,
            GameClient.Instance.UDID,
            GameClient.Instance.m_strClientType,
            GameClient.Instance.m_strGameName,
            GameClient.Instance.m_strLocale,
            GameClient.Instance.m_strOrigin);
    }

    /// <summary>
    /// Called by every server-switch toggle before new settings are applied. The first call after
    /// construction only clears isInitSelectServer and keeps the preferences. Every later call
    /// removes all stored preferences, so login keys and cached accounts from the previous server
    /// are gone.
    /// </summary>
    private void ClearPlayerPrefs()
    {
        if (this.isInitSelectServer)
        {
            this.isInitSelectServer = false;
            return;
        }
        // DeleteAll removes every stored key, including the names in the list below.
        UnityEngine.PlayerPrefs.DeleteAll();
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>
        {
        "AccountLoginName",
        "loginedGame",
        "PassPort",
        "Master_User",
        "Master_Server",
        "SPP_User",
        "PlayTestSeleted",
        "loginedGame"
        };

        foreach (string k in list)
        {
            UnityEngine.PlayerPrefs.DeleteKey(k);
        }
    }

    /// <summary>
    /// Sets both button backgrounds to "login_bk", the same sprites Start_ sets once SPP server
    /// info is present.
    /// </summary>
    private void OnGetServerList()
    {
        this.m_spriteUIID.spriteName = "login_bk";
        this.m_spriteAccount.spriteName = "login_bk";
    }
}
