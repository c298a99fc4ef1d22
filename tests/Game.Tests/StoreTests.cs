/*
 * Drives the store screen against a fixture server. A test reaches the main screen through
 * ServerFixture, opens the store by sending OnShop, and taps goods and result-screen buttons with
 * SendMessage. It then waits frame by frame for the layer that answers each tap. Results are read
 * back from widget labels, and card names are mapped back to CardInfo through the card table so
 * drawn cards can be compared by name and stars. Tests that spend currency create their own
 * ServerFixture in a using block, so their purchases do not change the accounts that the shared
 * fixture's test reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Only the listing test uses the shared fixture; every other test starts a server of its own.
/// </summary>
public class StoreTests : IClassFixture<ServerFixture>
{
    private ServerFixture m_server;

    public StoreTests(ServerFixture server)
    {
        m_server = server;
    }

    private static GameObject Top
    {
        // Read again on each access, so it follows layers as they open and close.
        get { return UISystem.Instance.Top; }
    }

    private static UIStore OpenStore(MainInterface main)
    {
        main.SendMessage("OnShop");
        // The store loads asynchronously, so the wait needs both its name on top and the end of
        // loading.
        TestGame.Until(() => Top.name == "UIStore" && !UISystem.Instance.IsLoading);
        return Top.GetComponent<UIStore>();
    }

    private static UIStoreElement Element(UIStore store, string goodsId)
    {
        // Each goods row is a child of the grid named by its goods id.
        return store.m_UIGrid.transform.Find(goodsId).GetComponent<UIStoreElement>();
    }

    /// Sends the tap, then waits until the answer has put a layer over the one that was on top.
    private static GameObject Tap(Component target, string method)
    {
        return Tap(target.gameObject, method);
    }

    private static GameObject Tap(GameObject target, string method)
    {
        // The old top is kept so the wait can tell a new layer from the one already shown; a tap
        // that opens nothing fails after the default ten seconds.
        GameObject top = Top;
        target.SendMessage(method);
        TestGame.Until(() => Top != top && !UISystem.Instance.IsLoading);
        return Top;
    }

    private static List<CardInfo> ResultCards(UIStoreContinueBuy result)
    {
        List<CardInfo> cards = new List<CardInfo>();
        foreach (Transform row in result.m_UIGrid.transform)
            if (row.gameObject.activeSelf)
                cards.Add(CardNamed(row.GetComponent<StoreCard>().m_labelName.text));
        return cards;
    }

    private static CardInfo CardNamed(string name)
    {
        // Only ids 1 to 10 are searched, and the first match wins, so a name shared by two cards
        // resolves to the lower id.
        for (int id = 1; id <= 10; id++)
            if (Singleton<CardDataBase>.Instance.GetCardForID(id.ToString()).CardName == name)
                return Singleton<CardDataBase>.Instance.GetCardForID(id.ToString());
        throw new Xunit.Sdk.XunitException("not a card of the table: " + name);
    }

    private static string[] Labels(UIStoreElement e)
    {
        // The order is name, count, text, free time, free status and currency sprite, matching the
        // expected arrays below.
        return new[] { e.m_labelName.text, e.m_lableNum.text, e.m_lableTxt.text, e.m_labelFreetime.text, e.m_labelFreetimeStatus.text, e.m_spriteGold.spriteName };
    }

    [Fact]
    public void StoreListsGoodsWithNamePriceCountAndFreeTime()
    {
        UIStore store = OpenStore(m_server.MainScreenWithoutActivities());
        Assert.Equal(new[] { "Coin Draw", "1000", "One card of the whole table. Bought 3 times.", "", "", "icon_coin_2" }, Labels(Element(store, "1")));
        // The coin draw has no free draw, so its free-back marker stays hidden.
        Assert.False(Element(store, "1").m_usFreeback.gameObject.activeSelf);
        // Alice's free cash draw is due; her magic card draw's comes in a day, counted down.
        Assert.Equal(new[] { "Cash Draw", "30", "One card, or ten at a time. Bought 0 times.", "", "Free draw now!", "icon_dimond_2" }, Labels(Element(store, "2")));
        // The countdown starts at 24:00:00 and may have ticked before it is read, so up to ten
        // seconds less (23:59:50 to 23:59:59) is accepted.
        Assert.Matches("^(24:00:00|23:59:5\\d)$", Element(store, "3").m_labelFreetime.text);
        Assert.Equal("until free", Element(store, "3").m_labelFreetimeStatus.text);
        Assert.Equal("icon_piece_1", Element(store, "3").m_spriteGold.spriteName);
    }

    [Fact]
    public void ADueFreeDrawIsNotChargedAndStartsItsTimeAgain()
    {
        using ServerFixture server = new ServerFixture();
        UIStore store = OpenStore(server.MainScreenWithoutActivities());
        // With Skip set, the tap lands on the result screen rather than the card show.
        store.Skip = true;
        UIStoreContinueBuy result = Tap(Element(store, "2"), "OnClick").GetComponent<UIStoreContinueBuy>();
        // The free draw leaves the seeded cash at 320.
        Assert.Equal("320", result.m_labelCash.text);
        // The status changes asynchronously once the free draw is used, hence the wait.
        TestGame.Until(() => Element(store, "2").CashStatus == UIStoreElement.FreeCardStatus.Charge);
        // The next free draw is two hours away, allowing the same ten seconds of ticking.
        Assert.Matches("^(02:00:00|01:59:5\\d)$", Element(store, "2").m_labelFreetime.text);
        Assert.True(Element(store, "2").m_labelFreetime.gameObject.activeInHierarchy);

        // The next draw is charged, here and on the server.
        result.SendMessage("OnGUIContinueBuy");
        // The paid draw costs the listed 30: 320 - 30 = 290.
        TestGame.Until(() => result.m_labelCash.text == "290");
        // Info is cleared and fetched again, so the cash checked comes from the server and not
        // from the client's own subtraction.
        UserData.Instance.Info = null;
        UserData.Instance.RequestUserInfo();
        TestGame.Until(() => UserData.Instance.Info != null);
        Assert.Equal(290, UserData.Instance.Info.Cash);
    }

    [Fact]
    public void CoinDrawChargesShowsTheCardsThenTheResultList()
    {
        using ServerFixture server = new ServerFixture();
        UIStore store = OpenStore(server.MainScreenWithoutActivities());
        // Without Skip, the coin draw first shows the card it drew.
        TiptopCardDetails show = Tap(Element(store, "1"), "OnClick").GetComponent<TiptopCardDetails>();
        CardInfo shown = CardNamed(show.m_StoreCard.m_labelName.text);

        UIStoreContinueBuy result = Tap(show, "OnClickNext").GetComponent<UIStoreContinueBuy>();
        Assert.Equal(new[] { shown }, ResultCards(result));
        // 25000 - 1000 = 24000 coins after one coin draw.
        Assert.Equal("24000", result.m_labelCoins.text);
        // The count goes from 3 to 4 once the store refreshes.
        TestGame.Until(() => Element(store, "1").m_lableTxt.text.EndsWith("Bought 4 times."));

        UserData.Instance.Info = null;
        UserData.Instance.RequestUserInfo();
        TestGame.Until(() => UserData.Instance.Info != null);
        Assert.Equal(24000, UserData.Instance.Info.Coins);
    }

    [Fact]
    public void TenDrawContinueBuyingAndReturnWorkFromTheResultScreen()
    {
        using ServerFixture server = new ServerFixture();
        UIStore store = OpenStore(server.MainScreenWithoutActivities());
        // The card show's Skip lists the cards at once, for this and later draws.
        UIStoreContinueBuy result = Tap(Tap(store, "OnGUIBuyTen"), "OnClickSkip").GetComponent<UIStoreContinueBuy>();
        Assert.Equal(10, ResultCards(result).Count);
        // Ten cash draws cost 300: 320 - 300 = 20.
        Assert.Equal("20", result.m_labelCash.text);
        TestGame.Until(() => Element(store, "2").m_lableTxt.text.EndsWith("Bought 10 times."));
        // Another ten would cost 300 cash: the box offers to buy cash.
        Assert.Equal("Not enough cash. Buy some cash?", Tap(result, "OnGUIContinueBuy").GetComponent<Cancel_Buy_MsgBox>().m_labelInfo.text);
        // The buy button of the box opens the Recharge layer.
        Assert.Equal("Recharge", Tap(Top.GetComponent<Cancel_Buy_MsgBox>(), "OnClickBuy").name);
        // Backward closes the layer now on top.
        UISystem.Instance.Backward(Top);

        // OnGUIRetrun returns to the store within the call, so there is no wait before the check.
        result.SendMessage("OnGUIRetrun");
        Assert.Equal("UIStore", Top.name);
        // The coin draw tap now opens the result screen with no card show in between.
        result = Tap(Element(store, "1"), "OnClick").GetComponent<UIStoreContinueBuy>();
        result.SendMessage("OnGUIContinueBuy");
        // Two coin draws: 25000 - 2 × 1000 = 23000 coins, and the count goes from 3 to 5.
        TestGame.Until(() => result.m_labelCoins.text == "23000" && Element(store, "1").m_lableTxt.text.EndsWith("Bought 5 times."));
        Assert.Single(ResultCards(result));
        result.SendMessage("OnGUIRetrun");
        Assert.Equal("UIStore", Top.name);
    }

    [Fact]
    public void MagicCardTenDrawNeedsCoinsForTenAndListsTheCardsAndChipsOfTheDrawsThatWent()
    {
        // Alice: 25000 coins, 5 magic cards; the result screen shows 50 cards, as after a magic card ten-draw.
        using ServerFixture server = new ServerFixture();
        UIStore store = OpenStore(server.MainScreenWithoutActivities());
        store.Skip = true;
        // Five copies of ids 1 to 10 joined by "_" give a list of fifty ids.
        string fifty = string.Join("_", System.Linq.Enumerable.Repeat("1_2_3_4_5_6_7_8_9_10", 5));
        UIStoreContinueBuy result = null;
        // result is used on the next line, so this relies on the callback running inside
        // CreateLayer.
        UISystem.Instance.CreateLayer("Store/UIStoreContinueBuy", layer => result = layer.GetComponent<UIStoreContinueBuy>());
        // The result screen is filled by hand rather than by drawing, and with these arguments a
        // continue-buy is refused for coins even though the account holds 25000.
        result.SetCards(store, 1, UIStore.BugType.Coins, fifty, null, "1", 3000, 0, 0);
        Assert.Equal("Not enough coins.", Tap(result, "OnGUIContinueBuy").GetComponent<Alpha_MsgBox>().m_labelInfo.text);
        Top.SendMessage("OnClickOK");

        // Ten draws of a card and a chip each: the server takes the five that the magic cards pay for.
        result.SetCards(store, 1, UIStore.BugType.Coins, fifty, null, "3", 0, 0, 0);
        result.SendMessage("OnGUIContinueBuy");
        // The wait covers the request that the continue-buy sends.
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        // Of the fifty ids set, the screen shows ten rows after this draw.
        Assert.Equal(10, ResultCards(result).Count);
        List<bool> chips = new List<bool>();
        foreach (Transform row in result.m_UIGrid.transform)
            chips.Add(row.GetComponent<StoreCard>().m_objClip.activeSelf);
        // The first five rows show no chip and the last five do.
        Assert.Equal(new[] { false, false, false, false, false, true, true, true, true, true }, chips);
    }

    [Fact]
    public void TooFewCoinsTooLittleCashOrNoTicketsShowTheirBoxesAndTheServerRefusesWhatTheClientMissed()
    {
        // Bob: 1000 coins, no cash, no tickets.
        using ServerFixture server = new ServerFixture();
        // Bob's main screen is entered directly, without waiting for the activities screen.
        UIStore store = OpenStore(server.EnterMainScreen("900002"));
        // With no cash, the cash draw offers to buy cash instead of drawing.
        Assert.NotNull(Tap(Element(store, "2"), "OnClick").GetComponent<Cancel_Buy_MsgBox>());
        Top.SendMessage("OnClickCancel");
        Alpha_MsgBox box = Tap(Element(store, "3"), "OnClick").GetComponent<Alpha_MsgBox>();
        Assert.Equal(new[] { "You have no magic cards.", "Close" }, new[] { box.m_labelInfo.text, box.m_labelHints.text });
        box.SendMessage("OnClickOK");

        // Bob's 1000 coins pay for exactly one coin draw, leaving 0.
        UIStoreContinueBuy result = Tap(Tap(Element(store, "1"), "OnClick"), "OnClickSkip").GetComponent<UIStoreContinueBuy>();
        Assert.Equal("0", result.m_labelCoins.text);
        // With 0 coins, the continue-buy is refused on the client.
        Assert.Equal("Not enough coins.", Tap(result, "OnGUIContinueBuy").GetComponent<Alpha_MsgBox>().m_labelInfo.text);
        Top.SendMessage("OnClickOK");

        // Coins the client thinks it has: the server refuses, the result screen closes, the store says so.
        UserData.Instance.Info.Coins = 1000;
        // The server refuses, the result screen closes, and the store comes back on top.
        result.SendMessage("OnGUIContinueBuy");
        TestGame.Until(() => Top.name == "UIStore" && !UISystem.Instance.IsLoading);
        // The same coin draw now gets the box from the store.
        Assert.Equal("Not enough coins.", Tap(Element(store, "1"), "OnClick").GetComponent<Alpha_MsgBox>().m_labelInfo.text);
        Top.SendMessage("OnClickOK");

        // Too few coins known to the client: the box at once, without asking the server.
        UserData.Instance.Info.Coins = 999;
        // Checked within the call, so the box is on top without running a frame.
        Element(store, "1").SendMessage("OnClick");
        Assert.Equal("Not enough coins.", Top.GetComponent<Alpha_MsgBox>().m_labelInfo.text);
        // No request was started, so nothing is loading.
        Assert.False(UISystem.Instance.IsLoading);
    }

    [Fact]
    public void DrawnCardsOfFourStarsOfferToShareUnlessTheChannelForbidsIt()
    {
        using ServerFixture server = new ServerFixture();
        UIStore store = OpenStore(server.MainScreenWithoutActivities());
        store.Skip = true;
        // Sharing is switched on for the ten-draw below.
        GameClient.Instance.m_bShare = true;
        store.SendMessage("OnGUIBuyTen");
        TestGame.Until(() => Top.name != "UIStore" && !UISystem.Instance.IsLoading);

        // The result screen is the third layer from the root, below the share boxes.
        UIStoreContinueBuy result = UISystem.Instance.Layers[2].GetComponent<UIStoreContinueBuy>();
        // One box a card of four stars or more, in the order drawn (the list is sorted by stars).
        List<string> expected = ResultCards(result).FindAll(c => c.Star >= 4)
            .ConvertAll(c => "I drew the " + c.Star + "-star card " + c.CardName + "! Join me with my invite code ALICE1.");
        List<string> texts = new List<string>();
        // Each box's text is recorded before the box is closed with OK.
        foreach (SoftBlogMsgBox box in UISystem.Instance.uiRoot.GetComponentsInChildren<SoftBlogMsgBox>())
        {
            texts.Add(box.m_labelInfo.text);
            box.SendMessage("OnClickOK");
        }
        // Both lists are sorted so the check does not depend on the order in which the boxes were
        // found.
        expected.Sort();
        texts.Sort();
        Assert.Equal(expected, texts);
        // Once every box is closed, the result screen is on top again.
        Assert.Equal(result.gameObject, Top);

        // A channel that forbids it: no box, whatever the stars (coin draws until one has four).
        GameClient.Instance.m_ePlatform = SDKManager.MasterPlatform.UC;
        result.SendMessage("OnGUIRetrun");
        result = Tap(Element(store, "1"), "OnClick").GetComponent<UIStoreContinueBuy>();
        // Coin draws are repeated, at most 20 times, until the first listed card has four stars or
        // more.
        for (int i = 0; i < 20 && ResultCards(result)[0].Star < 4; i++)
        {
            // Each wait ends only when the coin label changes, which shows the next draw has
            // arrived.
            string coins = result.m_labelCoins.text;
            result.SendMessage("OnGUIContinueBuy");
            TestGame.Until(() => result.m_labelCoins.text != coins && !UISystem.Instance.IsLoading);
        }
        // Fails if 20 draws brought no card of four stars.
        Assert.True(ResultCards(result)[0].Star >= 4);
        Assert.Empty(UISystem.Instance.uiRoot.GetComponentsInChildren<SoftBlogMsgBox>());
    }
}
