/*
 * Drives the main screen end to end against the shared server fixture: entering it as a seeded
 * player, its guide dialogs, the online award notice, the buttons that push screens, the game
 * menu, automatic boss fights and the charge panels. Each test starts from EnterMainScreen or
 * MainScreenWithoutActivities and then acts by sending Unity messages to screen objects and
 * stepping frames. Results are read back from UserData, the UISystem layer stack and the labels of
 * what is on screen. Tests that change the player's stored progress create a ServerFixture of
 * their own so the shared one keeps its seeded state.
 */
using UnityEngine;
using Xunit;

public class MainScreenTests : IClassFixture<ServerFixture>
{
    private ServerFixture m_server;

    public MainScreenTests(ServerFixture server)
    {
        m_server = server;
    }

    /// <summary>
    /// Returns the first StepDialog found anywhere under the UI root, or null when no guide dialog
    /// is showing; the loop only ever runs its body once.
    /// </summary>
    private static StepDialog GuideDialog()
    {
        foreach (StepDialog dialog in UISystem.Instance.uiRoot.GetComponentsInChildren<StepDialog>())
            return dialog;
        return null;
    }

    [Fact]
    public void EnteringFillsUserDataEndsLoadingAndRefreshAsksAgain()
    {
        MainInterface main = m_server.EnterMainScreen("900001");

        Assert.Equal("Alice", UserData.Instance.Info.NickName);
        Assert.Equal(1, UserData.Instance.Legion.LegionID);
        // Entering must leave exactly one layer, the main screen, so nothing else is stacked above
        // it once loading has ended.
        Assert.Equal(1, UISystem.Instance.Layers.Count);
        // Player 900001 is in no guide, so no step dialog may appear.
        Assert.Null(GuideDialog());

        // Clearing the info and then popping a pushed layer back to the main screen checks that
        // the return to it fetches user info again; the wait only ends once Info is filled anew.
        UserData.Instance.Info = null;
        UISystem.Instance.CreateLayer("Some/Screen");
        UISystem.Instance.Backward(UISystem.Instance.Top);
        TestGame.Until(() => UserData.Instance.Info != null);
    }

    [Fact]
    public void TutorialShowsStepsMovesOnTapAndRecordsTheStep()
    {
        // The tutorial changes the player's step on the server: a server of its own.
        using ServerFixture server = m_server = new ServerFixture();
        m_server.EnterMainScreen("900002");
        TestGame.Until(() => GuideDialog() != null);
        Assert.Equal("Welcome! Let me show you how battles work.", GuideDialog().m_labelText.text);

        // A tap on the dialog advances the guide one step; the wait below allows for the next line
        // being loaded over frames.
        GuideDialog().SendMessage("OnClick");
        TestGame.Until(() => GuideDialog() != null && GuideDialog().m_labelText.text.StartsWith("Every battle"));
        Assert.Equal("Village Chief", GuideDialog().m_labelRightName.text);

        // The map, stage and battle screens of the full game send the rest of guide 1's events.
        for (int i = 0; i < 5; i++)
        {
            GuideDialog().SendMessage("OnClick");
            FrameLoop.Frame();
        }
        GuideCondition[] events =
        {
            GuideCondition.EnterMapUI, GuideCondition.Tap, GuideCondition.Tap, GuideCondition.Tap, GuideCondition.Tap,
            GuideCondition.Tap, GuideCondition.EnterStageUI, GuideCondition.EnterBattleUI, GuideCondition.AttackerCardWaitReady,
            GuideCondition.ClickWaitingCard, GuideCondition.CardManualEnterBattleArea, GuideCondition.ClickButtonManualBattle,
            GuideCondition.AttackerCardWaitReady, GuideCondition.ClickButtonAutoBattle
        };
        // Each event is raised in order with a frame after it, as the guide only moves on when the
        // event it is waiting for arrives.
        foreach (GuideCondition condition in events)
        {
            Singleton<GuideSystem>.Instance.OnEvent(condition);
            FrameLoop.Frame();
        }
        // Step 18 is the value the server must hold for guide 1 once all its events have passed.
        TestGame.Until(() => UserData.Instance.Info.GetFreshStep("1") == 18);
        TestGame.Until(() => !Singleton<GuideSystem>.Instance.InAnyGuide);

        // The server kept the step: entering again starts the next guide, not guide 1.
        m_server.EnterMainScreen("900002");
        Assert.Equal(18, UserData.Instance.Info.GetFreshStep("1"));
        Assert.True(Singleton<GuideSystem>.Instance.InGuide("2"));
    }

    [Fact]
    public void LevelWelfareGuideSpeaksItsLineWithItsSpeaker()
    {
        using ServerFixture server = new ServerFixture();
        server.EnterMainScreen("900001");
        WWWForm fresh = new WWWForm();
        fresh.AddField("FreshStep", "14_0");
        bool kept = false;
        // The edit goes straight to the server before entering again, so the next entry reads the
        // changed step from it.
        HttpClient.Instance.Request("user.php?do=EditFresh", fresh, ret => kept = ret.Success);
        TestGame.Until(() => kept);

        server.EnterMainScreen("900001");
        TestGame.Until(() => GuideDialog() != null);
        Assert.Equal("You have reached a new level. A gift is waiting for you!", GuideDialog().m_labelText.text);
        Assert.Equal("Old Sage", GuideDialog().m_labelRightName.text);
    }

    [Fact]
    public void OnlineAwardNoticeShowsOnlyForAPlayerWithAnAward()
    {
        MainInterface main = m_server.EnterMainScreen("900001");
        // The notice is added to the award region as one child once the player's award has been
        // loaded.
        TestGame.Until(() => main.m_objCDAwardRegion.transform.childCount == 1);
        Assert.Equal("500 coins", main.m_objCDAwardRegion.transform.GetChild(0).GetComponent<ShowCDAward>().m_labelInfo.text);

        main = m_server.EnterMainScreen("900003");
        // A second of frames gives any notice time to appear before asserting that player 900003
        // gets none.
        FrameLoop.Run(1f);
        Assert.Equal(0, main.m_objCDAwardRegion.transform.childCount);
    }

    /// <summary>
    /// Sends the button's message to the main screen, runs frames for the given seconds and returns
    /// the name of the top layer, so a button that opens nothing returns "MainInterface".
    /// </summary>
    private static string Tap(MainInterface main, string button, float seconds = 0f)
    {
        main.SendMessage(button);
        FrameLoop.Run(seconds);
        return UISystem.Instance.Top.name;
    }

    [Fact]
    public void ButtonsOpenTheirScreensAndBuildingsOnlyFromTheirLevel()
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        string[,] screens =
        {
            { "OnShop", "UIStore" }, { "OnMenu", "GameMenu_en" }, { "OnClickActivity", "ActivityInterface" },
            { "OnClickHonorRoll", "HonorRollInterface" }, { "OnVipBtn", "VipInterface_en" }, { "OnClickBossWar", "BossWar" },
            { "OnClickSignBtn", "SignAwardPrefabInterface" }, { "OnClickApplyFriend", "InviteFriendInterface" },
            { "OnClickGame", "PlayGroundInterface" }, { "OnClickJourney", "JourneyInterface_en" }, { "OnClickMysticMaze", "MysticMazeUI" }
        };
        // Each row is a button message and the layer name it must push; going back to the root
        // after each keeps the next tap on the main screen.
        for (int i = 0; i < screens.GetLength(0); i++)
        {
            Assert.Equal(screens[i, 1], Tap(main, screens[i, 0]));
            UISystem.Instance.BacktoRoot();
        }
        // The activity list is read only while the root layer still holds the main screen;
        // otherwise null is compared and the assert fails.
        Assert.Equal("Double coins weekend\nBoss hunt", UISystem.Instance.Root.GetComponent<MainInterface>() != null
            ? OpenActivities(main) : null);

        Tap(main, "OnClickChopShopBtn");
        Assert.NotNull(main.GetComponentInChildren<ChopShopInterface>());

        // Level 12: arena (10) and strength (7) open after the camera move, scroll (21) does not.
        Assert.Equal("MainInterface", Tap(main, "OnClickAtheletics"));
        Assert.Equal("Arena", Tap(main, "OnClickAtheletics", 1f));
        // The refresh is sent with a fresh LoadOperation before going back to the root for the
        // next building.
        main.SendMessage("OnRefresh", new UISystem.LoadOperation());
        UISystem.Instance.BacktoRoot();
        Assert.Equal("StrengthenMainInterface", Tap(main, "OnClickStrength", 1f));
        UISystem.Instance.BacktoRoot();
        Assert.Equal("MainInterface", Tap(main, "OnClickScroll", 1f));
    }

    /// <summary>
    /// The activity list is filled from a request, so it waits for the label to have text before
    /// reading it, then goes back to the root.
    /// </summary>
    private static string OpenActivities(MainInterface main)
    {
        Tap(main, "OnClickActivity");
        TestGame.Until(() => UISystem.Instance.Top.GetComponent<ActivityInterface>().m_labelList.text.Length > 0);
        string text = UISystem.Instance.Top.GetComponent<ActivityInterface>().m_labelList.text;
        UISystem.Instance.BacktoRoot();
        return text;
    }

    [Fact]
    public void GameMenuOpensMailHelpAndRunesAndGoesBack()
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        Tap(main, "OnMenu");
        GameObject menu = UISystem.Instance.Top;
        Assert.NotNull(menu.GetComponent<GameMenu>());
        // Each menu button must push a layer whose name starts with "Menu_", which is popped
        // before the next button so the menu is again on top.
        foreach (string button in new[] { "OnClickMail", "OnClickHelp", "OnClickRunes" })
        {
            menu.SendMessage(button);
            Assert.StartsWith("Menu_", UISystem.Instance.Top.name);
            UISystem.Instance.Backward(UISystem.Instance.Top);
        }
        // Back on the menu pops it, leaving the main screen on top.
        menu.SendMessage("OnClickBack");
        Assert.Equal("MainInterface", UISystem.Instance.Top.name);
    }

    [Fact]
    public void AutoBossFightsWhenTheBossIsUpThenWaits()
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        // The setting is turned on before the boss screen is opened.
        UserSettings.AutoBoss = true;
        Tap(main, "OnClickBossWar");
        BossWar war = UISystem.Instance.Top.GetComponent<BossWar>();

        main.SendMessage("OnAutoBoss");
        // The test waits until another OnAutoBoss call has been scheduled; the honour of 1200
        // matches the boss losing 1200 of its 100000 hit points.
        TestGame.Until(() => main.IsInvoking("OnAutoBoss"));
        Assert.Equal("1200", war.m_labelMyHonor.text);
        Assert.Equal("98800/100000", war.m_labelHp.text);
        Assert.Equal("1:00", war.m_TimeCount.text);
    }

    [Fact]
    public void ChargePanelsOpenAndTheGiftPlaysOnceAtATime()
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        Tap(main, "OnClickSideBtn");
        // The seeded player has charged, so the first-charge panel that holds it stays hidden.
        Assert.False(main.m_pobjRechargePanel.activeSelf);
        Assert.Equal("Charge for the first time and get a gift pack.",
            main.m_pobjRechargePanel.GetComponentsInChildren<ShowRecharge>(true)[0].m_labelInfo.text);
        Tap(main, "OnClickChargeDailyBtn");
        Assert.Equal("Charge any amount today to get a rebate. Rebates so far: 0.", main.GetComponentInChildren<HelpInfoUI>().m_labelInfo.text);

        // Two taps in a row must still leave one Effect; after 2.5 s it is gone, and a new tap may
        // play it again.
        Tap(main, "OnClickGift");
        Tap(main, "OnClickGift");
        Assert.Single(Object.FindObjectsOfType(typeof(Effect)));
        FrameLoop.Run(2.5f);
        Assert.Empty(Object.FindObjectsOfType(typeof(Effect)));
        Tap(main, "OnClickGift");
        Assert.Single(Object.FindObjectsOfType(typeof(Effect)));
    }
}
