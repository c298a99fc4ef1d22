/*
 * Checks the game's basic pieces: the settings and function table read at start, the UI layer
 * stack and its backward navigation, the two kinds of message box and their answer codes, the bet
 * panel cover's show and hide, and how Response and Response2 read server JSON. Most tests boot
 * the game through TestGame.Boot and then work on UISystem.Instance, so the starting top layer is
 * the login screen that the boot opens. The Response test needs no boot: it builds its objects
 * straight from JSON literals.
 */
using LitJson;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void StartReadsSettingsLoadsFunctionTableAndOpensLogin()
    {
        // The asserts expect the boot to have applied the settings and left the login screen as
        // the only layer.
        GameClient client = TestGame.Boot();

        Assert.True(client.configLoaded);
        Assert.Equal("en", client.m_strLanguage);
        Assert.True(client.isSpp);
        // The function table is static on FunctionCtlSystem, so it is read through the class and
        // not through the client; the entry is compared in its string form.
        Assert.Equal("1", FunctionCtlSystem.m_objLanguageTable["gameaward"].ToString());
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }

    [Fact]
    public void LayersStackAndGoBackToTheOneBelow()
    {
        TestGame.Boot();
        // Kept so that Backward by path can be checked to return this same object.
        GameObject login = UISystem.Instance.Top;
        // After these two calls the stack runs, from bottom to top: the login screen, the
        // placeholder, the message box.
        UISystem.Instance.CreateLayer("Some/Placeholder");
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", null);

        Assert.True(UISystem.Instance.InLayer("Alpha_MsgBox"));
        // Backward on the top box removes it and returns the layer now on top, which is the
        // placeholder.
        Assert.Equal("Placeholder", UISystem.Instance.Backward(UISystem.Instance.Top).name);
        // Backward by path takes the placeholder off as well and yields the layer below it,
        // leaving the login screen as the root.
        Assert.Same(login, UISystem.Instance.Backward("LoginRegister/LoginRegisterUI"));
        Assert.True(UISystem.Instance.IsRootLayer("LoginRegisterUI"));
        // The placeholder is no longer in the stack, so Backward by its path has nothing to
        // return.
        Assert.Null(UISystem.Instance.Backward("Some/Placeholder"));
    }

    [Fact]
    public void MessageBoxShowsKeyStringAndAnswersItsButton()
    {
        TestGame.Boot();
        int answer = -1;
        Alpha_MsgBox box = null;
        // The next line uses box at once, so the test relies on the callback running within
        // CreateMessageBox.
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", layer => box = layer.GetComponent<Alpha_MsgBox>());
        // Both arguments are string-table keys, and the asserts below expect their translated
        // texts in the info label and the hint label.
        box.Init("http_io", "dialog_sclose");
        box.SetCallback(ret => answer = ret);

        Assert.Equal("Network error, please try again.", box.m_labelInfo.text);
        Assert.Equal("Close", box.m_labelHints.text);
        // OK answers 1 through the callback and closes the box, leaving the login screen on top.
        box.gameObject.SendMessage("OnClickOK");
        Assert.Equal(1, answer);
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }

    [Fact]
    public void AgreeCancelAnswersOneOrZeroAndUnknownKeyShowsItself()
    {
        TestGame.Boot();
        int answer = -1;
        Agree_Cancel_MsgBox box = null;
        UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", layer => box = layer.GetComponent<Agree_Cancel_MsgBox>());
        // A key missing from the table: the label falls back to the key itself, while GetUIString
        // returns null for it.
        box.Init("no_such_key");
        box.SetCallback(ret => answer = ret);

        Assert.Equal("no_such_key", box.m_labelInfo.text);
        Assert.Null(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("no_such_key"));
        // Cancel answers 0, where OK in the test above answered 1.
        box.gameObject.SendMessage("OnClickCancel");
        Assert.Equal(0, answer);
    }

    [Fact]
    public void BetPanelCoverShowsWithOrWithoutMessageAndHides()
    {
        TestGame.Boot();
        // Loaded straight from Resources rather than through UISystem, so the cover stays off the
        // layer stack; it is deactivated first so the test can see Show turn it on.
        GameObject cover = Object.Instantiate(Resources.Load("GUI/Battle/BetPanelCover")) as GameObject;
        BetPanelCover panel = cover.GetComponent<BetPanelCover>();
        cover.SetActive(false);

        // The flag only toggles the message child; the cover itself becomes active either way.
        panel.Show(false);
        Assert.True(cover.activeSelf);
        Assert.False(panel.m_pobjMessage.activeSelf);
        panel.Show(true);
        Assert.True(panel.m_pobjMessage.activeSelf);
        panel.Hide();
        Assert.False(cover.activeSelf);
    }

    [Fact]
    public void ResponseReadsStatusDataAndErrors()
    {
        Response ok = new Response();
        // A success answer: status 1, a data object, and a servertime whose six hyphen-separated
        // parts make up the DateTime, from year to second.
        ok.Init(JsonMapper.ToObject("{\"status\":1,\"data\":{\"x\":5},\"servertime\":\"2026-12-18-13-5-9\"}"));
        Assert.True(ok.Success);
        Assert.Equal(5, (int)ok.Data["x"]);
        Assert.Equal(new System.DateTime(2026, 12, 18, 13, 5, 9), ok.ServerTime);

        Response failed = new Response();
        // Without status, ret 3 counts as failure; Data stays null and the msg text becomes
        // ErrorMessage.
        failed.Init(JsonMapper.ToObject("{\"ret\":3,\"msg\":\"bad\"}"));
        Assert.False(failed.Success);
        Assert.Null(failed.Data);
        Assert.Equal("bad", failed.ErrorMessage);

        Response retcode = new Response();
        // A retcode of 0 on its own counts as success.
        retcode.Init(JsonMapper.ToObject("{\"retcode\":0}"));
        Assert.True(retcode.Success);

        Response net = new Response();
        // Init with a plain string instead of JSON marks a network error and keeps the string as
        // the message.
        net.Init("timeout");
        Assert.True(net.NetError);
        Assert.Equal("timeout", net.ErrorMessage);

        // Response2 reads message instead of msg; the same object is initialised three times, and
        // the asserts show each Init replacing the earlier result.
        Response2 r2 = new Response2();
        r2.Init(JsonMapper.ToObject("{\"ret\":1,\"message\":\"no\"}"));
        Assert.False(r2.Success);
        Assert.Equal("no", r2.ErrorMessage);
        r2.Init(JsonMapper.ToObject("{\"message\":\"down\"}"));
        Assert.Equal("down", r2.ErrorMessage);
        // A ret given as the string "0" also counts as success.
        r2.Init(JsonMapper.ToObject("{\"ret\":\"0\"}"));
        Assert.True(r2.Success);
    }
}
