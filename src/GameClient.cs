using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 游戏客户端: the boot object. Reads the settings (Resources/Config/client.txt), holds the
/// client's URLs, language, channel and version, and moves between the scenes.
/// </summary>
public class GameClient : MonoBehaviour
{
    public enum LoginEntry
    {
        Spp,
        Master,
        Passport
    }

    private static GameClient _instance;

    public bool configLoaded;
    public LoginEntry m_eLoginEngry = LoginEntry.Spp;
    public SDKManager.MasterPlatform m_ePlatform = SDKManager.MasterPlatform.None;

    public string m_strLanguage = "chs";
    public string m_strLocale = string.Empty;
    public string m_strOrigin = string.Empty;
    public string m_strClientType = string.Empty;
    public string m_strGameName = string.Empty;
    public string m_strGameVersion = string.Empty;
    public string m_strGameFullVersion = string.Empty;
    public string m_strUmengChannel = string.Empty;
    public string m_strTDChannel = string.Empty;
    public string m_strSupportEmail = string.Empty;

    public string m_strHost = string.Empty;
    public string m_strMasterLoginURL = string.Empty;
    public string m_strPassPortLoginURL = string.Empty;
    public string m_strPleasureGroundURL = string.Empty;
    public string m_strChatHost = string.Empty;
    public int m_n32ChatPort;
    // The pay platform's product list and pay page (the web pay of the recharge screen), and the
    // card-pay (yeepay) gateway that pay_request.php and pay_result.php are asked of.
    public string m_strALIPayListUrl = string.Empty;
    public string m_strAliDoPayUrl = string.Empty;
    public string m_strYeePayUrl = string.Empty;

    // Debug switches of the settings: a local test skips the main screen's login requests,
    // m_bConnectTcp connects the chat in the editor too, and m_bGuideStepSimulate lets the tutorial
    // move on without the server's step.
    public bool IsLocalTest;
    public bool m_bConnectTcp;
    public bool m_bGuideStepSimulate;
    // Whether a drawn card of four stars or more offers to share it (settings key "share").
    public bool m_bShare;
    public System.DateTime ServerTime = System.DateTime.Now;
    // Set when a channel SDK's own login screen logged the player in (masterLoginCallback).
    public bool LogoutBySDK;

    private PlatformPlugin m_pobjPlugPlatform;

    public static GameClient Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GameClient)) as GameClient;
                if (_instance == null)
                    _instance = new GameObject("GameClient").AddComponent<GameClient>();
            }
            return _instance;
        }
    }

    public bool isSpp
    {
        get { return m_eLoginEngry == LoginEntry.Spp; }
    }

    public bool isMaster
    {
        get { return m_eLoginEngry == LoginEntry.Master; }
    }

    public bool isPassport
    {
        get { return m_eLoginEngry == LoginEntry.Passport; }
    }

    public bool hasPlatform(SDKManager.MasterPlatform platform)
    {
        return m_ePlatform == platform;
    }

    /// <summary>
    /// The client version that the master server checks.
    /// </summary>
    public string hycltver
    {
        get { return m_strGameVersion; }
    }

    /// <summary>
    /// 设备标识: made once and kept in PlayerPrefs.
    /// </summary>
    public string UDID
    {
        get
        {
            if (!PlayerPrefs.HasKey("UDID"))
                PlayerPrefs.SetString("UDID", System.Guid.NewGuid().ToString("N"));
            return PlayerPrefs.GetString("UDID");
        }
    }

    /// <summary>
    /// The client's language and origin, added to each request's URL.
    /// </summary>
    public string Param
    {
        get { return "&lang=" + m_strLanguage + "&origin=" + m_strOrigin; }
    }

    /// <summary>
    /// The device's main activity, through which the native code is called.
    /// </summary>
    public AndroidJavaObject Plugin
    {
        get { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    public PlatformPlugin PlugPlatform
    {
        get
        {
            if (m_pobjPlugPlatform == null)
                m_pobjPlugPlatform = new PlatformPlugin();
            return m_pobjPlugPlatform;
        }
    }

    void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        LoadConfig();
        FunctionCtlSystem.Init();
        UISystem.Instance.CreateLayer("LoginRegister/LoginRegisterUI");
        NextTick(OnLoginScreenUp);
    }

    /// <summary>
    /// Once the login screen is up: the passport service's server list (spp and passport logins) and
    /// the online config.
    /// </summary>
    private void OnLoginScreenUp()
    {
        if (!isMaster)
            Renbemex.SPP.Init(m_strPassPortLoginURL, UDID, m_strClientType, m_strGameName, m_strLocale, m_strOrigin);
        Singleton<OnlineConfig>.Instance.Refresh();
    }

    /// <summary>
    /// Starts the Umeng analytics with the client's channel.
    /// </summary>
    public void InitUmeng()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", m_strUmengChannel);
    }

    /// <summary>
    /// Reads Resources/Config/client.txt.
    /// </summary>
    public void LoadConfig()
    {
        JsonData config = FileUtils.ReadResourceTextToJson("Config/client");
        m_eLoginEngry = (LoginEntry)System.Enum.Parse(typeof(LoginEntry), config["login"].ToString(), true);
        m_ePlatform = (SDKManager.MasterPlatform)System.Enum.Parse(typeof(SDKManager.MasterPlatform), config["platform"].ToString(), true);
        m_strLanguage = config["language"].ToString();
        m_strLocale = config["locale"].ToString();
        m_strOrigin = config["origin"].ToString();
        m_strClientType = config["clientType"].ToString();
        m_strGameName = config["gameName"].ToString();
        m_strGameVersion = config["version"].ToString();
        m_strUmengChannel = config["umengChannel"].ToString();
        m_strTDChannel = config["tdChannel"].ToString();
        m_strSupportEmail = config["supportEmail"].ToString();
        m_strHost = config["host"].ToString();
        m_strMasterLoginURL = config["masterLoginURL"].ToString();
        m_strPassPortLoginURL = config["passportLoginURL"].ToString();
        m_strPleasureGroundURL = config["pleasureGroundURL"].ToString();
        m_strChatHost = config["chatHost"].ToString();
        m_n32ChatPort = int.Parse(config["chatPort"].ToString());
        m_strALIPayListUrl = config["aliPayListURL"].ToString();
        m_strAliDoPayUrl = config["aliDoPayURL"].ToString();
        m_strYeePayUrl = config["yeePayURL"].ToString();
        m_bShare = config.Contains("share") && (bool)config["share"];
        configLoaded = true;
        DebugLog.Log("GameClient: settings loaded, login " + m_eLoginEngry + ", platform " + m_ePlatform + ", language " + m_strLanguage);
    }

    /// <summary>
    /// After a channel's pay reply: asks for the user info again, whose answer shows the cash.
    /// </summary>
    public void payBackRefreshUserInfo()
    {
        UserData.Instance.RequestUserInfo();
    }

    /// <summary>
    /// Calls back on the next frame, or after the given seconds.
    /// </summary>
    public void NextTick(Callback callback)
    {
        NextTick(callback, 0f);
    }

    public void NextTick(Callback callback, float seconds)
    {
        StartCoroutine(CallLater(callback, seconds));
    }

    private IEnumerator CallLater(Callback callback, float seconds)
    {
        if (seconds > 0f)
            yield return new WaitForSeconds(seconds);
        else
            yield return null;
        callback();
    }

    /// <summary>
    /// Loads a scene: "login" opens the login layer, "update" checks for resource updates and then
    /// loads "main", whose first layer is the main screen.
    /// </summary>
    public void LoadScene(string scene)
    {
        Application.LoadLevel(scene);
        switch (scene)
        {
            case "login":
                UISystem.Instance.CreateLayer("LoginRegister/LoginRegisterUI");
                break;
            case "update":
                ResourceSystem.Instance.Check(() => LoadScene("main"));
                break;
            case "main":
                UISystem.Instance.CreateLayer("MainInterface/MainInterface");
                break;
        }
    }

    /// <summary>
    /// Ends the session and returns to the login scene.
    /// </summary>
    public void Logout()
    {
        HttpClient.Instance.ClearCookie();
        LoadScene("login");
    }

    public void GC()
    {
        System.GC.Collect();
    }
}
