// Test helper: the stand-in server, started in-process on a free loopback port.
using System;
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

    public void Dispose()
    {
        ServerStandIn.StandInServer.Stop(m_app);
    }
}
