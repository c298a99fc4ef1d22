using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class HttpClientTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture m_server;

    public HttpClientTests(ServerFixture server)
    {
        m_server = server;
    }

    private static Response Call(string operation, WWWForm form, float timeout = 10f)
    {
        Response answer = null;
        // HttpClient reuses its Response once the callback returns: keep a copy.
        HttpClient.Instance.Request(operation, form, ret =>
        {
            answer = new Response();
            if (ret.NetError)
                answer.Init(ret.ErrorMessage);
            else
                answer.Init(ret.Body);
        }, timeout);
        TestGame.Until(() => answer != null, timeout + 5f);
        return answer;
    }

    [Fact]
    public void LoginCookieGoesBackAndGzipAnswerIsUnpacked()
    {
        m_server.Boot();
        Assert.Equal("not logged in", Call("user.php?do=GetUserinfo", null).ErrorMessage);

        WWWForm form = new WWWForm();
        form.AddField("PUID", "900001");
        form.AddField("PSign", "spp-sign-900001");
        Response login = Call("login.php?do=SppLogin", form);
        Assert.True(login.Success);
        Assert.Equal(0, (int)login.Data["isSetNick"]);

        UserData.Instance.RequestUserInfo();
        UserData.Instance.RequestLegion();
        TestGame.Until(() => UserData.Instance.Info != null && UserData.Instance.Legion != null);
        Assert.Equal("Alice", UserData.Instance.Info.NickName);
        Assert.Equal(99, UserData.Instance.Info.GetFreshStep("1"));
        Assert.Equal("Iron Wolves", UserData.Instance.Legion.LegionName);
    }

    [Fact]
    public void WrongLoginAnswersTheServersError()
    {
        m_server.Boot();
        WWWForm form = new WWWForm();
        form.AddField("PUID", "900001");
        form.AddField("PSign", "wrong");
        Response login = Call("login.php?do=SppLogin", form);
        Assert.False(login.Success);
        Assert.False(login.NetError);
        Assert.Equal(2, int.Parse(login.Body["type"].ToString()));
    }

    [Fact]
    public void UnreachableHostAndTimeoutReachErrorHandlerAsNetError()
    {
        GameClient client = m_server.Boot();
        int errors = 0;
        HttpClient.Instance.SetErrorHandler(ret => errors++);
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            client.m_strHost = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
            Response timedOut = Call("user.php?do=GetUserinfo", null, 0.5f);
            Assert.True(timedOut.NetError);
            Assert.Equal("timeout", timedOut.ErrorMessage);
        }
        finally
        {
            silent.Stop();
        }
        client.m_strHost = "http://127.0.0.1:1/";
        Response refused = Call("user.php?do=GetUserinfo", null);
        Assert.True(refused.NetError);
        Assert.False(string.IsNullOrEmpty(refused.ErrorMessage));
        Assert.Equal(2, errors);
    }
}
