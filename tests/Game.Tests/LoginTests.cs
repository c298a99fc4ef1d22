/*
 * Walks the login flows end to end through the UI: the login screen and its online config, quick
 * login by device id, account registration and its form checks, password recovery, the server
 * list, channel logins driven by faked SDK callbacks, the update box raised by the online config,
 * and the account manager. Each test gets its own ServerFixture, and the console output is
 * captured in m_printed, so tests can wait for the game's log lines or check the native calls it
 * prints. Helpers boot the game, open layers by sending button messages to the top layer, and read
 * and close the message boxes that come up.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

// Logins change the server's accounts: each test gets a server of its own, fresh from the seed.
public class LoginTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh server, which Dispose
    /// releases.
    /// </summary>
    private readonly ServerFixture m_server = new ServerFixture();
    private readonly StringWriter m_printed = new StringWriter();
    /// <summary>
    /// The console writer from before the capture; Dispose puts it back so later output prints
    /// normally.
    /// </summary>
    private readonly TextWriter m_console = Console.Out;

    public LoginTests()
    {
        // From here on, everything the game writes to the console lands in m_printed.
        Console.SetOut(m_printed);
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        m_server.Dispose();
    }

    private static GameObject Top
    {
        get { return UISystem.Instance.Top; }
    }

    /// The login screen, once the passport service's server list has come (for this device).
    private LoginRegisterUI LoginScreen(string udid = null)
    {
        m_server.Boot();
        if (udid != null)
            PlayerPrefs.SetString("UDID", udid);
        // The list is cleared first, so the wait below ends only once it has been fetched for this
        // boot.
        Renbemex.SPP.m_serverlist_data = null;
        TestGame.Until(() => Renbemex.SPP.ServerInfo != null);
        return UISystem.Instance.Root.GetComponent<LoginRegisterUI>();
    }

    /// The master login screen of a channel, as the settings give it.
    private LoginRegisterUI MasterScreen(SDKManager.MasterPlatform platform)
    {
        GameClient client = m_server.Boot();
        client.m_eLoginEngry = GameClient.LoginEntry.Master;
        client.m_ePlatform = platform;
        // One frame runs after the entry and the platform change, before the screen is handed
        // back.
        FrameLoop.Frame();
        return UISystem.Instance.Root.GetComponent<LoginRegisterUI>();
    }

    private static T Open<T>(string method) where T : Component
    {
        // The button message goes to the current top layer, and the component is then read from
        // whichever layer is on top afterwards, which is the one the button opened.
        Top.SendMessage(method);
        return Top.GetComponent<T>();
    }

    /// The text of the message box that comes up, which is then closed.
    private static string Message()
    {
        // Waits both for a box on top and for loading to end, so its text is final; Backward then
        // closes the box before the text is returned.
        TestGame.Until(() => Top.name.EndsWith("MsgBox") && !UISystem.Instance.IsLoading);
        string text = Top.GetComponent<MsgBoxBase>().m_labelInfo.text;
        UISystem.Instance.Backward(Top);
        return text;
    }

    private static void ChannelReply(Component bridge, string method, string data)
    {
        // Builds the reply a channel SDK would send: status "0" and the data as a JSON string,
        // delivered by SendMessage to the bridge's callback method.
        JsonData reply = new JsonData();
        reply["status"] = "0";
        reply["data"] = data;
        bridge.gameObject.SendMessage(method, reply.ToJson());
    }

    private static void UntilMainScreen()
    {
        // The main screen must be the root layer and the user info must have arrived.
        TestGame.Until(() => UISystem.Instance.IsRootLayer("MainInterface") && UserData.Instance.Info != null);
    }

    [Fact]
    public void LoginScreenShowsVersionAndMailAndReadsTheOnlineConfigFromTheServer()
    {
        LoginRegisterUI screen = LoginScreen();
        Assert.Equal("ver: 1.0.0\nsupport@mail.example", screen.m_pobjVersion.text);
        // The online config is fetched in the background, and its success shows only in the log.
        TestGame.Until(() => m_printed.ToString().Contains("OnlineConfig request success"));
    }

    [Fact]
    public void WithTheServerDownTheOnlineConfigIsReadFromTheLocalFileAfterThreeRetries()
    {
        // The count of tries lives as long as the game; an earlier boot may have left it part-used.
        for (int run = 0; run < 2; run++)
        {
            // Clears the capture so each run waits for its own log line.
            m_printed.GetStringBuilder().Clear();
            GameClient client = TestGame.Boot();
            // Port 1 refuses connections, so every try at the master and passport URLs fails at
            // once.
            client.m_strMasterLoginURL = client.m_strPassPortLoginURL = "http://127.0.0.1:1/";
            TestGame.Until(() => m_printed.ToString().Contains("OnlineConfig load local"));
        }
        // Split gives one piece more than the number of matches, so five pieces mean four failed
        // loads across the two runs.
        Assert.Equal(5, m_printed.ToString().Split("online_config.txt\" failed").Length);
    }

    [Fact]
    public void QuickLoginOfAPlayerWithANickGoesOnToTheMainScreen()
    {
        // This device id belongs to a seeded account with a nick, so the login goes all the way to
        // the main screen.
        LoginScreen("alice-device").SendMessage("OnClickUDIDLogin");
        UntilMainScreen();
        Assert.Equal("Alice", UserData.Instance.Info.NickName);
        Assert.Equal("900001", UserPassportData.m_spp_info.PUID);
    }

    [Fact]
    public void QuickLoginOfANewDeviceOrAPlayerWithoutANickGoesToTheFlashback()
    {
        // A seeded account without a nick stops at the nick screen instead.
        LoginScreen("bob-device").SendMessage("OnClickUDIDLogin");
        TestGame.Until(() => Top.name == "SetNickUI");
        Assert.Equal("900002", UserPassportData.m_spp_info.PUID);

        // A new device gets an account on the first try and its passport on the next, 3 s later.
        LoginScreen("new-device").SendMessage("OnClickUDIDLogin");
        // The longer wait leaves room for the retry delay.
        TestGame.Until(() => Top.name == "SetNickUI", 8f);
        Assert.Equal("900004", UserPassportData.m_spp_info.PUID);
        Assert.Contains("New UDID incoming!", m_printed.ToString());

        // With the kept passport the next quick login goes straight to the game server; when the
        // server refuses it, the passport is dropped.
        LoginRegisterUI screen = LoginScreen();
        // A kept passport with a wrong sign, written after the screen is up so that the next click
        // reads it.
        PlayerPrefs.SetString("SPP_User", "{\"PUID\":\"900003\",\"PSign\":\"wrong\"}");
        screen.SendMessage("OnClickUDIDLogin");
        // haveLoginCache turns false once the refused passport is dropped, and the login screen
        // stays on top.
        TestGame.Until(() => !UserPassportData.haveLoginCache());
        Assert.Equal("LoginRegisterUI", Top.name);

        // In passport mode without a kept key there is nothing to ask: the screen stays free.
        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Passport;
        screen.SendMessage("OnClickUDIDLogin");
        // IsLoading is still false right after the click, which shows that no request was sent.
        Assert.False(UISystem.Instance.IsLoading);
    }

    private AccountLogin_Register RegisterScreen()
    {
        LoginScreen().SendMessage("OnClickAccountLogin");
        // The account login screen shows the server saved for the device.
        Assert.Equal("S2 Dusk", Top.GetComponent<AccountLogin_Login>().m_labelNowServer.text);
        return Open<AccountLogin_Register>("OnClickRegister");
    }

    private static void Fill(AccountLogin_Register screen, string account, string password, string again)
    {
        // The fields are set directly before OnRegister reads them, so every call reuses the same
        // screen.
        screen.m_objAccount.text = account;
        screen.m_objPassword1.text = password;
        screen.m_objPassword2.text = again;
        screen.SendMessage("OnRegister");
    }

    [Fact]
    public void RegisterKeepsThePassportAndLogsIn()
    {
        Fill(RegisterScreen(), "new@mail.example", "secret1", "secret1");
        TestGame.Until(() => Top.name == "SetNickUI");
        Assert.Equal("900004", UserPassportData.m_spp_info.PUID);
        // The server shown on the register screen is the one saved with the passport.
        Assert.Equal("2", Renbemex.SPP.SaveServerId);
    }

    [Fact]
    public void RegisterRefusesEachBadFormWithItsMessage()
    {
        AccountLogin_Register screen = RegisterScreen();
        // Each row holds the account, the password, the repeat and the expected message; each row
        // passes the checks that earlier rows failed and fails the next one, so the order follows
        // the order of the checks.
        string[][] forms =
        {
            new[] { "", "", "", "Please enter your account." },
            new[] { "abc", "", "", "The account must have at least 4 characters." },
            new[] { "abcd", "", "", "Please enter a valid mail address." },
            new[] { "new@mail.example", "", "", "Please enter a password." },
            new[] { "new@mail.example", "12345", "", "The password must have at least 6 characters." },
            new[] { "new@mail.example", "123456", "", "Please enter the password again." },
            new[] { "new@mail.example", "123456", "654321", "The two passwords are not the same." },
        };
        foreach (string[] form in forms)
        {
            Fill(screen, form[0], form[1], form[2]);
            // Message closes each box, so the register screen is on top again for the next row.
            Assert.Equal(form[3], Message());
        }

        // A taken account gets the service's message and keeps no passport.
        bool taken = false;
        // The account is first registered directly with the service, so the form's attempt finds
        // it taken.
        Renbemex.SPP.RegistUserName("taken@mail.example", "secret1", "2", ret => taken = ret.Success);
        TestGame.Until(() => taken);
        Fill(screen, "taken@mail.example", "secret1", "secret1");
        Assert.Equal("This account is already registered.", Message());
        Assert.False(UserPassportData.haveLoginCache());
    }

    [Fact]
    public void FindPasswordAnswersEmptyKnownAndUnknownAccounts()
    {
        LoginScreen().SendMessage("OnClickAccountLogin");
        Open<AccountManager>("OnClickAccountManager");
        AccountLogin_findPassword screen = Open<AccountLogin_findPassword>("OnFindPassword");
        // An empty account is refused on the screen; the other two get the server's answers.
        string[][] cases =
        {
            new[] { "", "Please enter your account." },
            new[] { "alice", "Your password has been sent to your mail." },
            new[] { "nobody", "No account with this name." },
        };
        foreach (string[] c in cases)
        {
            screen.m_objAccount.text = c[0];
            screen.SendMessage("OnClickOk");
            Assert.Equal(c[1], Message());
        }
    }

    [Fact]
    public void ServerPickedInTheListGoesBackToTheRegisterScreen()
    {
        AccountLogin_Register register = RegisterScreen();
        AccountLogin_ServerList list = Open<AccountLogin_ServerList>("OnClickSelectServer");
        LoginServerElement[] servers = list.m_objGrids.GetComponentsInChildren<LoginServerElement>();
        // The list keeps the server order, and the light background marks the server currently
        // chosen.
        Assert.Equal(new[] { "S1 Dawn", "S2 Dusk" }, Array.ConvertAll(servers, s => s.m_labelServerName.text));
        Assert.Equal(new[] { "itembox", "itembox_light" }, Array.ConvertAll(servers, s => s.m_sprBackground.spriteName));
        Assert.Equal(new[] { false, true }, Array.ConvertAll(servers, s => s.m_sprNew.gameObject.activeSelf));

        // Clicking the first server moves the light background to it.
        servers[0].SendMessage("OnClick");
        Assert.Equal("itembox_light", servers[0].m_sprBackground.spriteName);
        // OK closes the list, goes back to the register screen and shows the pick there.
        list.SendMessage("OnClickOk");
        Assert.Same(register.gameObject, Top);
        Assert.Equal("S1 Dawn", register.m_labelNowServer.text);

        Fill(register, "new@mail.example", "secret1", "secret1");
        // Registering after the pick saves the first server's id.
        Assert.Equal("1", Renbemex.SPP.SaveServerId);
    }

    [Fact]
    public void ChannelLoginOfANewAccountPicksAServerAndEntersTheGame()
    {
        MasterScreen(SDKManager.MasterPlatform.Huawei).SendMessage("OnClickAccountLogin");
        // The native login call is only printed; the next line plays the channel's answer.
        Assert.Contains("[android] com.ifreeteam.unityplugin.Platform.platform.Login(OnLoginCallback)", m_printed.ToString());
        ChannelReply(HuaweiSDK.Instance, "OnLoginCallback", "{\"uid\":\"7\",\"token\":\"dave\"}");
        TestGame.Until(() => Top.name == "AccountLogin_ServerList");

        AccountLogin_ServerList list = Top.GetComponent<AccountLogin_ServerList>();
        // A new account must pick a server before it can enter the game.
        list.m_objGrids.GetComponentsInChildren<LoginServerElement>()[0].SendMessage("OnClick");
        list.SendMessage("OnClickOk");
        UntilMainScreen();
        Assert.Equal("Dave", UserData.Instance.Info.NickName);
        // The pick is kept as the game server id.
        Assert.Equal("1", UserPassportData.GameServerID);
    }

    [Fact]
    public void ChannelsPostingOtherLoginFieldsGetTheirOwnAccountAndTheServerList()
    {
        MasterScreen(SDKManager.MasterPlatform.Android91);
        GameClient client = GameClient.Instance;
        // Each channel takes its login field from a different static; all of them are set up
        // front, and the loop only switches the platform.
        P91SDK.loginUIN = "p91-user";
        Master.token = "uc-sid";
        P360SDK.authorization = "360-code";
        LenovoSDK.serviceTicket = "lenovo-ticket";
        SDKManager.MasterPlatform[] platforms =
        {
            SDKManager.MasterPlatform.Android91, SDKManager.MasterPlatform.UC,
            SDKManager.MasterPlatform.Android360, SDKManager.MasterPlatform.LenovoStore
        };
        string[] users = { "p91-user", "uc-sid", "360-code", "lenovo-ticket" };
        for (int i = 0; i < platforms.Length; i++)
        {
            client.m_ePlatform = platforms[i];
            string answer = null;
            // Master.Login is called directly, without the screen; Uin must match the field of the
            // platform at the same index.
            Master.Login(ret => answer = ret.Success ? "ok" : ret.ErrorMessage);
            TestGame.Until(() => answer != null);
            Assert.Equal("ok", answer);
            Assert.Equal(users[i], UserPassportData.Uin);
            // Each login also brings back the two-server list.
            Assert.Equal(2, Master.serverListInfo.Count);
        }
    }

    [Fact]
    public void ChannelLoginOfAKnownAccountGoesStraightOnAndAnUnknownPlayerToTheFlashback()
    {
        // Both init flags are cleared, so the channel counts as not ready.
        XiaoMiSDK.m_bInit = XiaoMiSDK.m_bInitCompleted = false;
        LoginRegisterUI screen = MasterScreen(SDKManager.MasterPlatform.XiaoMi);
        screen.SendMessage("OnClickAccountLogin");
        screen.SendMessage("OnClickAccountLogin");
        // While the init has not answered, a click brings up the wait message; Message waits for
        // the box and closes it.
        Assert.Equal("The game is starting, please wait a moment.", Message());
        // An init answer with status 0 lets the next click go on to the login.
        XiaoMiSDK.Instance.SendMessage("OnInitCallback", "{\"status\":0}");
        screen.SendMessage("OnClickAccountLogin");
        ChannelReply(XiaoMiSDK.Instance, "OnLoginCallback", "{\"uid\":\"carol\",\"session\":\"s\"}");
        UntilMainScreen();
        Assert.Equal("Carol", UserData.Instance.Info.NickName);

        // The user info can't be had after the game server's login (its session is lost): the
        // network message.
        MasterScreen(SDKManager.MasterPlatform.XiaoMi).SendMessage("OnClickAccountLogin");
        // The filter clears the cookie as the game server's login answer passes, so the user info
        // request that follows has no session.
        HttpClient.Instance.SetFilter(ret => { if (ret.m_strRequestURL.Contains("MpLogin")) HttpClient.Instance.ClearCookie(); });
        ChannelReply(XiaoMiSDK.Instance, "OnLoginCallback", "{\"uid\":\"carol\",\"session\":\"s\"}");
        Assert.Equal("Network error, please try again.", Message());

        // A new account whose pick the master refuses (a stale passport) gets the network message; a
        // good pick of a channel player the game server does not know goes to the flashback.
        MasterScreen(SDKManager.MasterPlatform.XiaoMi).SendMessage("OnClickAccountLogin");
        ChannelReply(XiaoMiSDK.Instance, "OnLoginCallback", "{\"uid\":\"erin\",\"session\":\"s\"}");
        TestGame.Until(() => Top.name == "AccountLogin_ServerList");
        AccountLogin_ServerList list = Top.GetComponent<AccountLogin_ServerList>();
        // Kept so it can be restored after the stale sign has been tried.
        string kept = PlayerPrefs.GetString("Master_User");
        JsonData stale = JsonMapper.ToObject(kept);
        stale["Sign"] = "stale";
        PlayerPrefs.SetString("Master_User", stale.ToJson());
        list.SendMessage("OnClickOk");
        Assert.Equal("Network error, please try again.", Message());

        // With the kept passport back, the same OK goes through to the nick screen.
        PlayerPrefs.SetString("Master_User", kept);
        list.SendMessage("OnClickOk");
        TestGame.Until(() => Top.name == "SetNickUI");
    }

    [Fact]
    public void UCLoginWaitsForTheInitAndAFailedInitIsAskedAgain()
    {
        LoginRegisterUI screen = MasterScreen(SDKManager.MasterPlatform.UC);
        // Both flags are false: the SDK has neither inited nor failed, as before any answer.
        UCSDK.Instance.Inited = UCSDK.Instance.Uninited = false;
        screen.SendMessage("OnClickAccountLogin");
        screen.SendMessage("OnClickAccountLogin");
        Assert.Equal("The game is starting, please wait a moment.", Message());
        UCSDK.Instance.SendMessage("OnInitCallback", "{\"status\":\"-1\"}");
        // The capture is cleared after the failed init, so the next click's printed calls can be
        // checked on their own.
        m_printed.GetStringBuilder().Clear();
        screen.SendMessage("OnClickAccountLogin");
        // After a failed init, a click asks for the init again instead of the login.
        Assert.Contains("[sdk] UCGameSdk.initSDK(", m_printed.ToString());
        UCSDK.Instance.SendMessage("OnInitCallback", "{\"status\":\"0\"}");
        screen.SendMessage("OnClickAccountLogin");
        // Once the init has answered 0, a click goes on to the login call.
        Assert.Contains("[sdk] UCGameSdk.login(", m_printed.ToString());
    }

    [Fact]
    public void AnOnlineConfigNamingANewerVersionForTheChannelShowsTheUpdateBox()
    {
        GameClient client = m_server.Boot();
        // The test expects the version the online config names for the channel to count as newer
        // than this one, so the update box comes up when the config arrives.
        client.m_strGameVersion = "0.9.0";
        TestGame.Until(() => Top.name == "Agree_Cancel_MsgBox");
        Assert.Equal("A new version of the game is available. Update now?", Top.GetComponent<MsgBoxBase>().m_labelInfo.text);
        Top.SendMessage("OnClickAgree");
        // Agree hands the config's download address to the native update call, which shows in the
        // log.
        Assert.Contains("currentActivity.UpdateApk(https://download.example/cardgame.apk)", m_printed.ToString());

        LoginRegisterUI screen = UISystem.Instance.Root.GetComponent<LoginRegisterUI>();
        // With update 2 the box that comes up is an Alpha_MsgBox; Backward closes it each time.
        screen.UpdateApp(JsonMapper.ToObject("{\"android_en\":{\"appver\":\"0.9.1\",\"url\":\"u\",\"update\":2}}"));
        Assert.Equal("Alpha_MsgBox", Top.name);
        UISystem.Instance.Backward(Top);
        // Versions count by their numbers: 1.10 is newer than 1.9.
        GameClient.Instance.m_strGameFullVersion = "1.9";
        // Compared as text, 1.10 would sort before 1.9; the box shows that the comparison goes by
        // numbers.
        screen.UpdateApp(JsonMapper.ToObject("{\"android_en\":{\"appver\":\"1.10\",\"url\":\"u\",\"update\":2}}"));
        Assert.Equal("Alpha_MsgBox", Top.name);
        UISystem.Instance.Backward(Top);
        // An equal version shows nothing, and neither does a config without the channel's key, so
        // the login screen stays on top.
        screen.UpdateApp(JsonMapper.ToObject("{\"android_en\":{\"appver\":\"0.9.0\",\"url\":\"u\",\"update\":1},\"ios\":{}}"));
        screen.UpdateApp(JsonMapper.ToObject("{\"other\":{\"appver\":\"2.0\",\"url\":\"u\",\"update\":1}}"));
        Assert.Equal("LoginRegisterUI", Top.name);
    }

    [Fact]
    public void AccountManagerOpensItsLayersAndHidesMailAndPasswordInSpp()
    {
        LoginScreen().SendMessage("OnClickAccountLogin");
        AccountManager manager = Open<AccountManager>("OnClickAccountManager");
        // In passport mode the mail and password buttons are hidden, while every button still
        // opens its layer.
        Assert.False(manager.m_bindMailBtn.activeSelf);
        Assert.False(manager.m_changePwdBtn.activeSelf);
        string[][] buttons =
        {
            new[] { "OnBindingEmail", "AccountLogin_BindingEmail" },
            new[] { "OnChangePassword", "AccountLogin_ChangePassword" },
            new[] { "OnFindPassword", "AccountLogin_findPassword" },
        };
        foreach (string[] button in buttons)
        {
            manager.SendMessage(button[0]);
            Assert.Equal(button[1], Top.name);
            // Closing each layer brings the manager back on top for the next button.
            UISystem.Instance.Backward(Top);
        }

        GameClient.Instance.m_eLoginEngry = GameClient.LoginEntry.Master;
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountManager");
        // A manager layer created after the switch to master mode shows its mail button.
        Assert.True(Top.GetComponent<AccountManager>().m_bindMailBtn.activeSelf);
    }
}
