/*
 * Tests the help and mail screens against a ServerFixture of each test's own: the help topic list
 * and its detail view, and the mail list of support tickets with reading, deleting, deleting all
 * and the unread count. It also covers the complaint form that sends a new ticket and the pooled
 * list rows as the panel scrolls. LogIn logs the seed player in and fetches the user info, Open
 * and OpenMail create layers through UISystem, and Call reads the server's tickets directly, so
 * the screen can be checked against them.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// Each test changes the tickets, so each gets a server of its own, fresh from the seed.
public class MailHelpTests : System.IDisposable
{
    /// <summary>
    /// One fixture per test instance, disposed after each test.
    /// </summary>
    private readonly ServerFixture m_server = new ServerFixture();

    public void Dispose()
    {
        m_server.Dispose();
    }

    /// Boots, logs the player in with the seed's PUID and fetches the user info, as the game does
    /// before its menu opens.
    private void LogIn()
    {
        m_server.Boot();
        WWWForm form = new WWWForm();
        form.AddField("PUID", "900001");
        form.AddField("PSign", "spp-sign-900001");
        // A status of 1 marks a successful login.
        Assert.Equal("1", Call("login.php?do=SppLogin", form)["status"].ToString());
        UserData.Instance.RequestUserInfo();
        TestGame.Until(() => UserData.Instance.Info != null);
    }

    /// The answer's JSON body, read inside the callback (HttpClient reuses its Response).
    private static JsonData Call(string operation, WWWForm form)
    {
        JsonData body = null;
        // A network error gives an empty JsonData, so the wait still ends.
        HttpClient.Instance.Request(operation, form, ret => body = ret.NetError ? new JsonData() : ret.Body);
        TestGame.Until(() => body != null);
        return body;
    }

    private static GameObject Open(string path)
    {
        UISystem.Instance.CreateLayer(path);
        return UISystem.Instance.Top;
    }

    private static Menu_Mail OpenMail()
    {
        Menu_Mail mail = Open("GameMenu/Menu_Mail").GetComponent<Menu_Mail>();
        // The rows are filled only after the list's request answers, so the wait is for rows as
        // well as for the end of loading.
        TestGame.Until(() => !UISystem.Instance.IsLoading && mail.m_objListGrids.transform.childCount > 0);
        return mail;
    }

    private static List<string> Rows(Menu_Mail mail)
    {
        List<string> rows = new List<string>();
        // Only active rows count, since pooled rows past the end of the list are kept but hidden.
        foreach (Transform row in mail.m_objListGrids.transform)
            if (row.gameObject.activeSelf)
                rows.Add(row.GetComponent<MailRecord>().m_objRecordName.text);
        return rows;
    }

    private static MailRecord Row(Menu_Mail mail, int i)
    {
        // Goes by child index, which follows the pooled row objects and not the ticket order once
        // scrolling has moved them.
        return mail.m_objListGrids.transform.GetChild(i).GetComponent<MailRecord>();
    }

    [Fact]
    public void HelpListOpensATopicAndBackReturnsThenLeaves()
    {
        TestGame.Boot();
        Menu_HelpInterface help = Open("GameMenu/Menu_HelpInterface").GetComponent<Menu_HelpInterface>();
        Transform grid = help.m_objListGrids.transform;
        // Five topics, each row named by its id; the third row sits two cells of 200 down, at
        // -400.
        Assert.Equal(5, grid.childCount);
        Assert.Equal("Mail", grid.Find("0002").GetComponent<HelpRecord>().m_objRecordName.text);
        Assert.Equal(-400f, grid.Find("0002").localPosition.y);

        grid.Find("0002").gameObject.SendMessage("OnClickRecord");
        // One frame passes so the detail view is laid out before it is checked.
        FrameLoop.Frame();
        Assert.False(help.m_objHelpRecordList.activeSelf);
        Assert.Equal("Mail", help.m_objTitle.text);
        Assert.StartsWith("Mail lists your support tickets and their replies, newest first. A new reply is marked as new.\r\n\r\nOpen", help.m_objDetailContent.text);

        // The first back leaves the detail view and brings back the list with an empty title; the
        // second back closes the screen.
        help.gameObject.SendMessage("OnClickBack");
        Assert.True(help.m_objHelpRecordList.activeSelf);
        Assert.Equal(string.Empty, help.m_objTitle.text);
        help.gameObject.SendMessage("OnClickBack");
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);

        // The detail panel starts hidden: a freshly opened screen's first back leaves.
        Open("GameMenu/Menu_HelpInterface").SendMessage("OnClickBack");
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }

    [Fact]
    public void MailListsTicketsReadsDeletesAndLeavesTheUnreadCount()
    {
        LogIn();
        // The seed has one unread ticket.
        Assert.Equal(1, UserData.Instance.Info.NewEmail);
        Menu_Mail mail = OpenMail();
        List<string> rows = Rows(mail);
        // Ten rows show although the server holds twelve tickets: only that many row objects are
        // made.
        Assert.Equal(10, rows.Count);
        Assert.Equal("2026-11-12 Thanks", rows[0]);
        Assert.Equal("2026-11-03 Card lost", rows[9]);
        // The unread ticket is marked new, and read ones show the arrow.
        Assert.Equal("icon_new", Row(mail, 0).m_objStatusIcon.spriteName);
        Assert.Equal("icon_arrow_down", Row(mail, 1).m_objStatusIcon.spriteName);

        // Opening an unread ticket sends a read request and turns the button into delete.
        Row(mail, 0).gameObject.SendMessage("OnClickRecord");
        Assert.Equal("Thanks", mail.m_objTitle.text);
        Assert.Equal("Thank you for the event!\r\n  Reply: Thank you for playing!", mail.m_objDetailContent.text);
        Assert.Equal("round_shanchu", mail.m_uiSpriteButtonBackground1.spriteName);
        // The text's drag area is as tall as the text, in the label's own units, at any font size.
        mail.m_objDetailContent.transform.localScale = new Vector3(20f, 20f, 1f);
        FrameLoop.Frame();
        // relativeSize is in the label's own units, so the scale set above does not change it.
        Assert.Equal(mail.m_objDetailContent.relativeSize.y, mail.m_objDetailContent.GetComponent<BoxCollider>().size.y);
        Assert.False(mail.m_objDeleteAll.gameObject.activeSelf);
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        // Status 1 on the server shows that the ticket was marked read.
        Assert.Equal("1", Call("ticket.php?do=GetTicket", null)["data"][0]["Status"].ToString());

        // In the detail view this button deletes the opened ticket; the list reloads, and the next
        // ticket moves to the top.
        mail.gameObject.SendMessage("OnClickComplaintOrDel");
        TestGame.Until(() => !UISystem.Instance.IsLoading && Rows(mail).Count == 10 && Rows(mail)[0] != "2026-11-12 Thanks");
        Assert.Equal("2026-11-11 Gift code", Rows(mail)[0]);
        Assert.True(mail.m_objMailRecordList.activeSelf);
        Assert.Equal("round_wanjiashensu", mail.m_uiSpriteButtonBackground1.spriteName);
        // Twelve tickets less the deleted one.
        Assert.Equal(11, Call("ticket.php?do=GetTicket", null)["data"].Count);

        mail.gameObject.SendMessage("OnClickBack");
        // Leaving the screen lowers the count to 0 locally.
        Assert.Equal(0, UserData.Instance.Info.NewEmail);
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
        // The server counts the same: the next refresh keeps it.
        UserData.Instance.Info = null;
        UserData.Instance.RequestUserInfo();
        TestGame.Until(() => UserData.Instance.Info != null);
        Assert.Equal(0, UserData.Instance.Info.NewEmail);
    }

    [Fact]
    public void ComplaintSendsATicketThatTheMailListShows()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        mail.gameObject.SendMessage("OnClickComplaintOrDel");
        // Nothing in the code names the form's script, which its prefab carries: the test adds it.
        Complaint form = mail.transform.Find("m_objComplaintPrefab(Clone)").GetComponent<Complaint>();
        // One frame lets the form's script start before its fields are set.
        FrameLoop.Frame();
        form.m_objInputTitle.text = "Bug report";
        form.m_objInputContent.text = "The shop button does nothing.";
        form.gameObject.SendMessage("OnClickSend");
        TestGame.Until(() => UISystem.Instance.InLayer("Alpha_MsgBox"));
        Assert.Equal("Sent. The reply will arrive in your mail.", UISystem.Instance.Top.GetComponent<Alpha_MsgBox>().m_labelInfo.text);
        // Both inputs are emptied after a successful send.
        Assert.Equal(string.Empty, form.m_objInputTitle.text + form.m_objInputContent.text);
        UISystem.Instance.Top.SendMessage("OnClickOK");

        form.gameObject.SendMessage("OnClickBack");
        FrameLoop.Frame();
        // Unity's == reports a destroyed object as equal to null, so this checks that the form was
        // destroyed.
        Assert.True(form == null);
        mail.gameObject.SendMessage("OnClickBack");
        // A freshly opened list begins with the new ticket, whose row ends with its title.
        Assert.EndsWith(" Bug report", Rows(OpenMail())[0]);
    }

    [Fact]
    public void ComplaintWithoutContentIsRefusedAndKeepsTheTitle()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        mail.gameObject.SendMessage("OnClickComplaintOrDel");
        Complaint form = mail.transform.Find("m_objComplaintPrefab(Clone)").GetComponent<Complaint>();
        form.m_objInputTitle.text = "Only a title";
        form.gameObject.SendMessage("OnClickSend");
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        // Without content nothing is sent and no box comes up; the mail screen stays on top and
        // the title is kept.
        Assert.Same(mail.gameObject, UISystem.Instance.Top);
        Assert.Equal("Only a title", form.m_objInputTitle.text);
        // Still twelve: no ticket was added.
        Assert.Equal(12, Call("ticket.php?do=GetTicket", null)["data"].Count);
    }

    [Fact]
    public void TenRowsAreReusedAsTheListScrollsBothWays()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        Transform panel = mail.m_objDraagablePanel.transform;
        MailRecord first = Row(mail, 0), second = Row(mail, 1);

        // 850 up with cells of 200: four cells, two more than the rows kept above the top, so the
        // first two rows go to the end as tickets 10 and 11.
        panel.localPosition = new Vector3(0, 850, 0);
        FrameLoop.Frame();
        // The first row now holds ticket 10, placed ten cells of 200 down, at -2000.
        Assert.Equal("2026-11-02 Missing cash", first.m_objRecordName.text);
        Assert.Equal(-2000f, first.transform.localPosition.y);
        Assert.Equal("2026-11-01 Cannot log in", second.m_objRecordName.text);

        // 1250 up is six cells, so four rows move to the end as tickets 10 to 13; only twelve
        // exist, so the third row is hidden.
        panel.localPosition = new Vector3(0, 1250, 0);
        FrameLoop.Frame();
        Assert.False(Row(mail, 2).gameObject.activeSelf);

        panel.localPosition = Vector3.zero;
        FrameLoop.Frame();
        // Back at the top the four moved rows return as tickets 0 to 3, and the last row goes
        // before them as index -1, hidden.
        Assert.Equal("2026-11-12 Thanks", first.m_objRecordName.text);
        Assert.Equal(0f, first.transform.localPosition.y);
        // The third row holds a real ticket again and is shown.
        Assert.True(Row(mail, 2).gameObject.activeSelf);
        Assert.False(Row(mail, 9).gameObject.activeSelf);
    }

    [Fact]
    public void DeleteAllAsksFirstThenEmptiesTheList()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        mail.gameObject.SendMessage("OnDeleteAll");
        // The box asks before anything is deleted; Cancel leaves the screen and the server's
        // tickets untouched.
        Assert.Equal("Delete all mail?", UISystem.Instance.Top.GetComponent<Agree_Cancel_MsgBox>().m_labelInfo.text);
        UISystem.Instance.Top.SendMessage("OnClickCancel");
        Assert.Same(mail.gameObject, UISystem.Instance.Top);
        Assert.Equal(12, Call("ticket.php?do=GetTicket", null)["data"].Count);

        mail.gameObject.SendMessage("OnDeleteAll");
        UISystem.Instance.Top.SendMessage("OnClickAgree");
        // After Agree the list reloads empty; the ten row objects remain, all hidden.
        TestGame.Until(() => !UISystem.Instance.IsLoading && Rows(mail).Count == 0);
        Assert.Equal(10, mail.m_objListGrids.transform.childCount);

        // With no mail left, delete all opens no box.
        mail.gameObject.SendMessage("OnDeleteAll");
        Assert.Same(mail.gameObject, UISystem.Instance.Top);
        mail.gameObject.SendMessage("OnClickBack");
        // Deleting everything also clears the unread count.
        Assert.Equal(0, UserData.Instance.Info.NewEmail);
    }

    [Fact]
    public void ReadingAReadTicketAsksNothingAndTheCountStays()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        // Row 1 holds a read ticket, so opening it sends no request.
        Row(mail, 1).gameObject.SendMessage("OnClickRecord");
        Assert.False(UISystem.Instance.IsLoading);
        // The first back leaves the detail view, and the delete-all button shows again with the
        // list.
        mail.gameObject.SendMessage("OnClickBack");
        Assert.True(mail.m_objMailRecordList.activeSelf);
        Assert.True(mail.m_objDeleteAll.gameObject.activeSelf);
        mail.gameObject.SendMessage("OnClickBack");
        // Reading a read ticket leaves the count at 1.
        Assert.Equal(1, UserData.Instance.Info.NewEmail);
    }

    [Fact]
    public void MailClosesWhenTheListCannotBeFetched()
    {
        m_server.Boot();
        // Opened without a login: the test expects the list's request to fail and the screen to
        // close itself, leaving the login screen on top.
        UISystem.Instance.CreateLayer("GameMenu/Menu_Mail");
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }
}
