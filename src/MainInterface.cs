/*
 * Runs the main hub screen. On load it resizes the button tags for the English build and spawns
 * the 3D background scene with its camera and light controller. Unless running a local test, it
 * then sends a batch of user-data and HTTP requests whose callbacks pass through CheckRet, which
 * counts down m_n32RequestCount and finishes the load at zero. For the five hub areas, a button
 * either tweens the 3D camera to an area-specific point and opens that area's layer when the tween
 * ends, or opens the layer directly when camera movement is off. The static fields m_This,
 * m_2dCamera, m_3dCamera and m_btnType carry state to the static back handler, which tweens the
 * camera home and re-enables the 2D camera.
 */
using UnityEngine;

using LitJson;
using System;

public class MainInterface : MonoBehaviour
{
    /// <summary>
    /// OnLoad indexes entries 0 to 4 without checks in the English build, so all five must be
    /// assigned in the inspector.
    /// </summary>
    public GameObject[] buttonTag = new GameObject[5];

    /// <summary>
    /// Responses still awaited from the initial login batch. AfterLogin sets it to 9 and CheckRet
    /// decrements it until the load completes. OnRefresh re-requests user info only while it is
    /// zero or below, which is before AfterLogin runs or after the countdown has finished.
    /// </summary>
    int m_n32RequestCount = 0;

    // Activity
    bool m_bActivity = false;

    public GameObject m_objUserSignAwardInterfacePrefab;

    /// <summary>
    /// Activity payload stored by OnGetActivity. After the load completes, Update hands it to
    /// ActivityInterface once. It stays null if the activity request never succeeded.
    /// </summary>
    JsonData m_JsActivitys = null;
    /// <summary>
    /// Server time taken from the activity response, or the local clock when that response carried
    /// none.
    /// </summary>
    DateTime m_ServerTime;

    public GameObject m_pobjBackground;

    public ChatHints m_pobjChatHints = null;

    public GameObject m_pobjRechargePanel = null;

    public GameObject m_pobjRechargeDailyPanel = null;

    public GameObject m_objCDAwardRegion;

    /// <summary>
    /// Recomputed by OnGetWelfare: true when some level-welfare entry is unclaimed and its level
    /// requirement is met.
    /// </summary>
    public bool m_bGetLevelWelfare = false;

    /// <summary>
    /// Recomputed by OnGetWelfare: true when some pay-welfare entry has Get equal to 1.
    /// </summary>
    public bool m_bGetPayWelfare = false;

    public GameObject m_pobjStrengthenCloud;

    public GameObject m_pobjPvpCloud;

    public GameObject m_pobjMuseCloud;

    /// <summary>
    /// At most one award notice lives under m_objCDAwardRegion, because OnGetGameAward destroys the
    /// previous one before loading a new one.
    /// </summary>
    private GameObject m_objCDAward;
    GameObject m_objCDSginAward;

    /// <summary>
    /// Set when the request countdown first completes. After that, CheckRet stops decrementing and
    /// never re-triggers the load-complete steps.
    /// </summary>
    private bool m_bStart = false;
    /// <summary>
    /// Non-null while the gift firework is active, which blocks OnClickGift from spawning another.
    /// The effect's finish callback clears it.
    /// </summary>
    Effect m_pobjGiftEffect = null;

    /// <summary>
    /// Root of the instantiated background scene; null means it is not loaded. OnHide destroys it
    /// and OnRefresh reloads it when it is null.
    /// </summary>
    private GameObject m_pobjBackgroundCamera = null;

    /// <summary>
    /// When true, area buttons tween the 3D camera before opening their layer. OnLoad sets it to
    /// the inverse of UserSettings.D3CameraMoving.
    /// </summary>
    public bool IsCameraMove
    {
        get { return beCameraMove; }
    }
    private bool beCameraMove = true;
    /// <summary>
    /// Sentinel meaning "no target". OnLoad sets it to Vector3.zero minus 100000 on each axis,
    /// giving (-100000, -100000, -100000), which HandleInput compares against m_targetPos.
    /// </summary>
    Vector3 m_invalidPos;
    Vector3 m_cameraInitPos;
    Quaternion m_cameraInitRot;
    private Vector3 m_targetPos;
    /// <summary>
    /// True while HandleInput is returning the camera to its initial pose. While it is set, new
    /// left-click picks are ignored.
    /// </summary>
    private bool m_bCameraBack;
    /// <summary>
    /// The hub GameObject, used by the static OnBackButton as the tween event receiver. It is
    /// assigned only inside OnRefresh's background-load callback.
    /// </summary>
    public static GameObject m_This;
    public static Camera m_2dCamera;
    public static Camera m_3dCamera;
    /// <summary>
    /// Hub area chosen by the last camera-moving click; Null means none. It is static so the static
    /// OnBackButton can read it when picking the tween start point.
    /// </summary>
    private enum BtnType
    {
        Society,
        Missson,
        Atheletics,
        Scroll,
        Strength,
        Null,
    }
    private static BtnType m_btnType = BtnType.Null;
    public LightControl m_objLightScript;

    /// <summary>
    /// UI load entry point. It hides the loading indicator, stores a login flag in PlayerPrefs,
    /// resolves the 2D camera, starts the async background load and, outside local test, sends the
    /// login requests. Load completion is reported later by CheckRet through
    /// UISystem.Instance.OnLoadOK.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op)
    {
        UISystem.Instance.HideLoading();

        if (GameClient.Instance.m_strLanguage.Equals("en"))
        {
            // In the English build, each of the five tags gets its child sprite scaled to 164x75
            // and its collider resized to 120x99.
            for (int i = 0; i < 5; i++)
            {
                UISprite label = buttonTag[i].GetComponentInChildren<UISprite>();
                label.transform.localScale = new Vector3(164, 75, 1);

                BoxCollider boxCollider = buttonTag[i].GetComponent<BoxCollider>();
                boxCollider.size = new Vector3(120, 99, 1);
            }
        }

        PlayerPrefs.SetString("loginedGame", "true");
        PlayerPrefs.Save();
        // The setting is inverted, so a true D3CameraMoving makes buttons open layers directly
        // without tweening.
        beCameraMove = !UserSettings.D3CameraMoving;
        m_2dCamera = UISystem.Instance.uiRoot.GetComponentInChildren<Camera>();
        // The load is asynchronous, so the camera rest pose, the sentinel and m_objLightScript
        // exist only after this delegate runs. That is why the light handlers null-check
        // m_objLightScript.
        ResourceSystem.Load("Effects/Scene_Main/Main", delegate(UnityEngine.Object asset)
        {
            GameObject model = GameObject.Instantiate(asset) as GameObject;
            m_pobjBackgroundCamera = model;
            model.transform.parent = m_pobjBackground.transform;
            m_3dCamera = model.GetComponentInChildren<Camera>();
            m_invalidPos = Vector3.zero - Vector3.one * 100000;
            m_cameraInitPos = model.transform.position;
            m_cameraInitRot = model.transform.rotation;
            // Starting with the target set to the sentinel means HandleInput does not move the
            // camera until a TargetSphere is clicked.
            m_targetPos = m_invalidPos;
            m_bCameraBack = false;
            m_objLightScript = model.GetComponent<LightControl>();
        });

        // In local-test mode nothing is requested here; OnTestLogin calls AfterLogin instead.
        if (!GameClient.Instance.IsLocalTest)
        {
            DebugLog.Log("GameClient.Instance.IsLocalTest");
            AfterLogin();
        }

        // The flag is left set on the load operation. CheckRet calls OnLoadOK once every counted
        // response has arrived.
        op.bInLoading = true;

        AudioSystem.PlayMainSound();
    }

    /// <summary>
    /// The first-recharge panel shows only when user info exists and hadCharged is false; with no
    /// user info it is hidden.
    /// </summary>
    void OnChargeChanged()
    {
        bool isShow = false;

        if (UserData.Instance.Info != null)
        {
            isShow = !UserData.Instance.Info.hadCharged;
        }

        m_pobjRechargePanel.SetActive(isShow);
    }

    /// <summary>
    /// Same rule as OnChargeChanged, using the daily-charge flag and the daily panel.
    /// </summary>
    void OnDailyChargeChanged()
    {
        bool isShow = false;
        if (UserData.Instance.Info != null)
        {
            isShow = !UserData.Instance.Info.hadDailyCharged;
        }
        m_pobjRechargeDailyPanel.SetActive(isShow);
    }

    /// <summary>
    /// Invoked by name as the tween finish callback set in OnBackButton, so renaming it breaks that
    /// callback. If the camera is already on it returns early; otherwise it enables the camera with
    /// a culling mask that has only bit 25 set.
    /// </summary>
    void Open2DCamera()
    {
        if (MainInterface.m_2dCamera.enabled == true)
        {
            return;
        }
        MainInterface.m_2dCamera.enabled = true;
        MainInterface.m_2dCamera.cullingMask = 1 << 25;
    }
    /// <summary>
    /// Turns the UI camera off and clears its mask so it renders nothing while the 3D camera
    /// tweens. It is paired with Open2DCamera on the way back.
    /// </summary>
    public static void Close2DCamera()
    {
        if (MainInterface.m_2dCamera.enabled == false)
        {
            return;
        }
        MainInterface.m_2dCamera.enabled = false;
        MainInterface.m_2dCamera.cullingMask = 0;
    }
    /// <summary>
    /// Shuts chat and destroys the background scene. When the scene is already gone it returns
    /// before CloseCampaign.
    /// </summary>
    void OnHide()
    {
        ChatUI.Shutdown();
        if (m_pobjBackgroundCamera == null)
            return;
        GameObject.Destroy(m_pobjBackgroundCamera);
        m_pobjBackgroundCamera = null;
        CloseCampaign();
    }
    /// <summary>
    /// Static back handler. It tweens the 3D camera over 0.4 seconds to the hub rest point,
    /// starting from the point for the area in m_btnType, then calls Open2DCamera on m_This. It
    /// needs m_3dCamera loaded and m_This assigned. For Null, no start point is assigned here.
    /// </summary>
    public static void OnBackButton()
    {
        MainInterface.Close2DCamera();
        // This end point equals itwFrom in D3CameraItweenMoving, so the forward and back tweens
        // mirror each other for each area.
        TweenPosition tp = TweenPosition.Begin(m_3dCamera.gameObject, 0.4f, new Vector3(-1234.391f, -59.64496f, -0.2527487f));
        tp.eventReceiver = m_This;
        tp.callWhenFinished = "Open2DCamera";
        if (m_btnType == BtnType.Scroll)
        {
            tp.from = new Vector3(-919.3007f, -45.33807f, 10.88845f);
        }
        else if (m_btnType == BtnType.Society)
        {
            tp.from = new Vector3(-955.8972f, -82.02431f, 36.16009f);
        }
        else if (m_btnType == BtnType.Strength)
        {
            tp.from = new Vector3(-956.7405f, -57.73211f, -27.74581f);
        }
        else if (m_btnType == BtnType.Atheletics)
        {
            tp.to = new Vector3(-1234.391f, -59.64496f, -0.2527487f);
            tp.from = new Vector3(-938.4852f, -62.98739f, 72.54105f);
        }
        else if (m_btnType == BtnType.Missson)
        {
            tp.to = new Vector3(-1234.391f, -59.64496f, -0.2527487f);
            tp.from = new Vector3(-911.5399f, -48.47116f, -64.96185f);
        }
    }

    /// <summary>
    /// Runs when the hub is shown again. It requests GC, raises the EnterMainUI guide event,
    /// re-requests user info unless the countdown is pending, and starts the cloud fade. If the
    /// background still exists it returns early, which also skips CloseCampaign and the
    /// CloseAwardBox broadcast below.
    /// </summary>
    void OnRefresh(UISystem.LoadOperation op)
    {

        GameClient.Instance.GC();
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMainUI);

        if (m_n32RequestCount <= 0)
        {
            UserData.Instance.RequestUserInfo();
        }
        HideCloud();
        if (m_pobjBackgroundCamera != null)
            return;
        ResourceSystem.Load("Effects/Scene_Main/Main", delegate(UnityEngine.Object asset)
        {
            GameObject model = GameObject.Instantiate(asset) as GameObject;
            m_pobjBackgroundCamera = model;
            model.transform.parent = m_pobjBackground.transform;
            m_3dCamera = model.GetComponentInChildren<Camera>();
            // This is the only place m_This is set, so OnBackButton's tween receiver depends on
            // this reload path having run.
            m_This = this.gameObject;
            m_objLightScript = model.GetComponent<LightControl>();
        });
        CloseCampaign();
        // DontRequireReceiver keeps the broadcast from erroring when no child implements
        // CloseAwardBox.
        this.gameObject.BroadcastMessage("CloseAwardBox", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Chat is shut down here as well as in OnHide, so it also closes when the hub is destroyed
    /// without first being hidden.
    /// </summary>
    void OnDestroy()
    {
        ChatUI.Shutdown();
    }

    /// <summary>
    /// Shows the loading indicator and sends the login batch: six UserData requests plus the
    /// activity, welfare and background requests. On one master platform it also sends the UID
    /// request. Responses that call CheckRet count toward the countdown.
    /// </summary>
    void AfterLogin()
    {
        UISystem.Instance.ShowLoading(gameObject);

        UserData.Instance.RequestUserInfo();
        UserData.Instance.RequestThieves();
        UserData.Instance.RequestLegion();
        UserData.Instance.RequestUserCardGroup();
        UserData.Instance.RequestUserCards();
        UserData.Instance.RequestUserRunes();

        HttpClient.Instance.Request("activity.php?do=ActivityInfo",
            null, OnGetActivity);
        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, OnAckGetWelfare);
        HttpClient.Instance.Request("user.php?do=GetBackGround", null, OnGetBackGround);
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell))
        {
            sendUid();
        }

        // The countdown is set after all requests are issued; CheckRet decrements it once per
        // counted response.
        m_n32RequestCount = 9;
        System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("step", "mainui");
        // 前端登陆成功
    }

    /// <summary>
    /// Posts hallOpen=true to the user-info endpoint; OnAckUserinfo handles the reply.
    /// </summary>
    private void sendUid()
    {
        WWWForm form = new WWWForm();
        form.AddField("hallOpen", "true");

        HttpClient.Instance.Request("user.php?do=GetUserinfo&OpenCardChip=1", form,
            OnAckUserinfo);
    }

    /// <summary>
    /// On success, and only outside the Windows editor on that platform, passes the player UID to
    /// the platform SDK.
    /// </summary>
    private void OnAckUserinfo(Response ret)
    {
        if (!ret.Success)
        {
            return;
        }
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Rodcell))
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                Rodcell.Instance.SendServerId(UserData.Instance.Info.UID);
            }
        }
    }

    void OnTestLogin()
    {
        AfterLogin();
    }

    /// <summary>
    /// Logs the payload, then, on success with an actStatus status other than "0", replaces the
    /// award notice and initialises it with the full response data.
    /// </summary>
    void OnGetGameAward(Response ret)
    {
        DebugLog.Log(ret.Data.ToJson());
        if (ret.Success)
        {
            if (ret.Data["actStatus"]["status"].ToString() != "0")
            {
                if (m_objCDAward != null)
                {
                    Destroy(m_objCDAward);
                    m_objCDAward = null;
                }
                // The load is async, so the callback re-reads m_objCDAward and parents the new
                // instance under the award region at unit scale and origin.
                ResourceSystem.Load("GUI/MainInterface/CDAwardNotice", delegate(UnityEngine.Object prefab)
                {
                    this.m_objCDAward = GameObject.Instantiate(prefab) as GameObject;
                    m_objCDAward.transform.parent = m_objCDAwardRegion.transform;
                    m_objCDAward.transform.localScale = Vector3.one;
                    m_objCDAward.transform.localPosition = Vector3.zero;
                    ShowCDAward show = m_objCDAward.GetComponent<ShowCDAward>();
                    show.Init(ret.Data);
                });
            }
        }
    }

    /// <summary>
    /// Public entry that requests the free-card status; OnGetFreeCardStatus handles the reply.
    /// </summary>
    public void GetFreeCardStatus()
    {
        HttpClient.Instance.Request("freecard.php?do=CheckStatus", null, OnGetFreeCardStatus);
    }

    /// <summary>
    /// Broadcasts CreateFreeCardLabel if key "2" or key "3" holds "0", otherwise
    /// DestroyFreeCardLabel. For example, {"2":1,"3":0} creates the label and {"2":1,"3":1}
    /// destroys it. Nothing is broadcast on failure.
    /// </summary>
    void OnGetFreeCardStatus(Response ret)
    {
        if (ret.Success)
        {
            if (ret.Data["2"].ToString().Equals("0") || ret.Data["3"].ToString().Equals("0"))
            {
                UISystem.Instance.BroadcastMessage("CreateFreeCardLabel");
            }
            else
            {
                UISystem.Instance.BroadcastMessage("DestroyFreeCardLabel");
            }
        }
    }

    void GetWelfare()
    {
        HttpClient.Instance.Request("shop.php?do=GetWelfare", null, OnGetWelfare);
    }

    /// <summary>
    /// Resets both welfare flags and recomputes them. For example, at player level 12, level
    /// entries [{Level:10},{Level:15},{Level:5,Get:1}] set the level flag through the first entry:
    /// the second is above level and the third is already claimed. Either flag true broadcasts
    /// CreateWelfareLabel, otherwise DestroyWelfareLabel.
    /// </summary>
    void OnGetWelfare(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            return;
        }

        DebugLog.Log(ret.ToJson());
        JsonData JSPayWelfare = ret.Data["PayWelfare"];
        JsonData JSLevelWelfare = ret.Data["LevelWelfare"];

        m_bGetPayWelfare = false;
        m_bGetLevelWelfare = false;
        for (int i = 0; i < JSPayWelfare.Count; i++)
        {
            if (JSPayWelfare[i]["Get"].Equals((JsonData)1))
            {
                m_bGetPayWelfare = true;
            }
        }

        for (int i = 0; i < JSLevelWelfare.Count; i++)
        {
            // An entry without a Get key counts as unclaimed; its Level is parsed from text and
            // compared with the player's level.
            if (!JSLevelWelfare[i].Contains("Get") &&
                int.Parse(JSLevelWelfare[i]["Level"].ToString()) <= UserData.Instance.Info.Level)
            {
                m_bGetLevelWelfare = true;
            }
        }

        if (m_bGetPayWelfare || m_bGetLevelWelfare)
        {
            UISystem.Instance.BroadcastMessage("CreateWelfareLabel");
        }
        else
        {
            UISystem.Instance.BroadcastMessage("DestroyWelfareLabel");
        }
    }
    /// <summary>
    /// On success it starts periodic user-info polling, connects the message handler outside the
    /// editor or when the TCP flag is set, and sends role data to one platform SDK at most once,
    /// guarded by UCConfig.haveSentLoginData. It also checks online-reward, free-card and welfare
    /// state and shows locked-area clouds. CheckRet runs whether or not the request succeeded.
    /// </summary>
    void OnGetUserInfo(Response ret)
    {
        if (ret.Success)
        {
            // 开始定时请求用户信息
            UserData.Instance.StartRequestUserInfo();

            if (!(Application.isEditor) || GameClient.Instance.m_bConnectTcp)
            {
                Singleton<MsgHandler>.Instance.Connect();
            }

            RenbemexSDK.ShareData();
            if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.UC) && !UCConfig.haveSentLoginData)
            {
                UCGameSdk.notifyZone(UserPassportData.ServerName, UserData.Instance.Info.UID,
                                     UserData.Instance.Info.NickName);
                JsonData jsUcData = new JsonData();
                jsUcData["roleId"] = UserData.Instance.Info.UID;
                jsUcData["roleName"] = UserData.Instance.Info.NickName;
                jsUcData["roleLevel"] = UserData.Instance.Info.Level;
                jsUcData["serverId"] = UserPassportData.GameServerID;
                jsUcData["serverName"] = UserPassportData.ServerName;

                string loginGameRoleData = jsUcData.ToJson();
                UCGameSdk.submitExtendData("loginGameRole", loginGameRoleData);
                UCConfig.haveSentLoginData = true;
            }

            if (FunctionCtlSystem.m_objLanguageTable != null && FunctionCtlSystem.m_objLanguageTable.Contains("gameaward"))
            {
                // The "gameaward" language-table entry is parsed as an integer, and any non-zero
                // value enables the online-reward status request.
                bool start = int.Parse(FunctionCtlSystem.m_objLanguageTable["gameaward"].ToString()) == 0 ? false : true;
                if (start)
                {
                    HttpClient.Instance.Request("onlineReward.php?do=GetCurStatus",
                    null, OnGetGameAward);
                }
            }

            GetFreeCardStatus();

            // Welfare is refreshed only on these two master platforms.
            if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY)
                || GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.IOS_TXWY))
            {
                GetWelfare();
            }

            ShowCloud();
        }
        CheckRet(ret);
    }

    /// <summary>
    /// Reply handlers that only count toward the load countdown.
    /// </summary>
    void OnGetThieves(Response ret)
    {
        CheckRet(ret);
    }

    void OnGetBackGround(Response ret)
    {
        if (ret.Success)
        {
        }
        CheckRet(ret);
    }

    /// <summary>
    /// CheckRet runs first, so the countdown can finish and set m_bActivity in this very call. The
    /// data is still stored before Update can read the flag, because the rest of this method runs
    /// before the next frame.
    /// </summary>
    void OnGetActivity(Response ret)
    {
        CheckRet(ret);

        if (ret.Success)
        {
            m_JsActivitys = ret.Data;
            if (ret.IsServerTime)
            {
                m_ServerTime = ret.ServerTime;
            }
            else
            {
                m_ServerTime = DateTime.Now;
            }
            // Shares the resolved time globally through GameClient.
            GameClient.Instance.ServerTime = m_ServerTime;
        }
    }
    void OnGetUserLegion(Response ret)
    {
        CheckRet(ret);
    }

    void OnGUIRecharge()
    {
        PayCenter.Open();
    }

    /// <summary>
    /// Counts toward the load countdown, then hands the welfare reply to UserData.
    /// </summary>
    void OnAckGetWelfare(Response ret)
    {
        CheckRet(ret);
        UserData.Instance.OnAckGetWelfare(ret);
    }

    /// <summary>
    /// Calls the toolbar SDK on every response. Before m_bStart is set it decrements the countdown,
    /// so with the count set to 9 the ninth counted response completes the load. Completion reports
    /// OnLoadOK, arms m_bActivity for Update and sets m_bStart. The guide is initialised only when
    /// user info has already arrived.
    /// </summary>
    void CheckRet(Response ret)
    {
        SdkConector_91ios.NdShowToolBar(1);
        if (!m_bStart)
        {
            m_n32RequestCount--;
            if (m_n32RequestCount <= 0)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                m_bActivity = true;
                m_bStart = true;

                if (UserData.Instance.Info != null)
                {
                    Singleton<GuideSystem>.Instance.InitGuideData();
                    Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterMainUI);
                    HideCloud();
                }
            }
        }

        if (ret.Success)
        {

        }
    }

    /// <summary>
    /// Static flag exposed through S_IsCompletionFlash; it is read and written only through these
    /// two members here.
    /// </summary>
    public static bool s_IsCompletionFlash = true;
    public static bool S_IsCompletionFlash()
    {
        return s_IsCompletionFlash;
    }
    /// <summary>
    /// Counted reply handlers for the card group, card and rune requests.
    /// </summary>
    void OnGetUserCardGroup(Response ret)
    {
        CheckRet(ret);
    }

    void OnGetUserCards(Response ret)
    {
        CheckRet(ret);
    }

    void OnGetUserRunes(Response ret)
    {
        CheckRet(ret);
    }

    /// <summary>
    /// Does nothing until user info exists. m_bActivity is cleared before its checks, so when the
    /// activity data is null or the guide blocks the activity UI, the automatic activity popup is
    /// skipped until the flag is set again.
    /// </summary>
    void Update()
    {
        if (UserData.Instance.Info == null)
        {
            return;
        }

        if (m_bActivity)
        {
            m_bActivity = false;
            if (m_JsActivitys == null)
            {
                DebugLog.Log("Activitys is null");
                return;
            }

            if (!Singleton<GuideSystem>.Instance.IsShowActivityUI())
            {
                return;
            }
            UISystem.Instance.CreateLayer("Activity/ActivityInterface",
                delegate(GameObject layer)
                {
                    ActivityInterface activity = layer.GetComponent<ActivityInterface>();
                    activity.Init(m_JsActivitys, m_ServerTime);
                });
        }
    }

    /// <summary>
    /// A left-click release raycasts from the background camera; hitting an object named
    /// TargetSphere sets a target 80 units short of the sphere, along the line from the camera's
    /// initial position. For example, an initial position of (0,0,0) and a sphere at (0,0,200) give
    /// a target of (0,0,120). A right-click release with no target starts the return home.
    /// </summary>
    void HandleInput()
    {
        Camera cam = m_pobjBackground.GetComponentInChildren<Camera>();
        if (cam == null)
        {
            return;
        }
        if (Input.GetMouseButtonUp(0) && m_bCameraBack == false)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject go = hit.collider.gameObject;
                if (go && go.name == "TargetSphere")
                {
                    m_targetPos = go.transform.position;
                    m_targetPos = m_targetPos - 80 * Vector3.Normalize(m_targetPos - m_cameraInitPos);
                }
            }
        }
        else if (Input.GetMouseButtonUp(1) && m_targetPos == m_invalidPos)
        {
            m_bCameraBack = true;
        }

        if (m_targetPos != m_invalidPos)
        {
            // Each frame moves the camera a deltaTime*2 fraction toward the target and turns it to
            // face the target. Within 0.5 units the target resets to the sentinel, which ends the
            // approach.
            if (Vector3.Distance(cam.transform.position, m_targetPos) > 0.5)
            {
                cam.transform.position = Vector3.Lerp(cam.transform.position, m_targetPos, Time.deltaTime * 2);
                Quaternion target = Quaternion.LookRotation(m_targetPos - cam.transform.position);
                cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, target, Time.deltaTime * 2);
            }
            else
            {
                m_targetPos = m_invalidPos;
            }
        }
        else if (m_bCameraBack)
        {
            // The return uses a faster deltaTime*5 factor and snaps to the exact initial pose once
            // within 0.5 units, then re-allows clicks.
            cam.transform.position = Vector3.Lerp(cam.transform.position, m_cameraInitPos, Time.deltaTime * 5);
            Quaternion target = Quaternion.LookRotation(cam.transform.position - m_cameraInitPos);
            cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, m_cameraInitRot, Time.deltaTime * 5);
            if (Vector3.Distance(cam.transform.position, m_cameraInitPos) < 0.5)
            {
                cam.transform.position = m_cameraInitPos;
                cam.transform.rotation = m_cameraInitRot;
                m_bCameraBack = false;
            }
        }
    }

    void GuideFinish(bool complete)
    {
        if (complete == false)
        {
            return;
        }
    }

    /// <summary>
    /// Tween finish callback named in D3CameraItweenMoving. It restores the 2D camera, tears down
    /// the background through OnHide, and moves this UI to local z 100000. It then opens the layer
    /// for m_btnType, using the English map variant when the language is "en".
    /// </summary>
    private void OnCamItwMovFinish()
    {
        Open2DCamera();
        OnHide();
        this.gameObject.transform.localPosition = new Vector3(0, 0, 100000);
        switch (m_btnType)
        {
            case BtnType.Atheletics:
                UISystem.Instance.CreateLayer("Arena/Arena");
                break;
            case BtnType.Missson:
                if (GameClient.Instance.m_strLanguage.Equals("en"))
                {
                    UISystem.Instance.CreateLayer("MapStage/MapUI_en");
                }
                else
                {
                    UISystem.Instance.CreateLayer("MapStage/MapUI");
                }
                break;
            case BtnType.Scroll:
                UISystem.Instance.CreateLayer("Muse/muse_main");
                break;
            case BtnType.Society:
                UISystem.Instance.CreateLayer("Society/SocietyMainInterface");
                break;
            case BtnType.Strength:
                UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenMainInterface");
                break;
            case BtnType.Null:
                break;
        }
    }

    private void OnCamItwRotFinish()
    {

    }

    /// <summary>
    /// No-op when no area was chosen. Otherwise it hides the UI camera and tweens the 3D camera
    /// over 0.4 seconds from the hub rest point to the area's point; the end point passed to Begin
    /// is replaced for each of the five areas.
    /// </summary>
    void D3CameraItweenMoving()
    {

        if (m_btnType == BtnType.Null)
            return;
        MainInterface.Close2DCamera();
        Vector3 itwFrom = new Vector3(-1234.391f, -59.64496f, -0.2527487f);
        TweenPosition tp = TweenPosition.Begin(m_3dCamera.gameObject, 0.4f, new Vector3(-520, -28, 38));
        tp.eventReceiver = this.gameObject;
        tp.callWhenFinished = "OnCamItwMovFinish";
        if (m_btnType == BtnType.Scroll)
        {
            tp.from = itwFrom;
            tp.to = new Vector3(-919.3007f, -45.33807f, 10.88845f);
        }
        else if (m_btnType == BtnType.Society)
        {
            tp.from = itwFrom;
            tp.to = new Vector3(-955.8972f, -82.02431f, 36.16009f);
        }
        else if (m_btnType == BtnType.Strength)
        {
            tp.from = itwFrom;
            tp.to = new Vector3(-956.7405f, -57.73211f, -27.74581f);
        }
        else if (m_btnType == BtnType.Atheletics)
        {
            tp.from = itwFrom;
            tp.to = new Vector3(-938.4852f, -62.98739f, 72.54105f);
        }
        else if (m_btnType == BtnType.Missson)
        {
            tp.from = itwFrom;
            tp.to = new Vector3(-911.5399f, -48.47116f, -64.96185f);
        }
    }


    /// <summary>
    /// Entry point of the auto-boss loop. It runs only when the player's Boss flag and the AutoBoss
    /// setting are both true, and it fetches the boss state.
    /// </summary>
    void OnAutoBoss()
    {
        if (UserData.Instance.Info.Boss && UserSettings.AutoBoss)
        {
            NetSGetAutoBoss();
        }
    }

    private void NetSGetAutoBoss()
    {
        HttpClient.Instance.Request("boss.php?do=GetBoss", null, NetRGetAutoBoss);
    }

    /// <summary>
    /// Seconds until the next fight is allowed, as reported by the server.
    /// </summary>
    private float m_fCanFightime;
    /// <summary>
    /// Cancels any pending OnAutoBoss so only one timer exists, and updates an open BossWar view if
    /// one is found. With the boss alive and no cooldown it fights immediately; with a cooldown it
    /// schedules OnAutoBoss for that many seconds. For example, CanFightTime 30 with 500 HP left
    /// waits 30 seconds. A defeated boss ends the loop.
    /// </summary>
    private void NetRGetAutoBoss(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            return;
        }
        if (IsInvoking("OnAutoBoss"))
        {
            CancelInvoke("OnAutoBoss");
        }

        BossWar bw = FindObjectOfType(typeof(BossWar)) as BossWar;
        m_fCanFightime = float.Parse(ret.Data["CanFightTime"].ToString());
        int curhp = int.Parse(ret.Data["Boss"]["BossCurrentHp"].ToString());
        if (bw != null)
        {
            bw.setHp(curhp, int.Parse(ret.Data["Boss"]["BossHp"].ToString()));
            bw.m_TimeCount.setTime(int.Parse(ret.Data["CanFightTime"].ToString()));
            bw.m_labelMyHonor.text = ret.Data["MyHonor"].ToString();
        }

        if (curhp > 0 && m_fCanFightime <= 0)
        {
            NetSAutoFight();
            return;
        }

        if (curhp > 0 && m_fCanFightime > 0)
        {
            Invoke("OnAutoBoss", m_fCanFightime);
        }
    }

    private void NetSAutoFight()
    {
        HttpClient.Instance.Request("boss.php?do=Fight", null, NetRAutoFight);
    }

    /// <summary>
    /// A successful fight loops back to OnAutoBoss, which re-checks the settings; a failed fight
    /// stops the loop.
    /// </summary>
    private void NetRAutoFight(Response ret)
    {
        if (ret.Success)
        {
            OnAutoBoss();
            return;
        }
    }

    /// <summary>
    /// Hides each cloud at once under the same guide and level conditions as HideCloud: 7, 10 and
    /// 21, matching the click gates in OnClickStrength, OnClickAtheletics and OnClickScroll. It
    /// then raises the CloudDisappare guide event.
    /// </summary>
    void CloudDisappare()
    {
        UserInfo info = UserData.Instance.Info;

        if (Singleton<GuideSystem>.Instance.InGuide("3") && info.Level >= 7)
        {
            m_pobjStrengthenCloud.SetActive(false);
        }

        if (Singleton<GuideSystem>.Instance.InGuide("9") && info.Level >= 10)
        {
            m_pobjPvpCloud.SetActive(false);
        }

        if (Singleton<GuideSystem>.Instance.InGuide("5") && info.Level >= 21)
        {
            m_pobjMuseCloud.SetActive(false);
        }

        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.CloudDisappare);
    }

    /// <summary>
    /// Activates a cloud while its guide's fresh step is below the given value: 16 for "3", 9 for
    /// "9" and 16 for "5". It never deactivates a cloud; hiding is left to HideCloud and
    /// CloudDisappare.
    /// </summary>
    void ShowCloud()
    {
        if (UserData.Instance.Info.GetFreshStep("3") < 16)
        {
            m_pobjStrengthenCloud.SetActive(true);
        }

        if (UserData.Instance.Info.GetFreshStep("9") < 9)
        {
            m_pobjPvpCloud.SetActive(true);
        }

        if (UserData.Instance.Info.GetFreshStep("5") < 16)
        {
            m_pobjMuseCloud.SetActive(true);
        }
    }

    /// <summary>
    /// Fades clouds out by playing each TweenAlpha forward, so every cloud object needs a
    /// TweenAlpha component. It reads UserData.Instance.Info without a null check.
    /// </summary>
    void HideCloud()
    {
        UserInfo info = UserData.Instance.Info;

        if (Singleton<GuideSystem>.Instance.InGuide("3") && info.Level >= 7)
        {
            m_pobjStrengthenCloud.GetComponent<TweenAlpha>().Play(true);
        }

        if (Singleton<GuideSystem>.Instance.InGuide("9") && info.Level >= 10)
        {
            m_pobjPvpCloud.GetComponent<TweenAlpha>().Play(true);
        }

        if (Singleton<GuideSystem>.Instance.InGuide("5") && info.Level >= 21)
        {
            m_pobjMuseCloud.GetComponent<TweenAlpha>().Play(true);
        }
    }

    /// <summary>
    /// Instantiates the recharge display under the recharge panel at local z -20 and initialises it
    /// with the fixed id "152".
    /// </summary>
    void OnClickSideBtn()
    {
        ResourceSystem.Load("GUI/MainInterface/ShowRecharge", delegate(UnityEngine.Object prefab)
        {
            GameObject wrap = GameObject.Instantiate(prefab) as GameObject;
            wrap.transform.parent = m_pobjRechargePanel.transform;
            wrap.transform.localScale = new Vector3(1, 1, 1);
            wrap.transform.localPosition = new Vector3(0, 0, -20);

            ShowRecharge show = wrap.GetComponent<ShowRecharge>();
            show.Init("152");
        });
    }

    /// <summary>
    /// Opens the help panel with id 32 instead of a purchase panel and passes it the daily charge
    /// count.
    /// </summary>
    void OnClickChargeDailyBtn()
    {
        DebugLog.Log("UserData.Instance.Info.hadDailyChargedNum:" + UserData.Instance.Info.hadDailyChargedNum);

        // 每日首冲改成说明面板
        ResourceSystem.Load("GUI/CommonWindows/HelpInfoUI", delegate(UnityEngine.Object prefab)
        {
            GameObject model = GameObject.Instantiate(prefab) as GameObject;
            model.GetComponent<HelpInfoUI>().Init(32);
            model.GetComponent<HelpInfoUI>().SetFanli(UserData.Instance.Info.hadDailyChargedNum);
            model.transform.parent = this.gameObject.transform;
            model.transform.localScale = Vector3.one;
            model.transform.localPosition = new Vector3(0, 0, -500);
        });
    }

    void OnCommonActivity()
    {
    }

    void OnShop()
    {
        UISystem.Instance.CreateLayer("Store/UIStore");
    }

    /// <summary>
    /// Opens the English menu variant when the language is "en".
    /// </summary>
    void OnMenu()
    {
        if (GameClient.Instance.m_strLanguage.Equals("en"))
        {
            UISystem.Instance.CreateLayer("GameMenu/GameMenu_en");
        }
        else
        {
            UISystem.Instance.CreateLayer("GameMenu/GameMenu");
        }
    }

    /// <summary>
    /// Opens the activity layer on demand and calls Enter, unlike the automatic popup in Update,
    /// which calls Init with stored data.
    /// </summary>
    void OnClickActivity()
    {
        UISystem.Instance.CreateLayer("Activity/ActivityInterface",
            delegate(GameObject layer)
            {
                layer.GetComponent<ActivityInterface>().Enter();
            });
    }

    void OnClickHonorRoll()
    {
        UISystem.Instance.CreateLayer("MainInterface/HonorRoll/HonorRollInterface",
            delegate (GameObject layer)
            {
                HonorRollUI ui = layer.GetComponent<HonorRollUI>();
                ui.Init();
            }
        );
    }

    /// <summary>
    /// Society has no level gate; when camera movement is on, the layer opens later in
    /// OnCamItwMovFinish.
    /// </summary>
    void OnClickSociety()
    {
        if (IsCameraMove)
        {
            m_btnType = BtnType.Society;
            D3CameraItweenMoving();
        }
        else
        {
            UISystem.Instance.CreateLayer("Society/SocietyMainInterface");
        }
    }

    /// <summary>
    /// Below level 10 the click is ignored silently.
    /// </summary>
    void OnClickAtheletics()
    {
        if (UserData.Instance.Info.Level < 10)
        {
            return;
        }
        if (IsCameraMove)
        {
            m_btnType = BtnType.Atheletics;
            D3CameraItweenMoving();
        }
        else
        {
            UISystem.Instance.CreateLayer("Arena/Arena");
        }
    }
    /// <summary>
    /// Same flow as the other areas, with the English map variant chosen in both paths.
    /// </summary>
    void OnButtonMissson()
    {
        if (IsCameraMove)
        {
            m_btnType = BtnType.Missson;
            D3CameraItweenMoving();
        }
        else
        {
            // 英文渠道用英文版地图界面
            if (GameClient.Instance.m_strLanguage.Equals("en"))
            {
                UISystem.Instance.CreateLayer("MapStage/MapUI_en");
            }
            else
            {
                UISystem.Instance.CreateLayer("MapStage/MapUI");
            }
        }


    }

    /// <summary>
    /// The strengthen animation flag is set before the level-7 check, so it is set even when the
    /// click is rejected.
    /// </summary>
    void OnClickStrength()
    {
        StrengthenMainInterface.s_isStrengthenAnimation = true;
        if (UserData.Instance.Info.Level < 7)
        {
            return;
        }
        if (IsCameraMove)
        {
            m_btnType = BtnType.Strength;
            D3CameraItweenMoving();
        }
        else
        {
            UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenMainInterface");
        }
    }

    /// <summary>
    /// Below level 21 the click is ignored silently.
    /// </summary>
    void OnClickScroll()
    {
        if (UserData.Instance.Info.Level < 21)
        {
            return;
        }
        if (IsCameraMove)
        {
            m_btnType = BtnType.Scroll;
            D3CameraItweenMoving();
        }
        else
        {
            UISystem.Instance.CreateLayer("Muse/muse_main");
        }
    }

    /// <summary>
    /// Both language variants initialise VipInterface once the layer is created.
    /// </summary>
    void OnVipBtn()
    {
        if (GameClient.Instance.m_strLanguage.Equals("en"))
        {
            UISystem.Instance.CreateLayer("Vip/VipInterface_en",
                delegate(GameObject layer)
                {
                    VipInterface vipTemp = layer.GetComponent<VipInterface>();
                    vipTemp.Init();
                });
        }
        else
        {
            UISystem.Instance.CreateLayer("Vip/VipInterface",
                delegate(GameObject layer)
                {
                    VipInterface vipTemp = layer.GetComponent<VipInterface>();
                    vipTemp.Init();
                });
        }
    }

    /// <summary>
    /// Press and release handlers toggle the matching scene light. The null check covers the time
    /// before the async background load has assigned m_objLightScript.
    /// </summary>
    void OnPressStrengthen()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenStrengthenLight(true);
        }
    }

    void OnReleaseStrengthen()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenStrengthenLight(false);
        }
    }

    void OnPressAtheletics()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenAtheleticsLight(true);
        }
    }

    void OnReleaseAtheletics()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenAtheleticsLight(false);
        }
    }

    /// <summary>
    /// Mission light toggled on press, off on release.
    /// </summary>
    void OnPressMission()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenMissionLight(true);
        }
    }

    void OnReleaseMission()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenMissionLight(false);
        }
    }

    void OnPressScroll()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenScrollLight(true);
        }
    }

    void OnReleaseScroll()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenScrollLight(false);
        }
    }

    /// <summary>
    /// Social light toggled on press, off on release.
    /// </summary>
    void OnPressSocial()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenSocialsLight(true);
        }
    }

    void OnReleaseSocial()
    {
        if (m_objLightScript != null)
        {
            m_objLightScript.OpenSocialsLight(false);
        }
    }

    void OnClickApplyFriend()
    {
        UISystem.Instance.CreateLayer("Society/friend/InviteFriendInterface");
    }

    void OnClickBossWar()
    {
        UISystem.Instance.CreateLayer("BossWar/BossWar");
    }

    void OnClickThieveWar()
    {
        UISystem.Instance.CreateLayer("ThieveWar/ThieveList");
    }
    /// <summary>
    /// Loads the English variant in the "en" build, places the panel under the hub at local z -20,
    /// and gives it this GameObject.
    /// </summary>
    void OnClickCoinBtn()
    {
        string prefabpath = "GUI/MainInterface/Coinday";
        if (GameClient.Instance.m_strLanguage.Equals("en"))
        {
            prefabpath = "GUI/MainInterface/Coinday_en";
        }
        ResourceSystem.Load(prefabpath, delegate(UnityEngine.Object prefab)
        {
            GameObject coin = GameObject.Instantiate(prefab) as GameObject;
            coin.transform.parent = this.gameObject.transform;
            coin.transform.localScale = new Vector3(1, 1, 1);
            coin.transform.localPosition = new Vector3(0, 0, -20);
            coin.GetComponent<CoinDay>().Init(gameObject);
        });
    }

    void OnClickSignBtn()
    {
        UISystem.Instance.CreateLayer("MainInterface/Award/SignAwardPrefabInterface");
    }

    void OnRewardStore()
    {
        UISystem.Instance.CreateLayer("Store/UIStore");
    }

    /// <summary>
    /// The chop shop panel sits under the hub at local z -120 and receives this GameObject on Init.
    /// </summary>
    void OnClickChopShopBtn()
    {
        ResourceSystem.Load("GUI/ChopShop/ChopShop", delegate(UnityEngine.Object prefab)
        {
            GameObject model = GameObject.Instantiate(prefab) as GameObject;
            model.transform.parent = this.gameObject.transform;
            model.transform.localScale = Vector3.one;
            model.transform.localPosition = new Vector3(0, 0, -120);
            ChopShopInterface csi = model.GetComponent<ChopShopInterface>();
            csi.Init(this.gameObject);
        });
    }

    void OnClickGame()
    {
        UISystem.Instance.CreateLayer("PlayGround/PlayGroundInterface");
    }

    void OnClickMysticMaze()
    {
        UISystem.Instance.CreateLayer("MysticMaze/MysticMazeUI",
          delegate(GameObject layer)
          {
          });
    }

    /// <summary>
    /// Picks the English journey layer when the language is "en".
    /// </summary>
    void OnClickJourney()
    {
        if (GameClient.Instance.m_strLanguage.Equals("en"))
        {
            UISystem.Instance.CreateLayer("Journey/JourneyInterface_en",
                      delegate(GameObject layer)
                      {
                      });
        }
        else
        {
            UISystem.Instance.CreateLayer("Journey/JourneyInterface",
                        delegate(GameObject layer)
                        {
                        });
        }
    }
    /// <summary>
    /// Deferred to the next tick, it sends OnClick to the chat hints before forwarding the uid to
    /// ChatUI.
    /// </summary>
    void OnWisperToFriend(string uid)
    {
        GameClient.Instance.NextTick(delegate()
        {
            m_pobjChatHints.SendMessage("OnClick");
            ChatUI.Instance.OnWisperToFriend(uid);
        });
    }

    /// <summary>
    /// Ignored while a firework is active. The callback stores the effect before its null check, so
    /// a failed creation leaves the field null and allows a retry. The effect is parented to the
    /// background root, placed at the local position of its child "EFF_YanHua_Da" or at the origin,
    /// and its finish callback clears the guard. It uses m_pobjBackgroundCamera without a null
    /// check.
    /// </summary>
    void OnClickGift()
    {
        if (m_pobjGiftEffect != null)
        {
            return;
        }

        Effect.Create("EFF_XinNian/EFF_YanHua_Da", delegate(Effect effect)
        {
            m_pobjGiftEffect = effect;
            if (effect == null)
            {
                return;
            }

            Transform trans = m_pobjBackgroundCamera.transform.FindChild("EFF_YanHua_Da");

            effect.transform.parent = m_pobjBackgroundCamera.transform;
            if (trans != null)
            {
                effect.transform.localPosition = trans.localPosition;
            }
            else
            {
                effect.transform.localPosition = Vector3.zero;
            }

            effect.SetCallback(delegate()
            {
                m_pobjGiftEffect = null;
            });
        });

    }

    void OnClickCampaign()
    {

    }

    void CloseCampaign()
    {

    }
}
