/*
 * Checks the runes screen opened from the main screen's game menu: the rune table listed as grid
 * elements, owned runes shown at full colour, the four element buttons that hide and show their
 * runes, and leaving. OpenFromMenu opens the screen and waits for loading, and Elements collects
 * the grid's children in their order. The filter tests rely on that order, two runes per element
 * in element order, so element i belongs to button i / 2. The last test opens the screen with no
 * player entered and expects it to close itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunesTests : IClassFixture<ServerFixture>
{
    /// <summary>
    /// The colour of a button background while its element is hidden.
    /// </summary>
    private static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

    private ServerFixture m_server;

    public RunesTests(ServerFixture server)
    {
        m_server = server;
    }

    /// The main screen's menu opens the runes screen; answers it once the player's runes are in.
    private Menu_Runes OpenFromMenu()
    {
        MainInterface main = m_server.MainScreenWithoutActivities();
        main.SendMessage("OnMenu");
        UISystem.Instance.Top.SendMessage("OnClickRunes");
        Menu_Runes runes = UISystem.Instance.Top.GetComponent<Menu_Runes>();
        // The grid is filled once loading ends, so the wait comes before the screen is handed
        // back.
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        return runes;
    }

    private static List<Transform> Elements(Menu_Runes runes)
    {
        List<Transform> elements = new List<Transform>();
        // Children are collected in hierarchy order, so the list keeps the grid's order even after
        // some of them are hidden.
        foreach (Transform element in runes.m_objGrids.transform)
            elements.Add(element);
        return elements;
    }

    [Fact]
    public void ListsTheRunesOwnedOnesLitFiltersByElementAndBackLeaves()
    {
        Menu_Runes runes = OpenFromMenu();
        List<Transform> elements = Elements(runes);

        // One element a rune of the table (Property 1 to 4), named Property_Star_id; Alice owns 1 and 2.
        Assert.Equal(new[] { "1_1_0000000001", "1_3_0000000002", "2_1_0000000003", "2_4_0000000004",
                             "3_2_0000000005", "3_5_0000000006", "4_1_0000000007", "4_4_0000000008" },
                     elements.ConvertAll(e => e.name));
        Assert.Equal("Tidal Wave", elements[3].GetComponent<RuneElement>().m_labelName.text);
        Assert.Equal("rune_4", elements[3].GetComponent<RuneElement>().m_spriteIcon.spriteName);
        // Red at 1 marks Alice's two owned runes; the six runes she does not own are dimmed to
        // 0.5.
        Assert.Equal(new[] { 1f, 1f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f },
                     elements.ConvertAll(e => e.GetComponent<RuneElement>().m_spriteIcon.color.r));

        // Each button hides its element's runes and greys itself; again shows them and whitens it.
        string[] buttons = { "OnClickGround", "OnClickWater", "OnClickWind", "OnClickHot" };
        UISprite[] backgrounds = { runes.m_uiSpriteBackground1, runes.m_uiSpriteBackground2, runes.m_uiSpriteBackground3, runes.m_uiSpriteBackground4 };
        // Button p hides elements 2p and 2p + 1; for p = 1 elements 2 and 3 are hidden and the
        // other six stay shown.
        for (int p = 0; p < 4; p++)
        {
            runes.SendMessage(buttons[p]);
            FrameLoop.Frame();
            for (int i = 0; i < elements.Count; i++)
                Assert.Equal(i / 2 != p, elements[i].gameObject.activeSelf);
            Assert.Equal(Grey, backgrounds[p].color);
            // Only the tapped button turns grey; the next one stays white.
            Assert.Equal(Color.white, backgrounds[(p + 1) % 4].color);
            // The grid lays out the runes still shown.
            Assert.Equal(0f, elements[p == 0 ? 2 : 0].localPosition.y);

            runes.SendMessage(buttons[p]);
            FrameLoop.Frame();
            Assert.True(elements.TrueForAll(e => e.gameObject.activeSelf));
            Assert.Equal(Color.white, backgrounds[p].color);
        }

        runes.SendMessage("OnBackButton");
        FrameLoop.Frame();
        // Leaving destroys the elements, which Unity then compares equal to null, and the game
        // menu is on top again.
        Assert.True(elements.TrueForAll(e => e == null));
        Assert.Equal("GameMenu_en", UISystem.Instance.Top.name);
    }

    [Fact]
    public void FilteringTwoElementsHidesBothAndLaysOutTheRest()
    {
        Menu_Runes runes = OpenFromMenu();
        List<Transform> elements = Elements(runes);
        // Two buttons, each with its own toggle: with both hidden, elements 0 to 3 are gone and
        // element 4 moves to the top.
        runes.SendMessage("OnClickWater");
        runes.SendMessage("OnClickGround");
        FrameLoop.Frame();

        Assert.Equal(4, elements.FindAll(e => e.gameObject.activeSelf).Count);
        Assert.Equal(0f, elements[4].localPosition.y);
        Assert.Equal(Grey, runes.m_uiSpriteBackground1.color);
        Assert.Equal(Grey, runes.m_uiSpriteBackground2.color);
        Assert.Equal(Color.white, runes.m_uiSpriteBackground3.color);
    }

    [Fact]
    public void WithoutASessionTheScreenLeavesWithNoElements()
    {
        // Only Boot runs, so no player has entered the main screen when the runes layer is pushed
        // over a plain screen.
        m_server.Boot();
        UISystem.Instance.CreateLayer("Some/Screen");
        UISystem.Instance.CreateLayer("GameMenu/Menu_Runes");
        Menu_Runes runes = UISystem.Instance.Top.GetComponent<Menu_Runes>();
        TestGame.Until(() => !UISystem.Instance.IsLoading);

        // The runes screen removes itself, leaving the screen below on top, and adds no elements
        // to its grid.
        Assert.Equal("Screen", UISystem.Instance.Top.name);
        Assert.Equal(0, runes.m_objGrids.transform.childCount);
    }
}
