/*
 * Checks the recharge screen on channel platforms and without one: the goods listed, the pay menus
 * and their pages, the bill handed to a platform bridge, the card-pay form and its rules, and how
 * gateway and callback replies end in messages. Open points the pay URLs at the fixture server and
 * opens the screen from the main screen; the other tests act through Unity messages. Bridge calls
 * are checked by capturing Console output with PrintedUntil, which restores the old writer in
 * every case. Some tests point a URL at an address that refuses connections to reach the failure
 * paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RechargeTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture m_server;

    public RechargeTests(ServerFixture server)
    {
        m_server = server;
    }

    /// <summary>
    /// Captures only what the action itself printed, running no extra frames.
    /// </summary>
    private static string Printed(Action action)
    {
        return PrintedUntil(action, null);
    }

    /// What the game printed while the action ran and then frames, till the text was printed.
    private static string PrintedUntil(Action action, string text)
    {
        // The previous writer is kept so the finally block can put it back even when the action
        // throws or the wait times out; otherwise later tests would print into this writer.
        TextWriter old = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
            if (text != null)
                TestGame.Until(() => printed.ToString().Contains(text));
        }
        finally { Console.SetOut(old); }
        return printed.ToString();
    }

    /// Alice on the main screen with the channel platform, taps recharge; the pay platform's
    /// settings point at the stand-in server.
    private Recharge Open(SDKManager.MasterPlatform platform)
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        // The platform and the pay URLs are set before OnGUIRecharge is sent, so the screen picks
        // them up as it opens.
        GameClient.Instance.m_ePlatform = platform;
        GameClient.Instance.m_strALIPayListUrl = m_server.Url + "alipay.php?do=GetPayList";
        GameClient.Instance.m_strAliDoPayUrl = m_server.Url + "alipay_pay.php";
        GameClient.Instance.m_strYeePayUrl = m_server.Url + "channels/yeepay/";
        main.SendMessage("OnGUIRecharge");
        // Waits for the Recharge layer to be on top and loading to end, then for at least one
        // goods slot to be filled, as the list arrives after the screen.
        TestGame.Until(() => UISystem.Instance.Top.name == "Recharge" && !UISystem.Instance.IsLoading);
        Recharge recharge = UISystem.Instance.Top.GetComponent<Recharge>();
        TestGame.Until(() => Goods(recharge).Length > 0);
        return recharge;
    }

    /// The goods shown: "name|price|cash", with " (month card)" when marked, " *" when selected.
    private static string[] Goods(Recharge recharge)
    {
        // Only active slots count, so a page holding fewer goods gives a shorter array; card types
        // have empty price and cash labels and read as "SZX||".
        return recharge.m_ExUIMenuGroups.m_goods.Where(g => g.gameObject.activeSelf)
            .Select(g => g.m_labelName.text + "|" + g.m_labelPrice.text + "|" + g.m_labelPoint.text
                         + (g.m_objMonthCard.activeSelf ? " (month card)" : "") + (g.m_objSelected.activeSelf ? " *" : ""))
            .ToArray();
    }

    private static string TopMessage()
    {
        GameObject top = UISystem.Instance.Top;
        // Returns null whenever the top layer is not the message box, so tests can wait for a
        // message with a null check.
        return top.name == "Alpha_MsgBox" ? top.GetComponent<Alpha_MsgBox>().m_labelInfo.text : null;
    }

    private static void Reply(string json)
    {
        // Hands a payment reply to the channel SDK's game object as its callback would receive it,
        // here from the test.
        HuaweiSDK.Instance.gameObject.SendMessage("OnPayCallback", json);
    }

    /// Opens the card-pay menu, picks the card type and taps buy: the card form.
    private static void CardForm(Recharge recharge, int card)
    {
        // Menu 1 is the card menu; waiting for its six card types on the first page makes sure the
        // given index clicks a loaded slot before buy is sent.
        recharge.m_ExUIMenuGroups.m_menus[1].SendMessage("OnClick");
        TestGame.Until(() => Goods(recharge).Length == 6);
        recharge.m_ExUIMenuGroups.m_goods[card].SendMessage("OnClick");
        recharge.SendMessage("OnBuy");
    }

    [Fact]
    public void ChannelScreenListsItsProductsAndNamesTheMonthCard()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.Huawei);
        // 320 is the seeded player's cash, shown on the screen.
        Assert.Equal("320", recharge.m_CashNum.text);
        Assert.Equal("Pay", recharge.m_ExUIMenuGroups.m_menus[0].m_labelName.text);
        Assert.Equal(new[] { "Cash  x60|6 CNY|60", "Cash  x300|30 CNY|300", "Cash  x980|98 CNY|980", "Month Card|25 CNY|300 (month card)" },
            Goods(recharge));
    }

    [Fact]
    public void WithoutChannelThePayListShowsAndTheCardMenuListsCardTypesByPage()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        ExUIMenuGroups menus = recharge.m_ExUIMenuGroups;
        Assert.Equal(new[] { "Alipay", "Prepaid card" }, menus.m_menus.Where(m => m.gameObject.activeSelf).Select(m => m.m_labelName.text));
        Assert.True(menus.m_menus[0].m_objSelected.activeSelf);
        Assert.Equal(new[] { "Cash  x60|6 CNY|60", "Cash  x300|30 CNY|300", "Cash  x980|98 CNY|980", "Cash  x300|25 CNY|300 (month card)" },
            Goods(recharge));

        menus.m_menus[1].SendMessage("OnClick");
        // The first card page holds six types; picking index 1 marks it with " *".
        Assert.Equal(new[] { "SZX||", "SNDACARD||", "JUNNET||", "ZHENGTU||", "UNICOM||", "QQCARD||" }, Goods(recharge));
        Assert.True(menus.m_menus[1].m_objSelected.activeSelf && !menus.m_menus[0].m_objSelected.activeSelf);
        menus.m_goods[1].SendMessage("OnClick");
        Assert.Equal("SNDACARD|| *", Goods(recharge)[1]);
        // Two next pages reach the last one, which holds two types; a third next stays there,
        // since the following previous page shows the page starting with JIUYOU rather than the
        // first one.
        menus.SendMessage("OnClickNextPage");
        menus.SendMessage("OnClickNextPage");
        Assert.Equal(new[] { "ZONGYOU||", "TIANHONG||" }, Goods(recharge));
        menus.SendMessage("OnClickNextPage");
        menus.SendMessage("OnClickPrevPage");
        Assert.Equal("JIUYOU||", Goods(recharge)[0]);
        // The selection made on the first page is still the selected goods after paging.
        Assert.Equal("SNDACARD", menus.GetSelectGoods().productName);

        // Back on the pay list: asked again, nothing selected; a list that can't be had shows nothing.
        GameClient.Instance.m_strALIPayListUrl = "http://127.0.0.1:1/";
        menus.m_menus[0].SendMessage("OnClick");
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        Assert.Empty(Goods(recharge));
        Assert.Null(menus.GetSelectGoods());
    }

    [Fact]
    public void BuyingOnAChannelHandsTheBillToTheBridgeAndTheReplyLeavesTheCash()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.Huawei);
        recharge.m_ExUIMenuGroups.m_goods[0].SendMessage("OnClick");
        // The bill is printed as the bridge call: a B order id of digits, the 6 CNY price written
        // as 6.00 and the product name, with OnPayCallback as the reply method.
        Assert.Matches("\\[android\\] com.ifreeteam.unityplugin.Platform.platform.Pay\\("
            + "{\"orderId\":\"B\\d+\",\"productPrice\":\"6.00\",\"productName\":\"Cash  x60\"}, OnPayCallback\\)",
            PrintedUntil(() => recharge.SendMessage("OnBuy"), "OnPayCallback)"));

        // A status of -1 must not lead to a user info request and shows the failure message
        // instead.
        Assert.DoesNotContain("GetUserinfo", Printed(() => Reply("{\"status\":\"-1\"}")));
        Assert.Equal("Payment failed.", TopMessage());
        UISystem.Instance.Backward(UISystem.Instance.Top);

        PrintedUntil(() => recharge.SendMessage("OnBuy"), "OnPayCallback)");
        // A status of 0 requests the user info again; half a second later the cash stays 320, as
        // the server still holds that amount.
        Assert.Contains("user.php?do=GetUserinfo", Printed(() => Reply("{\"status\":\"0\"}")));
        FrameLoop.Run(0.5f);
        Assert.Equal("320", recharge.m_CashNum.text);
        Assert.Equal(320, UserData.Instance.Info.Cash);
    }

    [Fact]
    public void ChannelsAskingTheirOwnBillNumberHandTheNewBillToTheirSdk()
    {
        SDKManager.MasterPlatform[] platforms =
        {
            SDKManager.MasterPlatform.LenovoStore, SDKManager.MasterPlatform.WDJ, SDKManager.MasterPlatform.Oppo,
            SDKManager.MasterPlatform.BaiduDk, SDKManager.MasterPlatform.Vivo, SDKManager.MasterPlatform.PP,
            SDKManager.MasterPlatform.KY
        };
        // Each platform in the list gets its own screen and must print its own SDK call; KY prints
        // the returned bill number instead of a pay call.
        foreach (SDKManager.MasterPlatform platform in platforms)
        {
            Recharge recharge = Open(platform);
            recharge.m_ExUIMenuGroups.m_goods[0].SendMessage("OnClick");
            string call = platform == SDKManager.MasterPlatform.PP ? "PpPluginSdk.exchangeGoods("
                : platform == SDKManager.MasterPlatform.KY ? "KuaiYongBillno back:" : "platform.Pay(";
            string printed = PrintedUntil(() => recharge.SendMessage("OnBuy"), call);
            // The printed call must be followed by a bill number of B1000 and two digits, the form
            // the server gives new bills.
            Assert.Matches(Regex.Escape(call) + ".*B1000\\d\\d", printed);
        }
    }

    [Fact]
    public void WithoutChannelBuyingNeedsAProductAndOpensThePayPage()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        // Buying with nothing selected stops at the message and sends nothing.
        recharge.SendMessage("OnBuy");
        Assert.Equal("Please choose a product first.", TopMessage());
        UISystem.Instance.Backward(UISystem.Instance.Top);

        recharge.m_ExUIMenuGroups.m_goods[1].SendMessage("OnClick");
        string printed = Printed(() => recharge.SendMessage("OnBuy"));
        // The pay page opens in the web view with the fixture's pay URL; the query carries the
        // seeded player's id and name and the chosen price id.
        Assert.Contains("[android] com.ifreeteam.unityplugin.Platform.platform.OpenWebview(" + m_server.Url + "alipay_pay.php?custom=", printed);
        Assert.Contains("&user_id=100001&user_name=alice&price_id=cash_300&extra=ttrz_droid__100001_S2%20Dusk_cash_300_0)", printed);
    }

    [Fact]
    public void CardNumberOrPasswordAgainstTheCardsPatternShowsItsMessage()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        recharge.SendMessage("OnYiBaoPayCancel");
        CardForm(recharge, 0);
        Assert.True(recharge.m_yiBaoUI.activeSelf);
        Assert.Equal("China Mobile card", recharge.m_labelTitle.text);
        // Card type 0 offers these six amounts in the popup.
        Assert.Equal(new[] { "10", "30", "50", "100", "300", "500" }, recharge.m_pobjPopupList.items);

        // China Mobile: a 17-digit number and an 18-digit password.
        foreach (string[] card in new[] { new[] { "1234", "123456789012345678" }, new[] { "12345678901234567", "12345" } })
        {
            recharge.m_InputAcc.text = card[0];
            recharge.m_InputPwd.text = card[1];
            recharge.SendMessage("OnYiBaoPayOk");
            Assert.Equal("Wrong card number or password. Please check them and try again.", TopMessage());
            UISystem.Instance.Backward(UISystem.Instance.Top);
        }
        Assert.True(recharge.m_yiBaoUI.activeSelf);
    }

    [Fact]
    public void CardPayReportsTheGatewaysAnswerAndWhenItCantBeReached()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        // Shanda: 15 or 16 letters or digits, an 8- or 9-digit password.
        CardForm(recharge, 1);
        // The amount must be chosen and read through GetYiBaoPrice before paying, as the order is
        // built from it.
        recharge.m_pobjPopupList.selection = "30";
        recharge.SendMessage("GetYiBaoPrice");
        // The card number and password are posted, not written into the address.
        string printed = Printed(() => Pay(recharge, "ABCDE1234567890", "87654321"));
        Assert.DoesNotContain("ABCDE1234567890", printed);
        Assert.DoesNotContain("87654321", printed);
        // Paying closes the form and empties both inputs, so the details are not left on screen.
        Assert.False(recharge.m_yiBaoUI.activeSelf);
        Assert.Equal("", recharge.m_InputAcc.text + recharge.m_InputPwd.text);
        // The gateway takes the order; its result, asked 3 s later, is unpaid.
        FrameLoop.Run(2f);
        // No message yet at 2 s; the result is only asked for later and reports unpaid.
        Assert.Null(TopMessage());
        TestGame.Until(() => TopMessage() != null);
        Assert.Equal("Payment failed.", TopMessage());
        UISystem.Instance.Backward(UISystem.Instance.Top);

        // No amount picked: the gateway refuses the order, answered before any result is asked.
        recharge.m_pobjPopupList.selection = null;
        recharge.SendMessage("GetYiBaoPrice");
        CardForm(recharge, 1);
        Pay(recharge, "ABCDE1234567890", "12345678");
        TestGame.Until(() => TopMessage() != null, 2f);
        UISystem.Instance.Backward(UISystem.Instance.Top);

        // A gateway that refuses connections must print the error, show the failure message a
        // frame later and end loading.
        GameClient.Instance.m_strYeePayUrl = "http://127.0.0.1:1/";
        CardForm(recharge, 1);
        Assert.Contains("Connection refused", PrintedUntil(() => Pay(recharge, "ABCDE1234567890", "12345678"), "refused"));
        FrameLoop.Frame();
        Assert.Equal("Payment failed.", TopMessage());
        Assert.False(UISystem.Instance.IsLoading);
        UISystem.Instance.Backward(UISystem.Instance.Top);

        // The order is taken, and its result can't be asked: the payment is not confirmed.
        GameClient.Instance.m_strYeePayUrl = m_server.Url + "channels/yeepay/";
        recharge.m_pobjPopupList.selection = "30";
        recharge.SendMessage("GetYiBaoPrice");
        CardForm(recharge, 1);
        Pay(recharge, "ABCDE1234567890", "12345678");
        // The order is placed while the gateway answers; the URL is changed a second later, so
        // only the later result request fails.
        FrameLoop.Run(1f);
        GameClient.Instance.m_strYeePayUrl = "http://127.0.0.1:1/";
        TestGame.Until(() => TopMessage() != null);
        Assert.Equal("The card payment is not confirmed yet. Please check again later.", TopMessage());
        Assert.False(UISystem.Instance.IsLoading);
        // An unconfirmed payment leaves the cash at 320.
        Assert.Equal("320", recharge.m_CashNum.text);
    }

    /// <summary>
    /// Fills the card number and password fields and sends the confirm message, as the form's OK
    /// button would.
    /// </summary>
    private static void Pay(Recharge recharge, string account, string password)
    {
        recharge.m_InputAcc.text = account;
        recharge.m_InputPwd.text = password;
        recharge.SendMessage("OnYiBaoPayOk");
    }

    [Fact]
    public void CardMenuWaitsForTheStatementWhenTheOnlineConfigAsks()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        // The config type and its private flag are reached by reflection, through the Singleton<>
        // instance that the game uses.
        Type type = typeof(Recharge).Assembly.GetType("OnlineConfig");
        object config = typeof(Singleton<>).MakeGenericType(type).GetProperty("Instance").GetValue(null);
        FieldInfo warning = type.GetField("m_bShowMSWarning", BindingFlags.NonPublic | BindingFlags.Instance);
        warning.SetValue(config, true);
        try
        {
            recharge.m_ExUIMenuGroups.m_menus[1].SendMessage("OnClick");
            MSStatement statement = recharge.GetComponentInChildren<MSStatement>();
            // While the statement is showing, the card menu is not yet selected and menu 0 stays
            // current.
            Assert.Equal(0, recharge.m_ExUIMenuGroups.SelectMenu);
            statement.SendMessage("OnClickOK");
            Assert.Equal(6, Goods(recharge).Length);
        }
        finally
        {
            // The flag lives on a shared singleton, so it is reset even if an assert fails,
            // keeping later tests free of the statement.
            warning.SetValue(config, false);
        }
    }

    [Fact]
    public void HaimaPayReplyEnablesTheBuyButtonAndXsollaAsksRenbemexInRussian()
    {
        Recharge recharge = Open(SDKManager.MasterPlatform.None);
        BoxCollider button = recharge.m_objBuyBtn.transform.parent.GetComponent<BoxCollider>();
        // The buy button's collider is turned off first so that the callback turning it back on
        // can be seen.
        button.enabled = false;
        HaimaSdk.Instance.gameObject.SendMessage("PayCallback");
        Assert.True(button.enabled);

        // RenbemexSDK.XsollaPay is empty: it is asked, and no answer comes.
        FieldInfo renbemex = typeof(Singleton<RenbemexSDK>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        // Clearing the singleton's static field shows whether a click creates the instance anew.
        renbemex.SetValue(null, null);
        GameObject xsolla = new GameObject("xsolla");
        xsolla.AddComponent<xsollaPay>().SendMessage("OnClick");
        // With the language "en" a click leaves the instance unset; with "ru" it is created, and
        // the language is put back straight away for later tests.
        Assert.Null(renbemex.GetValue(null));
        GameClient.Instance.m_strLanguage = "ru";
        xsolla.SendMessage("OnClick");
        GameClient.Instance.m_strLanguage = "en";
        Assert.NotNull(renbemex.GetValue(null));
        // Neither click leaves the recharge screen.
        Assert.Equal("Recharge", UISystem.Instance.Top.name);
    }
}
