// Test helper: the stand-in server, started in-process on a free loopback port.
using System;
using UnityEngine;
using Microsoft.AspNetCore.Builder;

public class ServerFixture : IDisposable
{
    private readonly WebApplication m_app = ServerStandIn.StandInServer.Start("http://127.0.0.1:0");

    public string Url
    {
        get { return ServerStandIn.StandInServer.Address(m_app) + "/"; }
    }

    /// Boots the game with every server URL pointing at this server.
    public GameClient Boot(UnityEngine.RuntimePlatform platform = UnityEngine.RuntimePlatform.Android)
    {
        GameClient client = TestGame.Boot(platform);
        client.m_strHost = client.m_strMasterLoginURL = client.m_strPassPortLoginURL = client.m_strPleasureGroundURL = Url;
        return client;
    }

    /// Logs the seeded spp account in on the game server and goes to the main screen, as the login
    /// screen does after a login.
    public MainInterface EnterMainScreen(string puid)
    {
        Boot();
        Singleton<GuideSystem>.Instance.Clear();
        bool loggedIn = false;
        WWWForm form = new WWWForm();
        form.AddField("PUID", puid);
        form.AddField("PSign", "spp-sign-" + puid);
        HttpClient.Instance.Request("login.php?do=SppLogin", form, ret => loggedIn = ret.Success);
        TestGame.Until(() => loggedIn);
        GameClient.Instance.LoadScene("update");
        TestGame.Until(() => UISystem.Instance.IsRootLayer("MainInterface") && !UISystem.Instance.IsLoading);
        return UISystem.Instance.Root.GetComponent<MainInterface>();
    }

    /// The main screen of a player with no guide, once it has shown the activities by itself.
    public MainInterface MainScreenWithoutActivities()
    {
        MainInterface main = EnterMainScreen("900001");
        TestGame.Until(() => UISystem.Instance.Top.name == "ActivityInterface");
        UISystem.Instance.BacktoRoot();
        return main;
    }

    public void Dispose()
    {
        ServerStandIn.StandInServer.Stop(m_app);
    }
}
