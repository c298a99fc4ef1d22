using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 聊天连接: the TCP connection to the chat server (GameClient's chat host and port). A thread
/// connects, sends the login and receives; Update hands what it received to Protocol's handlers on
/// the frame thread.
/// </summary>
public class MsgHandler : Singleton<MsgHandler>
{
    private const float HEART_INTERVAL = 30f;

    private TcpClient m_objClient;
    private string m_strUID;
    private ConcurrentQueue<byte[]> m_queRecv = new ConcurrentQueue<byte[]>();
    private float m_fHeartTime;

    public bool Logined { get; set; }

    /// <summary>
    /// Connects the chat once the player's info is known, unless a connection is up for this
    /// player; the chat center, which runs Update, opens the connection itself when this makes it.
    /// </summary>
    public void Connect()
    {
        bool bExists = UnityEngine.Object.FindObjectOfType(typeof(ChatCenter)) != null;
        ChatCenter center = ChatCenter.Instance;
        UserInfo info = UserData.Instance.Info;
        if (bExists && !(m_objClient != null && info != null && info.UID == m_strUID))
            Open();
    }

    /// <summary>
    /// A new connection as the logged-in player, in place of any earlier one.
    /// </summary>
    public void Open()
    {
        Disconnect();
        UserInfo info = UserData.Instance.Info;
        if (info == null)
        {
            DebugLog.Log("MsgHandler: no player yet, the chat is not connected");
            return;
        }

        Protocol.Message login = new Protocol.Message();
        login.AddObject(new Protocol.Login(0));
        login.AddString(info.UID);
        login.AddString(info.NickName);
        byte[] bytes = login.ToArray();
        login.Close();

        string host = GameClient.Instance.m_strChatHost;
        int port = GameClient.Instance.m_n32ChatPort;
        TcpClient client = new TcpClient();
        ConcurrentQueue<byte[]> queue = new ConcurrentQueue<byte[]>();
        m_objClient = client;
        m_strUID = info.UID;
        m_queRecv = queue;
        Thread thread = new Thread(delegate()
        {
            try
            {
                client.Connect(host, port);
                NetworkStream stream = client.GetStream();
                stream.Write(bytes, 0, bytes.Length);
                byte[] buffer;
                while ((buffer = Protocol.ReadMessage(stream)) != null)
                    queue.Enqueue(buffer);
            }
            catch (Exception e)
            {
                DebugLog.Log("MsgHandler: " + host + ":" + port + " " + e.Message);
            }
            DebugLog.Log("MsgHandler: the chat connection ended");
            Interlocked.CompareExchange(ref m_objClient, null, client);
        });
        thread.IsBackground = true;
        thread.Start();
    }

    public void Send(Protocol.Message m)
    {
        if (!Logined)
        {
            DebugLog.Log("MsgHandler: not logged in to the chat, nothing sent");
            return;
        }

        try
        {
            byte[] bytes = m.ToArray();
            m_objClient.GetStream().Write(bytes, 0, bytes.Length);
        }
        catch (Exception e)
        {
            DebugLog.Log("MsgHandler: send failed, " + e.Message);
            Disconnect();
        }
    }

    public void SendHeart()
    {
        m_fHeartTime = Time.realtimeSinceStartup;
        Protocol.Message m = new Protocol.Message();
        m.AddObject(new Protocol.Heart(0));
        Send(m);
        m.Close();
    }

    public void Disconnect()
    {
        Logined = false;
        if (m_objClient != null)
            m_objClient.Close();
        m_objClient = null;
    }

    public void Update()
    {
        byte[] buffer;
        while (m_queRecv.TryDequeue(out buffer))
            Protocol.Dispatch(buffer);

        if (Logined && Time.realtimeSinceStartup - m_fHeartTime > HEART_INTERVAL)
            SendHeart();
    }
}
