/*
 * Keeps the client's chat history and links it to the chat server protocol. The Instance getter
 * finds or creates one persistent ChatCenter, and Init then registers the server message handlers
 * and opens the connection. Incoming channel and direct messages are parsed into Chat records and
 * go through AddChat into a capped list, or trigger game events for boss, legion and notification
 * types. Send methods filter text and write protocol messages unless a ban is active. Update pumps
 * MsgHandler and, every five minutes, turns a localized tip into a fake broadcast packet that goes
 * back through the normal channel handler.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using LitJson;

public class ChatCenter : MonoBehaviour
{
    /// <summary>
    /// One chat line as shown to the UI; every construction takes the next value of a shared static
    /// counter, so later-built chats carry higher counters.
    /// </summary>
    public class Chat
    {
        public Chat()
        {
            this.counter = ++ChatCenter.Chat.s_counter;
        }

        /// <summary>
        /// Greater than zero makes OnServerToChannel hand the chat to GameClient.NextTick with this
        /// value instead of adding it at once; only the Label message type sets it (600).
        /// </summary>
        public float delay;
        /// <summary>
        /// Order stamp used by GetNewChatIndex; assigned when the object is built, not when it is
        /// added to the list.
        /// </summary>
        public int counter;
        public Common.ChatMessageType type;
        public string channelName;
        public bool bIsSystem;
        public string srcUID;
        public string srcName;
        public string dstName;
        public string content;
        public DateTime time;
        /// <summary>
        /// Left true for channel messages; direct messages, the welcome line and the
        /// whisper-failure notice set it false.
        /// </summary>
        public bool bBroadCast = true;
        /// <summary>
        /// Set false for the whisper-failure notice and boss award summaries.
        /// </summary>
        public bool bNeedChannelName = true;

        /// <summary>
        /// Shared across all Chat instances, including chats built for fake tip packets and chats
        /// that are later dropped.
        /// </summary>
        static public int s_counter = 0;
    }

    /// <summary>
    /// Set only by the Instance getter; Awake reads it to remove extra ChatCenter objects.
    /// </summary>
    static ChatCenter _instance = null;

    /// <summary>
    /// Once OnBan sets this, the three send methods return without sending; m_n32BanTime is only
    /// stored and logged here.
    /// </summary>
    bool m_bIsBan = false;
    int m_n32BanTime = 0;

    List<Chat> m_listChats = null;
    bool m_bNoticeNewChat = false;

    // tips of how to use in-game function
    string[] m_arrAutoTips = null;
    int m_iAutoTipIndex = 0;
    float m_fAutoTipTimer;

    /// <summary>
    /// Only destroys this object when another instance is already registered; the first object
    /// found by the Instance getter is kept.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
    }

    /// <summary>
    /// Lazily finds or creates the single ChatCenter, then runs Init and marks it
    /// DontDestroyOnLoad. Init runs only on this first access, so an object placed in a scene has
    /// no chat list or handlers until something reads Instance.
    /// </summary>
    public static ChatCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                // search for an existing chat center
                _instance = FindObjectOfType(typeof(ChatCenter)) as ChatCenter;

                // create a chat center if one is not found
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<ChatCenter>();
                }

                _instance.Init();
                _instance.gameObject.name = "ChatCenter";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; entries can be removed from the front at any time by
    /// AddChat's cap.
    /// </summary>
    public List<Chat> Chats
    {
        get
        {
            return this.m_listChats;
        }
    }

    /// <summary>
    /// Drops system chats with null or empty content, appends everything else, raises Dirty, then
    /// trims from the front so at most 100 chats remain. Example: with 100 stored, adding one
    /// removes the oldest and leaves 100.
    /// </summary>
    void AddChat(Chat chat)
    {
        if (chat.bIsSystem && string.IsNullOrEmpty(chat.content))
        {
            return;
        }

        this.m_listChats.Add(chat);
        this.Dirty = true;

        while (this.m_listChats.Count > 100)
        {
            this.m_listChats.RemoveAt(0);
        }
    }

    /// <summary>
    /// Also lowers Dirty, so no new-chat notice remains after clearing.
    /// </summary>
    public void ClearChat()
    {
        this.m_listChats.Clear();
        this.Dirty = false;
    }

    /// <summary>
    /// Scans from the end for the last chat whose counter is at most the given one and returns the
    /// index after it, i.e. where chats newer than that counter begin. Example: counters 5,6,7 with
    /// counter 6 gives 2; counter 7 gives 3 (nothing new); counter 4 gives 0.
    /// </summary>
    public int GetNewChatIndex(int counter)
    {
        int index = this.m_listChats.Count - 1;
        for (; index >= 0; --index)
        {
            if (this.m_listChats[index].counter <= counter)
            {
                break;
            }
        }

        return index + 1;
    }

    /// <summary>
    /// New-chat flag: AddChat sets it, ClearChat clears it, and anyone can reset it through the
    /// setter.
    /// </summary>
    public bool Dirty
    {
        set
        {
            this.m_bNoticeNewChat = value;
        }

        get
        {
            return this.m_bNoticeNewChat;
        }
    }
    private void Init()
    {
        // The list must exist before the handlers below can add chats to it.
        this.m_listChats = new List<Chat>();

        // HEART_ACK goes to OnReturnCode, which reads an error code that follows the NullMsg
        // header.
        Protocol.RegisterMsg((int)Protocol.SC.HEART_ACK, OnReturnCode);
        Protocol.RegisterMsg((int)Protocol.SC.LOGIN_ACK, OnLoginAck);
        Protocol.RegisterMsg((int)Protocol.SC.ENTER_CHANNEL_SUCESS, OnEnterChannelSucess);
        Protocol.RegisterMsg((int)Protocol.SC.ENTER_CHANNEL_FAILURE, EnterChannelFailure);
        Protocol.RegisterMsg((int)Protocol.SC.CHANNEL_CHAT_NOTIFY, OnServerToChannel);
        Protocol.RegisterMsg((int)Protocol.SC.TARGET_CHAT_NOTIFY, OnServerToTarget);
        Protocol.RegisterMsg((int)Protocol.SC.BAN, OnBan);

        // Handlers are registered before the connection is opened, so no early server reply is
        // missed.
        MsgHandler.Instance.Open();

        // init sysytem tips
        InitAutoTips();
    }
    /// <summary>
    /// Loads the "tips" array from the resource file for the current language; if the file yields
    /// null, m_arrAutoTips stays null and UpdateAutoTips never posts anything.
    /// </summary>
    private void InitAutoTips()
    {
        string tipfile = "Language/autotips_" + LanguageSystem.Instance.CurrentLanguage;
        JsonData data = FileUtils.ReadResourceTextToJson(tipfile);
        if (data != null)
        {
            JsonData tips = data["tips"];
            int len = tips.Count;
            m_arrAutoTips = new string[len];
            for (int i = 0; i < len; ++i)
            {
                m_arrAutoTips[i] = tips[i].ToString();
            }

            // Starts the tip timer now, so the first tip appears about 300 seconds after loading.
            m_fAutoTipTimer = Time.realtimeSinceStartup;
        }
    }
    #region 发送聊天

    /// <summary>
    /// Sends a whisper: the message object, then the target id, then the content passed through the
    /// sensitive-word filter, in that order.
    /// </summary>
    public void SendToTarget(string targetid, string content)
    {
        if (m_bIsBan)
        {
            return;
        }

        Protocol.SendToTarget req = new Protocol.SendToTarget(0);
        req.m_n32MessageType = (int)Common.ChatMessageType.ChatMessageType_Wisper;
        Protocol.Message m = new Protocol.Message();
        m.AddObject(req);
        m.AddString(targetid);
        m.AddString(LanguageSystem.Instance.Sensitive.Filter(content));
        MsgHandler.Instance.Send(m);
        m.Close();
    }

    /// <summary>
    /// Sends to the fixed "chat_world" channel using the same header, channel name, filtered
    /// content layout as the other send methods.
    /// </summary>
    public void SendToWorldChannel(string content)
    {
        if (m_bIsBan)
        {
            return;
        }

        Protocol.SendToChannel req = new Protocol.SendToChannel(0);
        req.m_n32MessageType = (int)Common.ChatMessageType.ChatMessageType_Channel;
        Protocol.Message m = new Protocol.Message();
        m.AddObject(req);
        m.AddString("chat_world");
        m.AddString(LanguageSystem.Instance.Sensitive.Filter(content));
        MsgHandler.Instance.Send(m);
        m.Close();
    }

    /// <summary>
    /// Also skips sending when the user has no legion or LegionID is 0; the channel name is
    /// "Legion_" plus the ID, e.g. ID 42 gives "Legion_42", the same form EnterChannel joins and
    /// OnServerToChannel matches.
    /// </summary>
    public void SendToLegion(string content)
    {
        if (m_bIsBan || UserData.Instance.Legion == null || UserData.Instance.Legion.LegionID == 0)
        {
            return;
        }

        Protocol.SendToChannel req = new Protocol.SendToChannel(0);
        req.m_n32MessageType = (int)Common.ChatMessageType.ChatMessageType_Channel;
        Protocol.Message m = new Protocol.Message();
        m.AddObject(req);
        m.AddString("Legion_" + UserData.Instance.Legion.LegionID);
        m.AddString(LanguageSystem.Instance.Sensitive.Filter(content));
        MsgHandler.Instance.Send(m);
        m.Close();
    }

    #endregion

    #region 接受聊天

    /// <summary>
    /// Handles direct-to-user messages. BroadCast and SayDel types only trigger events
    /// (OnServerNotification, OnLegionBattle); whisper, legion and group types become chats, and
    /// any other type is logged and dropped. Always returns true.
    /// </summary>
    private bool OnServerToTarget(byte[] buffer)
    {
        Protocol.ServerToTarget ack = Protocol.ServerToTarget.Parse(buffer);
        Chat chat = null;
        switch (ack.m_n32MessageType)
        {
            case (int)Common.ChatMessageType.ChatMessageType_BroadCast:

                OnServerNotification(ack);

                DebugLog.Log(ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                break;
            case (int)Common.ChatMessageType.ChatMessageType_Wisper:
                {
                    chat = new Chat();
                    chat.channelName = "wisper";
                    chat.bIsSystem = false;
                }
                break;
            case (int)Common.ChatMessageType.ChatMessageType_Legion:
                chat = new Chat();
                chat.channelName = "legion";
                chat.bIsSystem = true;
                break;
            case (int)Common.ChatMessageType.ChatMessageType_Group:
                chat = new Chat();
                chat.channelName = "sys";
                chat.bIsSystem = true;
                break;
            case (int)Common.ChatMessageType.ChatMessageType_SayDel:
                OnLegionBattle(ack);
                break;
            default:
                Debug.Log("-------(): " + ack.m_n32MessageType.ToString());
                break;
        }

        if (chat != null)
        {
            // Every chat built here is marked non-broadcast and stamped with the local receive
            // time, not a server time.
            chat.bBroadCast = false;
            chat.type = (Common.ChatMessageType)ack.m_n32MessageType;
            chat.srcUID = ack.src_id;
            chat.srcName = ack.src_name;
            chat.dstName = ack.dst_name;
            chat.content = ack.content;
            chat.time = System.DateTime.Now;
            AddChat(chat);
        }

        return true;
    }

    /// <summary>
    /// Handles channel messages, including fake tip packets from FakeServerToChannel. Each type
    /// either builds a chat with a channel name and system flag, calls a world-boss handler, or is
    /// logged and dropped. Always returns true.
    /// </summary>
    private bool OnServerToChannel(byte[] buffer)
    {
        Protocol.ServerToChannel ack = Protocol.ServerToChannel.Parse(buffer);
        Chat chat = null;
        switch (ack.m_n32MessageType)
        {
            case (int)Common.ChatMessageType.ChatMessageType_BroadCast:
                chat = new Chat();
                chat.channelName = "sys";
                chat.bIsSystem = true;
                break;
            case (int)Common.ChatMessageType.ChatMessageType_Channel:
                chat = new Chat();
                // Legion channels are named "Legion_<id>"; a message for another legion is
                // dropped. Example: "Legion_42" is kept only when the user's LegionID is 42.
                // int.Parse throws if the remainder is not a number.
                if (ack.dst_name.StartsWith("Legion_"))
                {
                    string strID = ack.dst_name.Replace("Legion_", string.Empty);
                    if (UserData.Instance.Legion.LegionID != int.Parse(strID))
                    {
                        chat = null;
                        break;
                    }
                    else
                    {
                        chat.channelName = "legion";
                    }

                }
                else
                {
                    chat.channelName = "world";
                }

                chat.bIsSystem = false;
                break;
            // Say, SayBlock and List types never produce a chat here: the first two update boss
            // state or UI, and List builds its own award chat in OnWorldBossAward.
            case (int)Common.ChatMessageType.ChatMessageType_Say:
                OnWorldBossActive(ack);
                break;
            case (int)Common.ChatMessageType.ChatMessageType_FriendSys:
                chat = new Chat();
                chat.channelName = "sys";
                chat.bIsSystem = true;
                break;
            case (int)Common.ChatMessageType.ChatMessageType_SayBlock:
                OnWorldBossHP(ack);
                break;
            case (int)Common.ChatMessageType.ChatMessageType_List:
                OnWorldBossAward(ack);
                break;
            case (int)Common.ChatMessageType.ChatMessageType_ListAction:
                chat = new Chat();
                chat.channelName = "legion";
                chat.bIsSystem = false;
                break;
            case (int)Common.ChatMessageType.ChatMessageType_Label:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                    chat.delay = 600f;
                    DebugLog.Log("OnServerToChannel-LegionBattleEnd:  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;
            case (int)Common.ChatMessageType.ChatMessageType_RankActive:
                {
                    chat = new Chat();
                    chat.channelName = "sys";
                    chat.bIsSystem = true;
                    DebugLog.Log("OnServerToChannel:  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;
            default:
                {
                    DebugLog.Log("OnServerToChannel(default):  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
                }
                break;
        }

        if (chat != null)
        {
            chat.type = (Common.ChatMessageType)ack.m_n32MessageType;
            chat.srcUID = ack.src_id;
            chat.srcName = ack.src_name;
            // Sender ids starting with "php" whose name equals the id get an empty display name;
            // the fake tip packet writes "php" for both of its first two strings.
            if (ack.src_id.StartsWith("php") && ack.src_name == ack.src_id)
            {
                chat.srcName = string.Empty;
            }

            chat.dstName = ack.dst_name;
            chat.content = ack.content;
            chat.time = System.DateTime.Now;
            // A delayed chat is added later through NextTick, so its counter can be lower than
            // chats added before it.
            if (chat.delay > 0.0f)
            {
                GameClient.Instance.NextTick(
                    delegate()
                    {
                        AddChat(chat);
                    }
                , chat.delay);
            }
            else
            {
                AddChat(chat);
            }
        }

        return true;
    }

    /// <summary>
    /// Reads a ban message: an int body length right after the Ban struct, then that many UTF-8
    /// bytes holding the ban time as decimal text. Example: if the struct is 8 bytes, the length is
    /// at bytes 8–11 and the text starts at byte 12. A non-numeric body makes int.Parse throw
    /// before the ban flag is set.
    /// </summary>
    private bool OnBan(byte[] buffer)
    {
        // ban code
        int messageStructSize = Marshal.SizeOf(typeof(Protocol.Ban));
        int bodylen = (int)Protocol.BytesToStruct(buffer, messageStructSize, typeof(int));

        messageStructSize += 4;

        string data = Encoding.UTF8.GetString(buffer, messageStructSize, bodylen);
        m_n32BanTime = int.Parse(data);
        m_bIsBan = true;

        DebugLog.Log(" ban time " + m_n32BanTime);
        return true;
    }
    #endregion

    /// <summary>
    /// MsgHandler is polled from this object's Update, so network messages are only handled while
    /// this component is active.
    /// </summary>
    void Update()
    {
        MsgHandler.Instance.Update();
        UpdateAutoTips();
    }

    /// <summary>
    /// Every 300 realtime seconds posts the next tip and moves the index in a loop. Example with 3
    /// tips: 0, 1, 2, then back to 0. Realtime is used, so the interval is not affected by time
    /// scale.
    /// </summary>
    void UpdateAutoTips()
    {
        if (m_arrAutoTips != null
            && (Time.realtimeSinceStartup - m_fAutoTipTimer) > 300f
            && m_arrAutoTips.Length > 0)
        {
            m_fAutoTipTimer = Time.realtimeSinceStartup;
            if (m_iAutoTipIndex < m_arrAutoTips.Length)
            {
                FakeServerToChannel(m_arrAutoTips[m_iAutoTipIndex]);
            }

            m_iAutoTipIndex = m_iAutoTipIndex < (m_arrAutoTips.Length - 1) ? (++m_iAutoTipIndex) : 0;
        }
    }

    /// <summary>
    /// 构造伪封包
    /// </summary>
    void FakeServerToChannel(string tips)
    {
        // Empty tips are skipped, but UpdateAutoTips has already advanced its index and timer, so
        // the next tip waits another full interval.
        if (string.IsNullOrEmpty(tips))
        {
            return;
        }

        // Builds the same byte layout the channel handler parses: a default header, the message
        // type as an int, then four strings, each as an int byte length followed by its UTF-8
        // bytes.
        MemoryStream stream = new MemoryStream();

        Protocol.ServerToChannel fake_content = new Protocol.ServerToChannel(0);

        // 写入包头
        byte[] arrBuf = Protocol.StructToBytes(fake_content.head);
        stream.Write(arrBuf, 0, arrBuf.Length);

        // 写入系统消息类型
        arrBuf = BitConverter.GetBytes((int)Common.ChatMessageType.ChatMessageType_BroadCast);
        stream.Write(arrBuf, 0, arrBuf.Length);

        // Four strings in order: two "php" values, an empty string and the tip text; the equal
        // "php" pair triggers the empty-sender rule in OnServerToChannel.
        string[] arrSys = { "php", "php", string.Empty, tips };

        for (int k = 0; k < arrSys.Length; ++k)
        {
            arrBuf = Encoding.UTF8.GetBytes(arrSys[k]);
            byte[] len = BitConverter.GetBytes(arrBuf.Length);

            stream.Write(len, 0, len.Length);
            stream.Write(arrBuf, 0, arrBuf.Length);
        }

        byte[] content = stream.ToArray();

        stream.Dispose();

        // Feeds the bytes straight to the handler instead of the network, so tips go through the
        // same parsing and AddChat rules as server broadcasts.
        OnServerToChannel(content);
    }

    /// <summary>
    /// Registered for HEART_ACK and checks the header type again before reading an int error code
    /// after the NullMsg struct; other codes are ignored.
    /// </summary>
    private bool OnReturnCode(byte[] buffer)
    {
        Protocol.NullMsg code = (Protocol.NullMsg)Protocol.BytesToStruct(buffer, typeof(Protocol.NullMsg));
        int messageStructSize = Marshal.SizeOf(typeof(Protocol.NullMsg));

        if (code.head.type == (int)Protocol.SC.HEART_ACK)
        {
            int errcode = (int)Protocol.BytesToStruct(buffer, messageStructSize, typeof(int));

            switch (errcode)
            {
                // Duplicate login: disconnects, shows a message box, and on confirm OnErrorConfirm
                // logs the client out.
                case (int)Protocol.ErrCode.ErrCode_Login:
                    {
                        DebugLog.Log("*****error*****error*****player will live game*****error*****error*****");
                        MsgHandler.Instance.Disconnect();
                        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                        {
                            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                            msgBox.Init("chat_dup_login", "dialog_sclose");
                            msgBox.SetCallback(OnErrorConfirm);
                        });
                    }
                    break;
                case (int)Protocol.ErrCode.ErrCode_CliSend:
                    {
                        DebugLog.Log("player doesn't login, will reconnect Chat Server");
                    }
                    break;
                // A failed whisper is shown as a local whisper-channel notice with localized text
                // and no sender.
                case (int)Protocol.ErrCode.ErrCode_TargetOnOff:
                    {
                        Chat chat = new Chat();
                        chat.channelName = "wisper";
                        chat.bIsSystem = false;
                        chat.bBroadCast = false;
                        chat.bNeedChannelName = false;
                        chat.type = Common.ChatMessageType.ChatMessageType_Channel;
                        chat.content = LanguageSystem.Instance.IDTable.GetUIString("Chat_pri_fail");
                        chat.time = System.DateTime.Now;
                        AddChat(chat);
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads an int status after the NullMsg header; anything other than 1 returns false and leaves
    /// the client not logged in. On success it marks the login, sends a heartbeat and joins the
    /// legion channel.
    /// </summary>
    private bool OnLoginAck(byte[] buffer)
    {
        int messageStructSize = Marshal.SizeOf(typeof(Protocol.NullMsg));
        int n32IsOk = (int)Protocol.BytesToStruct(buffer, messageStructSize, typeof(int));
        if (n32IsOk != 1)
        {
            return false;
        }

        MsgHandler.Instance.Logined = true;
        MsgHandler.Instance.SendHeart();
        EnterChannel();

        // The welcome line is only added to an empty history, so a later login with chats already
        // stored adds no second welcome; this chat has no time set.
        if (this.Chats.Count == 0)
        {
            Chat chat = new Chat();
            chat.bIsSystem = true;
            chat.channelName = "sys";
            chat.bBroadCast = false;
            chat.content = LanguageSystem.Instance.IDTable.GetUIString("chat_welcome");
            AddChat(chat);
        }

        return true;
    }

    /// <summary>
    /// Joins "Legion_&lt;id&gt;" only when the user has a legion with a non-zero ID; the world
    /// channel needs no join here.
    /// </summary>
    private void EnterChannel()
    {
        if (UserData.Instance.Legion == null || UserData.Instance.Legion.LegionID == 0)
        {
            return;
        }

        Protocol.EnterChannel req = new Protocol.EnterChannel(0);

        string channel = "Legion_" + UserData.Instance.Legion.LegionID;

        Protocol.Message m = new Protocol.Message();
        m.AddObject(req);
        m.AddString(channel);
        
        MsgHandler.Instance.Send(m);
        m.Close();
    }

    /// <summary>
    /// Only logs the header size and friend count; Init registers no handler for it.
    /// </summary>
    private bool OnGetLiveFriendList(byte[] buffer)
    {
        Protocol.FriendsListLive ack = (Protocol.FriendsListLive)Protocol.BytesToStruct(buffer, typeof(Protocol.FriendsListLive));
        DebugLog.Log("Live Friends " + ack.head.size + " " + ack.m_n32FriendsCnt);
        return true;
    }

    /// <summary>
    /// Reads the channel name that follows the struct and a 4-byte field. The length treats
    /// head.size as counting the bytes after the size field itself. Example: head.size 40 as a
    /// 4-byte int and a 16-byte struct gives start 20 and length 40 + 4 − 16 − 4 = 24, ending at
    /// byte 44.
    /// </summary>
    private bool OnEnterChannelSucess(byte[] buffer)
    {
        Protocol.EnterChannelSucess ack = (Protocol.EnterChannelSucess)Protocol.BytesToStruct(buffer, typeof(Protocol.EnterChannelSucess));
        int messageStructSize = Marshal.SizeOf(typeof(Protocol.EnterChannelSucess));
        string ch_srv = Encoding.UTF8.GetString(buffer, messageStructSize + 4, ack.head.size + Marshal.SizeOf(ack.head.size.GetType()) - messageStructSize - 4);
        DebugLog.Log("Enter Channel " + ch_srv + " Sucess");
        return true;
    }

    /// <summary>
    /// Same layout and length rule as OnEnterChannelSucess, logged as a failure.
    /// </summary>
    private bool EnterChannelFailure(byte[] buffer)
    {
        Protocol.EnterChannelFailure ack = (Protocol.EnterChannelFailure)Protocol.BytesToStruct(buffer, typeof(Protocol.EnterChannelFailure));
        int messageStructSize = Marshal.SizeOf(typeof(Protocol.EnterChannelFailure));
        string ch_srv = Encoding.UTF8.GetString(buffer, messageStructSize + 4, ack.head.size + Marshal.SizeOf(ack.head.size.GetType()) - messageStructSize - 4);
        DebugLog.Log("Enter Channel " + ch_srv + " Failure");
        return true;
    }

    /// <summary>
    /// Matches the broadcast content against fixed keywords; unknown keywords and "exitlegion" do
    /// nothing. "joinlegion" and "outlegion" both reload the user's legion over HTTP.
    /// </summary>
    private void OnServerNotification(Protocol.ServerToTarget ack)
    {
        switch (ack.content)
        {
            case "boss":
                UISystem.Instance.BroadcastMessage("OnFightEnd");
                break;
            case "joinlegion":
                HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, this.OnAckUserLegion);
                break;
            case "exitlegion":
                break;
            case "outlegion":
                HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, this.OnAckUserLegion);
                break;
            case "box":
                UserData.Instance.Info.SalaryCount++;
                break;
            case "thieve":
                UISystem.Instance.Root.SendMessage("CreateThievesNotice");
                break;
            case "friend":
                UserData.Instance.Info.FriendApplyNum++;
                break;
            case "pay":
                UserData.Instance.RequestUserInfo();
                break;
        }

    }

    private void PopLegionHint()
    {
    }

    /// <summary>
    /// Replaces the stored legion with the server data, then broadcasts an enter or reject event
    /// and shows a box depending on whether LegionID is now 0. Network errors or unsuccessful
    /// replies change nothing.
    /// </summary>
    private void OnAckUserLegion(Response res)
    {
        if (res.NetError || !res.Success)
        {
            return;
        }

        UserData.Instance.Legion = new UserLegion(res.Data);


        String[] formatInfo = new String[1];

        if (UserData.Instance.Legion.LegionID == 0)
        {
            formatInfo[0] = UserData.Instance.Legion.LegionName;
            UISystem.Instance.BroadcastMessage("Chat_RejectLegion");
        }
        else
        {
            formatInfo[0] = UserData.Instance.Legion.LegionName;
            UISystem.Instance.BroadcastMessage("Chat_EnterLegion");
        }
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer){
            Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
            msgBox.setFormatInfo(formatInfo);
            // Reads the legion at the time the box is created, which may differ from when the
            // event was broadcast.
            if (UserData.Instance.Legion.LegionID == 0)
            {
                msgBox.Init("chat_exitlegion", "dialog_sclose");
            }
            else
            {
                msgBox.Init("chat_joinlegion", "dialog_sclose");
            }
        });
    }

    /// <summary>
    /// Passes the raw content on to the UI as the event argument.
    /// </summary>
    private void OnLegionBattle(Protocol.ServerToTarget ack)
    {
        DebugLog.Log("OnServerToTarget:  " + ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
        UISystem.Instance.BroadcastMessage("OnLegionBattlePersonChange", ack.content);
    }

    private void OnWorldBossActive(Protocol.ServerToChannel ack)
    {
        UserData.Instance.Info.Boss = true;
    }

    private void OnWorldBossHP(Protocol.ServerToChannel ack)
    {
        UISystem.Instance.BroadcastMessage("OnBossHPChange", ack.content);
    }

    /// <summary>
    /// Builds the award summary chat itself, with the same "php" empty-sender rule as
    /// OnServerToChannel, and formats the content with GetBossAwardMsg.
    /// </summary>
    private void OnWorldBossAward(Protocol.ServerToChannel ack)
    {
        Chat chat = new Chat();
        chat.bNeedChannelName = false;
        chat.channelName = "sys";
        chat.bIsSystem = true;
        chat.type = (Common.ChatMessageType)ack.m_n32MessageType;
        chat.srcUID = ack.src_id;
        chat.srcName = ack.src_name;
        if (ack.src_id.StartsWith("php") && ack.src_name == ack.src_id)
        {
            chat.srcName = string.Empty;
        }

        chat.dstName = ack.dst_name;
        chat.content = GetBossAwardMsg(ack.content);
        chat.time = System.DateTime.Now;
        AddChat(chat);
    }

    /// <summary>
    /// Parses the content as JSON with a "RankAwards" array and an optional "LastAwards" object,
    /// adding one newline and one formatted line for each entry. An entry with an unlisted
    /// AwardType still adds its newline but no text. Example: a GOLD entry then an unknown one
    /// gives begin text, "\n", the coin line, then a trailing "\n".
    /// </summary>
    private string GetBossAwardMsg(string content)
    {
        string text = LanguageSystem.Instance.IDTable.GetUIString("bossAwardBegin");
        JsonData data = JsonMapper.ToObject(content);
        JsonData rankAwardsData = data["RankAwards"];

        for (int n32RankCount = 0; n32RankCount < rankAwardsData.Count; n32RankCount++)
        {
            text += "\n";
            int awardType = int.Parse(rankAwardsData[n32RankCount]["AwardType"].ToString());
            string strLineName = string.Empty;
            string strAwardArgNameValue = rankAwardsData[n32RankCount]["AwardValue"].ToString();

            switch (awardType)
            {
                case (int)Legion.OccupationAward.GOLD:
                    {
                        strLineName = "bossAwardCoinLine";
                    }
                    break;
                case (int)Legion.OccupationAward.CURRENCY:
                    {
                        strLineName = "bossAwardMoneyLine";
                    }
                    break;
                case (int)Legion.OccupationAward.SKILLPOINT:
                    {
                        strLineName = "bossAwardNoteLine";
                    }
                    break;
                case (int)Legion.OccupationAward.CARD:
                    {
                        strLineName = "bossAwardLine";
                        // Card and rune awards treat AwardValue as an id and show the looked-up
                        // name as a link instead of the raw value.
                        string cardID = rankAwardsData[n32RankCount]["AwardValue"].ToString();
                        CardInfo cardInfo = CardDataBase.Instance.GetCardForID(cardID);
                        strAwardArgNameValue = "<a href=\"event:card_" + cardInfo.CardId + "\"><u>[" + cardInfo.CardName + "]</u></a>";
                    }
                    break;
                case (int)Legion.OccupationAward.ACTIONRUNE:
                    {
                        strLineName = "bossAwardLine";
                        string strRuneID = rankAwardsData[n32RankCount]["AwardValue"].ToString();
                        RuneInfo runeInfo = RuneDataBase.Instance.GetRuneForID(strRuneID);
                        strAwardArgNameValue = "<a href=\"event:card_" + runeInfo.RuneId + "\"><u>[" + runeInfo.RuneName + "]</u></a>";
                    }
                    break;
            }

            if (!String.IsNullOrEmpty(strLineName))
            {
                String[] paramList = new String[3];

                String NickName = rankAwardsData[n32RankCount]["NickName"].ToString();
                String Uid = rankAwardsData[n32RankCount]["Uid"].ToString();
                // Template arguments: 0 is a user link built from Uid and NickName, 1 is the award
                // value or link, 2 is the Honor value.
                paramList[0] = "<a href=\"event:user_" + Uid + "\"><u>" + NickName + "</u></a>";
                paramList[1] = strAwardArgNameValue;

                paramList[2] = rankAwardsData[n32RankCount]["Honor"].ToString();

                String lineString = LanguageSystem.Instance.IDTable.GetUIString(strLineName);
                text += Common.FillString(lineString, paramList);
            }
        }

        // The last-hit award uses the "bossAwardEnd" template with two arguments: the user link,
        // and the localized "Award_<type>" name joined directly to the value.
        if (data.Contains("LastAwards"))
        {
            text += "\n";

            rankAwardsData = data["LastAwards"];

            int awardType = int.Parse(rankAwardsData["AwardType"].ToString());

            string strLineName = "bossAwardEnd";
            string awardName = LanguageSystem.Instance.IDTable.GetUIString("Award_" + awardType);
            string AwardValueString = rankAwardsData["AwardValue"].ToString();

            String[] paramList = new String[2];
            String NickName = rankAwardsData["NickName"].ToString();
            String Uid = rankAwardsData["Uid"].ToString();
            paramList[0] = "<a href=\"event:user_" + Uid + "\"><u>" + NickName + "</u></a>";

            paramList[1] = awardName + AwardValueString;

            String lineString = LanguageSystem.Instance.IDTable.GetUIString(strLineName);
            text += Common.FillString(lineString, paramList);
        }

        return text;
    }

    /// <summary>
    /// Ignores the button result; any confirmation logs out.
    /// </summary>
    private void OnErrorConfirm(int ret)
    {
        GameClient.Instance.Logout();
    }
} // class ChatCenter
