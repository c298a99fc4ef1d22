// Stand-in for the game's chat server: TCP on 127.0.0.1, the binary protocol of src/Protocol.cs.
// A message is an int32 size (the bytes after it), an int32 type, then int32s and strings (an int32
// length and UTF-8 bytes). It answers the login (uid, name) and the heartbeat, lets a client enter a
// channel (its legion's, "Legion_<id>"), relays a line to the clients in its channel ("chat_world":
// every logged-in client) with the message type the sender gave, delivers a whisper to the client
// logged in as its target or answers the sender ErrCode_TargetOnOff.
//   ChatServer chat = ChatServer.Start(0);   // port 0 picks a free port: chat.Port
//   chat.Stop();
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
    public sealed class ChatServer
    {
        // Protocol.CS, Protocol.SC and Protocol.ErrCode of src/Protocol.cs
        private const int LOGIN = 1, HEART = 2, ENTER_CHANNEL = 3, SEND_TO_CHANNEL = 4, SEND_TO_TARGET = 5;
        private const int LOGIN_ACK = 101, HEART_ACK = 102, ENTER_CHANNEL_SUCESS = 103, CHANNEL_CHAT_NOTIFY = 105, TARGET_CHAT_NOTIFY = 106;
        private const int ErrCode_OK = 0, ErrCode_CliSend = 2, ErrCode_TargetOnOff = 3;
        private const string World = "chat_world";

        private sealed class Client
        {
            public TcpClient Tcp;
            public string Uid;
            public string Name;
            public readonly HashSet<string> Channels = new HashSet<string>();

            /// Sends a message of the type with the fields: int or string each.
            public void Send(int type, params object[] fields)
            {
                MemoryStream body = new MemoryStream();
                body.Write(BitConverter.GetBytes(type));
                foreach (object field in fields)
                {
                    if (field is int n)
                        body.Write(BitConverter.GetBytes(n));
                    else
                    {
                        byte[] text = Encoding.UTF8.GetBytes((string)field);
                        body.Write(BitConverter.GetBytes(text.Length));
                        body.Write(text);
                    }
                }
                byte[] bytes = new byte[4 + body.Length];
                BitConverter.GetBytes((int)body.Length).CopyTo(bytes, 0);
                body.ToArray().CopyTo(bytes, 4);
                try
                {
                    lock (this)
                        Tcp.GetStream().Write(bytes);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // gone: its own thread removes it
                }
            }
        }

        private readonly TcpListener m_listener;
        private readonly List<Client> m_clients = new List<Client>();

        private ChatServer(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public static ChatServer Start(int port)
        {
            ChatServer server = new ChatServer(port);
            server.m_listener.Start();
            new Thread(server.Accept) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            m_listener.Stop();
            lock (m_clients)
            {
                foreach (Client c in m_clients)
                    c.Tcp.Close();
                m_clients.Clear();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = m_listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                Client client = new Client { Tcp = tcp };
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Client client)
        {
            try
            {
                NetworkStream stream = client.Tcp.GetStream();
                byte[] size = new byte[4];
                while (ReadFully(stream, size))
                {
                    byte[] body = new byte[BitConverter.ToInt32(size, 0)];
                    if (!ReadFully(stream, body))
                        break;
                    Handle(client, body);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
            lock (m_clients)
                m_clients.Remove(client);
            client.Tcp.Close();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                    return false;
            return true;
        }

        private void Handle(Client client, byte[] body)
        {
            int pos = 0;
            int type = Int(body, ref pos);
            if (client.Uid == null && type != LOGIN)
            {
                client.Send(HEART_ACK, ErrCode_CliSend);
                return;
            }

            switch (type)
            {
                case LOGIN:
                    client.Uid = Str(body, ref pos);
                    client.Name = Str(body, ref pos);
                    lock (m_clients)
                    {
                        client.Channels.Add(World);
                        m_clients.Add(client);
                    }
                    client.Send(LOGIN_ACK, 1);
                    break;
                case HEART:
                    client.Send(HEART_ACK, ErrCode_OK);
                    break;
                case ENTER_CHANNEL:
                    {
                        string channel = Str(body, ref pos);
                        lock (m_clients)
                            client.Channels.Add(channel);
                        client.Send(ENTER_CHANNEL_SUCESS, channel);
                    }
                    break;
                case SEND_TO_CHANNEL:
                    {
                        int messageType = Int(body, ref pos);
                        string channel = Str(body, ref pos);
                        string content = Str(body, ref pos);
                        foreach (Client to in Find(c => c.Channels.Contains(channel)))
                            to.Send(CHANNEL_CHAT_NOTIFY, messageType, client.Uid, client.Name, channel, content);
                    }
                    break;
                case SEND_TO_TARGET:
                    {
                        int messageType = Int(body, ref pos);
                        string target = Str(body, ref pos);
                        string content = Str(body, ref pos);
                        List<Client> targets = Find(c => c.Uid == target);
                        if (targets.Count == 0)
                            client.Send(HEART_ACK, ErrCode_TargetOnOff);
                        foreach (Client to in targets)
                            to.Send(TARGET_CHAT_NOTIFY, messageType, client.Uid, client.Name, to.Name, content);
                    }
                    break;
            }
        }

        private List<Client> Find(Predicate<Client> match)
        {
            lock (m_clients)
                return m_clients.FindAll(match);
        }

        private static int Int(byte[] body, ref int pos)
        {
            pos += 4;
            return BitConverter.ToInt32(body, pos - 4);
        }

        private static string Str(byte[] body, ref int pos)
        {
            int len = Int(body, ref pos);
            pos += len;
            return Encoding.UTF8.GetString(body, pos - len, len);
        }
    }
}
