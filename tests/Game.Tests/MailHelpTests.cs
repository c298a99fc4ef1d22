using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class MailHelpTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture m_server;

    public MailHelpTests(ServerFixture server)
    {
        m_server = server;
    }

    /// Boots, logs the player in with the seed's PUID and fetches the user info, as the game does
    /// before its menu opens.
    private void LogIn(string puid = "900001")
    {
        m_server.Boot();
        WWWForm form = new WWWForm();
        form.AddField("PUID", puid);
        form.AddField("PSign", "spp-sign-" + puid);
        Assert.Equal("1", Call("login.php?do=SppLogin", form)["status"].ToString());
        UserData.Instance.RequestUserInfo();
        TestGame.Until(() => UserData.Instance.Info != null);
    }

    /// The answer's JSON body, read inside the callback (HttpClient reuses its Response).
    private static JsonData Call(string operation, WWWForm form)
    {
        JsonData body = null;
        HttpClient.Instance.Request(operation, form, ret => body = ret.NetError ? new JsonData() : ret.Body);
        TestGame.Until(() => body != null);
        return body;
    }

    private static Menu_Mail OpenMail()
    {
        UISystem.Instance.CreateLayer("GameMenu/Menu_Mail");
        Menu_Mail mail = UISystem.Instance.Top.GetComponent<Menu_Mail>();
        TestGame.Until(() => !UISystem.Instance.IsLoading && mail.m_objListGrids.transform.childCount > 0);
        return mail;
    }

    private static List<string> Rows(Menu_Mail mail)
    {
        List<string> rows = new List<string>();
        foreach (Transform row in mail.m_objListGrids.transform)
            if (row.gameObject.activeSelf)
                rows.Add(row.GetComponent<MailRecord>().m_objRecordName.text);
        return rows;
    }

    private static MailRecord Row(Menu_Mail mail, int i)
    {
        return mail.m_objListGrids.transform.GetChild(i).GetComponent<MailRecord>();
    }

    [Fact]
    public void HelpListOpensATopicAndBackReturnsThenLeaves()
    {
        TestGame.Boot();
        UISystem.Instance.CreateLayer("GameMenu/Menu_HelpInterface");
        Menu_HelpInterface help = UISystem.Instance.Top.GetComponent<Menu_HelpInterface>();
        Transform grid = help.m_objListGrids.transform;
        Assert.Equal(5, grid.childCount);
        Assert.Equal("Mail", grid.Find("0002").GetComponent<HelpRecord>().m_objRecordName.text);
        Assert.Equal(-400f, grid.Find("0002").localPosition.y);

        grid.Find("0002").gameObject.SendMessage("OnClickRecord");
        FrameLoop.Frame();
        Assert.False(help.m_objHelpRecordList.activeSelf);
        Assert.Equal("Mail", help.m_objTitle.text);
        Assert.StartsWith("Mail lists your support tickets and their replies, newest first. A new reply is marked as new.\r\n\r\nOpen", help.m_objDetailContent.text);

        help.gameObject.SendMessage("OnClickBack");
        Assert.True(help.m_objHelpRecordList.activeSelf);
        Assert.Equal(string.Empty, help.m_objTitle.text);
        help.gameObject.SendMessage("OnClickBack");
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }

    [Fact]
    public void MailListsTicketsReadsDeletesAndLeavesTheUnreadCount()
    {
        LogIn();
        Menu_Mail mail = OpenMail();
        List<string> rows = Rows(mail);
        Assert.Equal(10, rows.Count);
        Assert.Equal("2026-11-12 Thanks", rows[0]);
        Assert.Equal("2026-11-03 Card lost", rows[9]);
        Assert.Equal("icon_new", Row(mail, 0).m_objStatusIcon.spriteName);
        Assert.Equal("icon_arrow_down", Row(mail, 1).m_objStatusIcon.spriteName);

        Row(mail, 0).gameObject.SendMessage("OnClickRecord");
        Assert.Equal("Thanks", mail.m_objTitle.text);
        Assert.Equal("Thank you for the event!\r\n  Reply: Thank you for playing!", mail.m_objDetailContent.text);
        Assert.Equal("round_shanchu", mail.m_uiSpriteButtonBackground1.spriteName);
        Assert.False(mail.m_objDeleteAll.gameObject.activeSelf);
        TestGame.Until(() => !UISystem.Instance.IsLoading);
        Assert.Equal("1", Call("ticket.php?do=GetTicket", null)["data"][0]["Status"].ToString());

        mail.gameObject.SendMessage("OnClickComplaintOrDel");
        TestGame.Until(() => !UISystem.Instance.IsLoading && Rows(mail).Count == 10 && Rows(mail)[0] != "2026-11-12 Thanks");
        Assert.Equal("2026-11-11 Gift code", Rows(mail)[0]);
        Assert.True(mail.m_objMailRecordList.activeSelf);
        Assert.Equal("round_wanjiashensu", mail.m_uiSpriteButtonBackground1.spriteName);
        Assert.Equal(11, Call("ticket.php?do=GetTicket", null)["data"].Count);

        mail.gameObject.SendMessage("OnClickBack");
        Assert.Equal(0, UserData.Instance.Info.NewEmail);
        Assert.Equal("LoginRegisterUI", UISystem.Instance.Top.name);
    }
}
