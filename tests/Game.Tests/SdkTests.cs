/*
 * Checks the channel SDK wrappers from the game's side. A test boots a fresh game, calls a wrapper
 * method with a callback, and then plays the device's reply by sending a JSON message to the
 * wrapper's GameObject. It then checks the value the callback received and the static login fields
 * the reply filled. Printed captures console output so a test can check the native call text a
 * wrapper prints on Android. The product and order tests get their answers over HTTP from the
 * class's shared ServerFixture; the other tests use no server. Wrapper state lives in static
 * fields and singletons, so each test starts with TestGame.Boot and the tests run one at a time.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit creates one ServerFixture for the whole class and hands the same instance to each test,
/// disposing it after the last one.
/// </summary>
public class SdkTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture m_server;

    public SdkTests(ServerFixture server)
    {
        m_server = server;
    }

    /// What the game printed while the action ran.
    private static string Printed(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        // Console.Out is restored in finally, so an exception thrown inside the action does not
        // leave later output going into this writer.
        try { action(); } finally { Console.SetOut(old); }
        return printed.ToString();
    }

    /// The device's reply, {"status":..,"data":"<data as a JSON string>"}, as UnitySendMessage gives it.
    private static void Reply(Component bridge, string method, string status, string data = "{}")
    {
        JsonData reply = new JsonData();
        reply["status"] = status;
        // The data goes in as a string rather than a nested object, so the wrapper must parse it a
        // second time; for example {"uid":"7"} is sent as "data":"{\"uid\":\"7\"}".
        reply["data"] = data;
        // SendMessage invokes the named method on the components of the bridge's GameObject, the
        // way the device's reply arrives.
        bridge.gameObject.SendMessage(method, reply.ToJson());
    }

    [Fact]
    public void ChannelLoginReplyFillsLoginFieldsAndAnswersZero()
    {
        TestGame.Boot();
        // -1 marks a callback that has not run, because a wrapper answers only 0 or 1.
        int huawei = -1, xiaomi = -1;
        string printed = Printed(() =>
        {
            HuaweiSDK.Instance.Login(ret => huawei = ret);
            XiaoMiSDK.Instance.Login(ret => xiaomi = ret);
        });
        Assert.Contains("[android] com.ifreeteam.unityplugin.Platform.platform.Login(OnLoginCallback)", printed);
        Assert.Contains("[android] com.raldarex.unityplugin.Platform.platform.Login(OnLoginCallback)", printed);

        // Status "0" is success, and the fields of the data string are copied into the wrapper's
        // static login fields.
        Reply(HuaweiSDK.Instance, "OnLoginCallback", "0", "{\"uid\":\"7\",\"uname\":\"ann\",\"token\":\"hw-t\"}");
        Reply(XiaoMiSDK.Instance, "OnLoginCallback", "0", "{\"uid\":\"8\",\"session\":\"mi-s\"}");

        Assert.Equal(0, huawei);
        Assert.Equal(new[] { "7", "ann", "hw-t" }, new[] { HuaweiSDK.loginUid, HuaweiSDK.loginUname, HuaweiSDK.loginUtoken });
        Assert.Equal(0, xiaomi);
        Assert.Equal(new[] { "8", "mi-s" }, new[] { XiaoMiSDK.loginUid, XiaoMiSDK.loginSessionId });
    }

    [Fact]
    public void FailedLoginIsAnsweredOne()
    {
        TestGame.Boot();
        int huawei = -1, xiaomi = -1, meizu = -1;
        // Preset so the test can show that a failed reply leaves the stored uid as it was.
        XiaoMiSDK.loginUid = "before";
        HuaweiSDK.Instance.Login(ret => huawei = ret);
        XiaoMiSDK.Instance.Login(ret => xiaomi = ret);
        MeizuSDK.Instance.Login(ret => meizu = ret);
        // Any status other than "0", whether "1" or "-1", reaches the caller as 1.
        Reply(HuaweiSDK.Instance, "OnLoginCallback", "1");
        Reply(XiaoMiSDK.Instance, "OnLoginCallback", "-1");
        Reply(MeizuSDK.Instance, "OnLoginCallback", "-1");

        Assert.Equal(1, huawei);
        Assert.Equal(1, xiaomi);
        Assert.Equal(1, meizu);
        Assert.Equal("before", XiaoMiSDK.loginUid);

        // A second reply finds no callback left.
        Reply(XiaoMiSDK.Instance, "OnLoginCallback", "0", "{\"uid\":\"9\"}");
        // If the callback had been kept, this success reply would have changed xiaomi to 0.
        Assert.Equal(1, xiaomi);
    }

    [Fact]
    public void EditorAndWP8LoginsAnswerThemselvesWithTestValues()
    {
        // In the editor, Login answers inside the call itself with test values, so no Reply is
        // sent and nothing native is printed.
        TestGame.Boot(RuntimePlatform.WindowsEditor);
        int answer = -1;
        Assert.DoesNotContain("[android]", Printed(() => OppoSDK.Instance.Login(ret => answer = ret)));
        Assert.Equal(0, answer);
        Assert.Equal("test_token", OppoSDK.loginToken);

        // The WP8 player also answers at once, and the login fields are filled with test values.
        TestGame.Boot(RuntimePlatform.WP8Player);
        answer = -1;
        HuaweiSDK.Instance.Login(ret => answer = ret);
        Assert.Equal(0, answer);
        Assert.Equal("TEST_HUAWEI_UID", HuaweiSDK.loginUid);
    }

    [Fact]
    public void ChannelProductsComeFromTheServerAndNullWhenTheRequestFails()
    {
        GameClient client = m_server.Boot();
        // closed starts non-null, so the wait below can end only when the failing request hands
        // the callback null.
        JsonData huawei = null, xiaomi = null, closed = new JsonData();
        HuaweiSDK.Instance.GetPaymentProducts(info => huawei = info);
        XiaoMiSDK.Instance.GetPaymentProducts(info => xiaomi = info);
        // Frames are run until both requests to the fixture server have answered.
        TestGame.Until(() => huawei != null && xiaomi != null);
        Assert.Equal("cash_60", huawei[0]["ProductId"].ToString());
        Assert.Equal(huawei.ToJson(), xiaomi.ToJson());

        // Nothing is expected to listen on loopback port 1, so the request fails and the callback
        // receives null.
        client.m_strMasterLoginURL = "http://127.0.0.1:1/";
        XiaoMiSDK.Instance.GetPaymentProducts(info => closed = info);
        TestGame.Until(() => closed == null);
    }

    [Fact]
    public void OrderIdIsNullWhenTheServerHasNoOrder()
    {
        m_server.Boot();
        // Both start non-null, so the wait ends only after each server answer has set them to
        // null.
        JsonData oppo = new JsonData(), wdj = new JsonData();
        OppoSDK.Instance.GetPaymentOrderId(ret => oppo = ret);
        WDJSDK.Instance.GetPatmentOrderId(ret => wdj = ret);
        TestGame.Until(() => oppo == null && wdj == null);
    }

    [Fact]
    public void ChannelPaymentAnswersZeroOrOneFromTheReplyStatus()
    {
        TestGame.Boot();
        int huawei = -1, xiaomi = -1;
        // The Pay argument appears unchanged inside the printed native call.
        Assert.Contains("[android] com.raldarex.unityplugin.Platform.platform.Pay({\"productId\":\"cash_60\"}, OnPayCallback)",
            Printed(() => XiaoMiSDK.Instance.Pay("{\"productId\":\"cash_60\"}", ret => xiaomi = ret)));
        HuaweiSDK.Instance.Pay("{}", ret => huawei = ret);
        Reply(HuaweiSDK.Instance, "OnPayCallback", "0");
        // As with login, "0" becomes 0 and "-1" becomes 1.
        Reply(XiaoMiSDK.Instance, "OnPayCallback", "-1");
        Assert.Equal(0, huawei);
        Assert.Equal(1, xiaomi);
    }

    [Fact]
    public void PaymentWithAnotherStatusIsDroppedAndEditorOrWP8AnswerThemselves()
    {
        TestGame.Boot();
        int answer = -1;
        XiaoMiSDK.Instance.Pay("{}", ret => answer = ret);
        // After status 2, even the following success reply leaves the answer at -1, so the pending
        // callback is gone without ever being called.
        Reply(XiaoMiSDK.Instance, "OnPayCallback", "2");
        Reply(XiaoMiSDK.Instance, "OnPayCallback", "0");
        Assert.Equal(-1, answer);

        TestGame.Boot(RuntimePlatform.WindowsEditor);
        XiaoMiSDK.Instance.Pay("{}", ret => answer = ret);
        // += adds the second answer to the first: each wrapper answers 0 at once, so -1 becomes 0
        // and then 0 + 0 = 0; if the first wrapper had not answered, the result would be -1.
        KudongSDK.Instance.Pay("{}", ret => answer += ret);
        Assert.Equal(0, answer);

        TestGame.Boot(RuntimePlatform.WP8Player);
        answer = -1;
        HuaweiSDK.Instance.Pay("{}", ret => answer = ret);
        Assert.Equal(0, answer);
    }

    [Fact]
    public void FailedInitMayBeRetriedAndSdkLogoutLogsTheGameOut()
    {
        TestGame.Boot();
        // The init flags are static, so they are cleared here to make Init start from the
        // beginning.
        P360SDK.m_bInit = P360SDK.m_bInitCompleted = false;
        Assert.Contains("Init(360, YOUR_360_APP_ID, YOUR_360_APP_KEY, , P360SDK, OnInitCallback)", Printed(() => P360SDK.Instance.Init()));
        Reply(P360SDK.Instance, "OnInitCallback", "1");
        // A failed init reply leaves both flags false, which is what lets the next Init run again.
        Assert.False(P360SDK.m_bInit || P360SDK.m_bInitCompleted);
        P360SDK.Instance.Init();
        Reply(P360SDK.Instance, "OnInitCallback", "0");
        Assert.True(P360SDK.m_bInit && P360SDK.m_bInitCompleted);
        // A failed reply without an error message lets Init try again too.
        LenovoSDK.Instance.Init();
        LenovoNewSDK.Instance.Init();
        // These wrappers receive the reply on onInitCallback, with a lower-case first letter.
        Reply(LenovoSDK.Instance, "onInitCallback", "1");
        Reply(LenovoNewSDK.Instance, "onInitCallback", "1");
        Assert.False(LenovoSDK.m_bInit || LenovoNewSDK.m_bInit);

        // Logged out inside the SDK, even while a payment is unanswered: the game goes back to login,
        // and the next login changes account through Logout, whose reply is a login reply.
        int answer = -1;
        P360SDK.Instance.Pay("{}", ret => answer = ret);
        // A logout reply with no data arrives while the payment is still waiting for its answer.
        Reply(P360SDK.Instance, "OnLogoutCallback", "0");
        Assert.True(P360SDK.isFromLogout);
        // The payment callback is never called by the logout.
        Assert.Equal(-1, answer);
        P360SDK.Instance.Logout(ret => answer = ret);
        // Once Logout has been called, its reply is handled as a login reply: the callback gets 0
        // and authorization is taken from the data.
        Reply(P360SDK.Instance, "OnLogoutCallback", "0", "{\"authorization\":\"code-2\"}");
        Assert.Equal(0, answer);
        Assert.Equal("code-2", P360SDK.authorization);
        // The account-change login clears isFromLogout again.
        Assert.False(P360SDK.isFromLogout);
    }

    [Fact]
    public void AlphaMsgBoxShowsOnTheNextTickAndUnknownKeyFallsBack()
    {
        TestGame.Boot();
        RenbemexSDK.ShowAlphaMsgBox("http_io");
        // Right after the call, the top layer is still the login screen that Boot shows.
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
        // The box appears only once the next frame has run.
        FrameLoop.Frame();
        Assert.Equal("Network error, please try again.", UISystem.Instance.Top.GetComponent<Alpha_MsgBox>().m_labelInfo.text);

        // A key with no text of its own shows the server-error text.
        RenbemexSDK.ShowAlphaMsgBox("no_such_key");
        FrameLoop.Frame();
        Assert.Equal("Server error, please try again.", UISystem.Instance.Top.GetComponent<Alpha_MsgBox>().m_labelInfo.text);
    }
}
