/*
 * Runs the game's chat end to end against a chat server that each test starts for itself, with the
 * game booted through the class-wide ServerFixture. Each test logs Alice in with LogInAlice, which
 * points the booted game at this test's chat port. Peer objects act as other players' raw TCP
 * connections that send and read Protocol messages. What the game shows is checked through
 * ChatCenter.Chats and the ChatUI grid, and what it sends is checked through what the peers read.
 * A peer reads chats in arrival order, so a later "sync" world line proves that an earlier line
 * never reached it.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class ChatTests : IClassFixture<ServerFixture>, IDisposable
{
    private readonly ServerFixture m_server;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own chat server; Start is
    /// given 0 rather than a fixed port, and Port is read back wherever the port is needed.
    /// </summary>
    private readonly ServerStandIn.ChatServer m_chat = ServerStandIn.ChatServer.Start(0);

    public ChatTests(ServerFixture server)
    {
        m_server = server;
    }

    public void Dispose()
    {
        // The game's connection is closed before its server stops, so the next test's LogInAlice
        // connects afresh to that test's own server.
        MsgHandler.Instance.Disconnect();
        m_chat.Stop();
    }

    /// Another player's device: a raw connection that speaks the game's own Protocol.
    private sealed class Peer : IDisposable
    {
        private readonly TcpClient m_tcp;

        public Peer(int port, string uid, string name)
        {
            m_tcp = new TcpClient("127.0.0.1", port);
            // A read that gets no message within 5000 ms throws, so a chat that never comes fails
            // the test instead of hanging it.
            m_tcp.GetStream().ReadTimeout = 5000;
            Send(new Protocol.Login(0), uid, name);
            // The message type of a raw reply is the Int32 at byte offset 4.
            Assert.Equal((int)Protocol.SC.LOGIN_ACK, BitConverter.ToInt32(Read(), 4));
        }

        public void Send(object req, params string[] strings)
        {
            // A request is laid out as the request object followed by each string in order, for
            // example a channel name and then the text.
            Protocol.Message m = new Protocol.Message();
            m.AddObject(req);
            foreach (string s in strings)
                m.AddString(s);
            m_tcp.GetStream().Write(m.ToArray());
            m.Close();
        }

        public byte[] Read()
        {
            return Protocol.ReadMessage(m_tcp.GetStream());
        }

        /// The next chat it gets, to a channel or to it (both laid out alike).
        public Protocol.ServerToChannel ReadChat()
        {
            return Protocol.ServerToChannel.Parse(Read());
        }

        public void Dispose()
        {
            m_tcp.Close();
        }
    }

    /// <summary>
    /// Both helpers set only the message type; the channel or target and the text go after the
    /// object as strings in Send.
    /// </summary>
    private static Protocol.SendToChannel ToChannel(Common.ChatMessageType type)
    {
        Protocol.SendToChannel req = new Protocol.SendToChannel(0);
        req.m_n32MessageType = (int)type;
        return req;
    }

    private static Protocol.SendToTarget ToTarget(Common.ChatMessageType type)
    {
        Protocol.SendToTarget req = new Protocol.SendToTarget(0);
        req.m_n32MessageType = (int)type;
        return req;
    }

    /// Boots the game and logs in Alice (legion 1); then, as the main screen does once it has the
    /// user info, connects the chat.
    private ChatCenter LogInAlice()
    {
        // Boot's result gets this test's chat port, so the later Connect reaches m_chat and not
        // another test's server.
        m_server.Boot().m_n32ChatPort = m_chat.Port;
        // Clearing Info and Legion lets the wait below pass only once both answers of this login
        // have arrived.
        UserData.Instance.Info = null;
        UserData.Instance.Legion = null;
        WWWForm form = new WWWForm();
        form.AddField("PUID", "900001");
        form.AddField("PSign", "spp-sign-900001");
        // The user-info and legion requests go out only from the login answer's callback.
        HttpClient.Instance.Request("login.php?do=SppLogin", form, ret =>
        {
            UserData.Instance.RequestUserInfo();
            UserData.Instance.RequestLegion();
        });
        TestGame.Until(() => UserData.Instance.Info != null && UserData.Instance.Legion != null);
        MsgHandler.Instance.Connect();
        // Every test sends chats only after this, once the chat login has been answered.
        TestGame.Until(() => MsgHandler.Instance.Logined);
        return ChatCenter.Instance;
    }

    [Fact]
    public void WorldLineShowsInTheChatListOfBoth()
    {
        LogInAlice();
        // The hints object's OnClick opens the chat window, and ChatUI.Instance is read only after
        // that.
        GameObject hints = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GUI/MainInterface/ChatHints"));
        hints.SendMessage("OnClick");
        ChatUI ui = ChatUI.Instance;

        using (Peer bob = new Peer(m_chat.Port, "100002", "Bob"))
        {
            ui.m_inputContent.text = "hello all";
            ui.SendMessage("OnClickWorld");
            Protocol.ServerToChannel line = bob.ReadChat();
            // Alice's line reaches Bob on chat_world with her uid and nickname as sender.
            Assert.Equal(new[] { "100001", "Alice", "chat_world", "hello all" }, new[] { line.src_id, line.src_name, line.dst_name, line.content });
            // Sending empties the input field.
            Assert.Equal(string.Empty, ui.m_inputContent.text);

            bob.Send(ToChannel(Common.ChatMessageType.ChatMessageType_Channel), "chat_world", "hi Alice");
            // Three rows are expected: the welcome system line, Alice's own line and Bob's answer,
            // checked in that order below.
            TestGame.Until(() => ui.m_objGrid.transform.childCount == 3);
        }
        string[] lines = new string[3];
        for (int i = 0; i < 3; i++)
            lines[i] = ui.m_objGrid.transform.GetChild(i).GetComponent<UILabel>().text;
        Assert.Equal(new[] { "[System] Welcome to the chat. Be kind to other players.", "[World] Alice: hello all", "[World] Bob: hi Alice" }, lines);
    }

    [Fact]
    public void AUserInfoAnswerKeepsTheConnectionAndWhatItReceived()
    {
        ChatCenter center = LogInAlice();
        using (Peer bob = new Peer(m_chat.Port, "100002", "Bob"))
        {
            bob.Send(ToChannel(Common.ChatMessageType.ChatMessageType_Channel), "chat_world", "still there?");
            // The pause lets Bob's line reach the game before the second Connect, so the test
            // checks that reconnecting does not drop it.
            System.Threading.Thread.Sleep(200);
            // as each user-info answer of the main screen does
            MsgHandler.Instance.Connect();
            // Asserted with no wait: a repeated Connect leaves the game logged in at once.
            Assert.True(MsgHandler.Instance.Logined);
            TestGame.Until(() => center.Chats.Exists(c => c.content == "still there?"));
        }
    }

    [Fact]
    public void WhisperReachesOnlyItsTargetAndAnOfflineTargetGivesTheFailLine()
    {
        ChatCenter center = LogInAlice();
        using (Peer bob = new Peer(m_chat.Port, "100002", "Bob"))
        using (Peer carol = new Peer(m_chat.Port, "100003", "Carol"))
        {
            center.SendToTarget("100002", "psst");
            Protocol.ServerToChannel got = bob.ReadChat();
            // A whisper arrives as TARGET_CHAT_NOTIFY but parses like a channel line, with
            // dst_name set to the target's nickname.
            Assert.Equal((int)Protocol.SC.TARGET_CHAT_NOTIFY, got.head.type);
            Assert.Equal((int)Common.ChatMessageType.ChatMessageType_Wisper, got.m_n32MessageType);
            Assert.Equal(new[] { "Alice", "Bob", "psst" }, new[] { got.src_name, got.dst_name, got.content });
            // the next chat Carol gets is this world line: the whisper never came to her
            center.SendToWorldChannel("sync");
            Assert.Equal("sync", carol.ReadChat().content);

            bob.Send(ToTarget(Common.ChatMessageType.ChatMessageType_Wisper), "100001", "back at you");
            // No peer is logged in as 100009, so Alice's list must show the fail line.
            center.SendToTarget("100009", "anyone?");
            TestGame.Until(() => center.Chats.Exists(c => c.content == "back at you" && c.channelName == "wisper" && c.srcName == "Bob")
                && center.Chats.Exists(c => c.content == "The player is not online; the whisper was not delivered."));
        }
        // Alice's own whisper is not added to her chat list.
        Assert.False(center.Chats.Exists(c => c.content == "psst"));
    }

    [Fact]
    public void LegionLineReachesOnlyTheLegionAndNoLegionOrABanSendsNothing()
    {
        ChatCenter center = LogInAlice();
        using (Peer member = new Peer(m_chat.Port, "100003", "Carol"))
        using (Peer outsider = new Peer(m_chat.Port, "100002", "Bob"))
        {
            // Carol joins Legion_1, the channel of Alice's legion 1; the answer type is again read
            // at byte offset 4.
            member.Send(new Protocol.EnterChannel(0), "Legion_1");
            Assert.Equal((int)Protocol.SC.ENTER_CHANNEL_SUCESS, BitConverter.ToInt32(member.Read(), 4));

            center.SendToLegion("to arms");
            Protocol.ServerToChannel line = member.ReadChat();
            Assert.Equal(new[] { "Legion_1", "to arms" }, new[] { line.dst_name, line.content });
            center.SendToWorldChannel("sync");
            // Bob's next chat is the world sync line, so the legion line never reached him.
            Assert.Equal("sync", outsider.ReadChat().content);
            TestGame.Until(() => center.Chats.Exists(c => c.channelName == "legion" && c.content == "to arms"));

            // The game now has a legion built from null, the no-legion case, so SendToLegion must
            // send nothing.
            UserData.Instance.Legion = new UserLegion(null);
            center.SendToLegion("anyone here?");
            center.SendToWorldChannel("sync 2");
            // Carol still holds the first sync line unread, so getting sync and then sync 2 shows
            // that "anyone here?" was never sent between them.
            Assert.Equal("sync", member.ReadChat().content);
            Assert.Equal("sync 2", member.ReadChat().content);

            // The server's ban, as the connection hands it on.
            Protocol.Message ban = new Protocol.Message();
            // The ban is fed straight into Protocol.Dispatch, as if it had been read from the
            // connection, with one string after the object.
            ban.AddObject(new Protocol.Ban { head = new Protocol.MsgHead((int)Protocol.SC.BAN) });
            ban.AddString("600");
            Protocol.Dispatch(ban.ToArray());
            center.SendToWorldChannel("banned");
            System.Threading.Thread.Sleep(200);
            outsider.Send(ToChannel(Common.ChatMessageType.ChatMessageType_Channel), "chat_world", "sync 3");
            // Carol's next chat after sync 2 is Bob's sync 3, so the banned line was never sent;
            // the 200 ms pause would have let it arrive first if it had been.
            Assert.Equal("sync 3", member.ReadChat().content);
        }
    }

    [Fact]
    public void ServerNoticesRefreshPayCountFriendsAndNameBossAwards()
    {
        ChatCenter center = LogInAlice();
        UserInfo info = UserData.Instance.Info;
        int friends = info.FriendApplyNum;
        // Server notices come from a peer logged in as uid and name php and go to Alice's uid as
        // BroadCast messages.
        using (Peer php = new Peer(m_chat.Port, "php", "php"))
        {
            php.Send(ToTarget(Common.ChatMessageType.ChatMessageType_BroadCast), "100001", "friend");
            // A friend notice raises FriendApplyNum by one on the same UserInfo object.
            TestGame.Until(() => info.FriendApplyNum == friends + 1);
            php.Send(ToTarget(Common.ChatMessageType.ChatMessageType_BroadCast), "100001", "pay");
            // A pay notice makes the game fetch its user info anew, so Info becomes a new object,
            // still Alice's.
            TestGame.Until(() => UserData.Instance.Info != info);
            Assert.Equal("Alice", UserData.Instance.Info.NickName);

            string award = "{\"RankAwards\":["
                + "{\"AwardType\":4,\"AwardValue\":\"9\",\"NickName\":\"Alice\",\"Uid\":\"100001\",\"Honor\":500},"
                + "{\"AwardType\":5,\"AwardValue\":\"6\",\"NickName\":\"Bob\",\"Uid\":\"100002\",\"Honor\":300},"
                + "{\"AwardType\":1,\"AwardValue\":\"1000\",\"NickName\":\"Carol\",\"Uid\":\"100003\",\"Honor\":100}],"
                + "\"LastAwards\":{\"AwardType\":2,\"AwardValue\":\"50\",\"NickName\":\"Bob\",\"Uid\":\"100002\"}}";
            // The world-boss award list goes to chat_world as a List message whose text is the
            // JSON above.
            php.Send(ToChannel(Common.ChatMessageType.ChatMessageType_List), "chat_world", award);
            TestGame.Until(() => center.Chats.Exists(c => c.type == Common.ChatMessageType.ChatMessageType_List));
        }
        ChatCenter.Chat chat = center.Chats.Find(c => c.type == Common.ChatMessageType.ChatMessageType_List);
        // The award line has no sender name.
        Assert.Equal(string.Empty, chat.srcName);
        // In this text, AwardType 4 and 5 show as links to cards 9 and 6 by name, 1 as gold and
        // LastAwards as the last blow with Cash, and each player links by uid.
        Assert.Equal("The world boss has been defeated! Awards:\n"
            + "<a href=\"event:user_100001\"><u>Alice</u></a> gets <a href=\"event:card_9\"><u>[Iron Dragon]</u></a> for 500 honor.\n"
            + "<a href=\"event:user_100002\"><u>Bob</u></a> gets <a href=\"event:card_6\"><u>[Thunder]</u></a> for 300 honor.\n"
            + "<a href=\"event:user_100003\"><u>Carol</u></a> gets 1000 gold for 100 honor.\n"
            + "<a href=\"event:user_100002\"><u>Bob</u></a> struck the last blow and gets Cash 50.", chat.content);
    }

    [Fact]
    public void SystemTipsComeRoundEveryThreeHundredSeconds()
    {
        TestGame.Boot();
        UserData.Instance.Info = null;
        ChatCenter center = ChatCenter.Instance;
        // The tip timer is private, so the test sets the time of the last tip by reflection
        // instead of waiting.
        FieldInfo timer = typeof(ChatCenter).GetField("m_fAutoTipTimer", BindingFlags.NonPublic | BindingFlags.Instance);
        JsonData tips = FileUtils.ReadResourceTextToJson("Language/autotips_en")["tips"];

        // 290 s since the last tip is under the 300 s period, so this frame adds no tip.
        timer.SetValue(center, Time.realtimeSinceStartup - 290f);
        FrameLoop.Frame();
        Assert.Empty(center.Chats);
        // The loop runs one more round than there are tips: with 3 tips, i goes from 0 to 3 and
        // expects tips 0, 1, 2 and then 0 again, so the list wraps.
        for (int i = 0; i <= tips.Count; i++)
        {
            timer.SetValue(center, Time.realtimeSinceStartup - 301f);
            FrameLoop.Frame();
            Assert.Equal(tips[i % tips.Count].ToString(), center.Chats[i].content);
            Assert.Equal("sys", center.Chats[i].channelName);
        }
        // Without moving the timer back, a further frame adds no tip, so the count stays
        // tips.Count + 1.
        FrameLoop.Frame();
        Assert.Equal(tips.Count + 1, center.Chats.Count);
    }
}
