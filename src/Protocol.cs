using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// 聊天协议: the chat server's binary messages. Each begins with a head (size, type), where size
/// counts the bytes after the size field; a struct is followed by its strings, each an int32 length
/// and UTF-8 bytes.
/// </summary>
public class Protocol
{
    public delegate bool MsgCallback(byte[] buffer);

    /// <summary>
    /// Client to server.
    /// </summary>
    public enum CS
    {
        LOGIN = 1,          // + uid, nick name
        HEART,
        ENTER_CHANNEL,      // + channel
        SEND_TO_CHANNEL,    // + channel, content
        SEND_TO_TARGET      // + target uid, content
    }

    /// <summary>
    /// Server to client.
    /// </summary>
    public enum SC
    {
        LOGIN_ACK = 101,        // + int, 1 when logged in
        HEART_ACK,              // + int ErrCode: the answer to a heartbeat, and the server's errors
        ENTER_CHANNEL_SUCESS,   // + channel
        ENTER_CHANNEL_FAILURE,  // + channel
        CHANNEL_CHAT_NOTIFY,    // + int message type, src_id, src_name, dst_name (channel), content
        TARGET_CHAT_NOTIFY,     // + int message type, src_id, src_name, dst_name, content
        BAN                     // + ban time
    }

    public enum ErrCode
    {
        ErrCode_OK = 0,
        ErrCode_Login,          // the same player logged in elsewhere
        ErrCode_CliSend,        // sent before the login
        ErrCode_TargetOnOff     // the whisper's target is not connected
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MsgHead
    {
        public int size;
        public int type;

        public MsgHead(int type)
        {
            this.size = 0;
            this.type = type;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NullMsg
    {
        public MsgHead head;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Ban
    {
        public MsgHead head;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannelSucess
    {
        public MsgHead head;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannelFailure
    {
        public MsgHead head;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FriendsListLive
    {
        public MsgHead head;
        public int m_n32FriendsCnt;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Login
    {
        public MsgHead head;

        public Login(int n)
        {
            head = new MsgHead((int)CS.LOGIN);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Heart
    {
        public MsgHead head;

        public Heart(int n)
        {
            head = new MsgHead((int)CS.HEART);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannel
    {
        public MsgHead head;

        public EnterChannel(int n)
        {
            head = new MsgHead((int)CS.ENTER_CHANNEL);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendToChannel
    {
        public MsgHead head;
        public int m_n32MessageType;

        public SendToChannel(int n)
        {
            head = new MsgHead((int)CS.SEND_TO_CHANNEL);
            m_n32MessageType = 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendToTarget
    {
        public MsgHead head;
        public int m_n32MessageType;

        public SendToTarget(int n)
        {
            head = new MsgHead((int)CS.SEND_TO_TARGET);
            m_n32MessageType = 0;
        }
    }

    /// <summary>
    /// A chat to a channel; only its head is a struct's bytes, the rest is read by Parse.
    /// </summary>
    public struct ServerToChannel
    {
        public MsgHead head;
        public int m_n32MessageType;
        public string src_id;
        public string src_name;
        public string dst_name;
        public string content;

        public ServerToChannel(int n)
        {
            head = new MsgHead((int)SC.CHANNEL_CHAT_NOTIFY);
            m_n32MessageType = 0;
            src_id = src_name = dst_name = content = string.Empty;
        }

        public static ServerToChannel Parse(byte[] buffer)
        {
            ServerToChannel ack = new ServerToChannel(0);
            string[] fields = ParseChat(buffer, out ack.head, out ack.m_n32MessageType);
            ack.src_id = fields[0];
            ack.src_name = fields[1];
            ack.dst_name = fields[2];
            ack.content = fields[3];
            return ack;
        }
    }

    /// <summary>
    /// A chat to one player, laid out as ServerToChannel.
    /// </summary>
    public struct ServerToTarget
    {
        public MsgHead head;
        public int m_n32MessageType;
        public string src_id;
        public string src_name;
        public string dst_name;
        public string content;

        public static ServerToTarget Parse(byte[] buffer)
        {
            ServerToTarget ack = new ServerToTarget();
            string[] fields = ParseChat(buffer, out ack.head, out ack.m_n32MessageType);
            ack.src_id = fields[0];
            ack.src_name = fields[1];
            ack.dst_name = fields[2];
            ack.content = fields[3];
            return ack;
        }
    }

    /// <summary>
    /// A message being written: structs and strings, sent whole with its head's size filled in.
    /// </summary>
    public class Message
    {
        private MemoryStream m_stream = new MemoryStream();

        public void AddObject(object obj)
        {
            byte[] bytes = StructToBytes(obj);
            m_stream.Write(bytes, 0, bytes.Length);
        }

        public void AddString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            m_stream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            m_stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] ToArray()
        {
            byte[] bytes = m_stream.ToArray();
            BitConverter.GetBytes(bytes.Length - 4).CopyTo(bytes, 0);
            return bytes;
        }

        public void Close()
        {
            m_stream.Dispose();
        }
    }

    private static Dictionary<int, MsgCallback> s_handlers = new Dictionary<int, MsgCallback>();

    public static void RegisterMsg(int type, MsgCallback callback)
    {
        s_handlers[type] = callback;
    }

    /// <summary>
    /// Hands a received message to the handler registered for its type.
    /// </summary>
    public static bool Dispatch(byte[] buffer)
    {
        MsgHead head = (MsgHead)BytesToStruct(buffer, typeof(MsgHead));
        MsgCallback callback;
        if (!s_handlers.TryGetValue(head.type, out callback))
        {
            DebugLog.Log("Protocol: no handler for message " + head.type);
            return false;
        }
        return callback(buffer);
    }

    public static byte[] StructToBytes(object obj)
    {
        int size = Marshal.SizeOf(obj);
        byte[] bytes = new byte[size];
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return bytes;
    }

    public static object BytesToStruct(byte[] buffer, Type type)
    {
        return BytesToStruct(buffer, 0, type);
    }

    public static object BytesToStruct(byte[] buffer, int offset, Type type)
    {
        int size = Marshal.SizeOf(type);
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.Copy(buffer, offset, ptr, size);
            return Marshal.PtrToStructure(ptr, type);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    /// <summary>
    /// One whole message (its size field included) read from the stream; null at the stream's end.
    /// </summary>
    public static byte[] ReadMessage(Stream stream)
    {
        byte[] size = new byte[4];
        if (!ReadFully(stream, size, 0, 4))
            return null;
        byte[] buffer = new byte[4 + BitConverter.ToInt32(size, 0)];
        size.CopyTo(buffer, 0);
        return ReadFully(stream, buffer, 4, buffer.Length - 4) ? buffer : null;
    }

    private static bool ReadFully(Stream stream, byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            int n = stream.Read(buffer, offset, count);
            if (n <= 0)
                return false;
            offset += n;
            count -= n;
        }
        return true;
    }

    /// <summary>
    /// The head, the int message type, then src_id, src_name, dst_name and content.
    /// </summary>
    private static string[] ParseChat(byte[] buffer, out MsgHead head, out int messageType)
    {
        head = (MsgHead)BytesToStruct(buffer, typeof(MsgHead));
        int offset = Marshal.SizeOf(typeof(MsgHead));
        messageType = BitConverter.ToInt32(buffer, offset);
        offset += 4;
        string[] fields = new string[4];
        for (int i = 0; i < fields.Length; i++)
        {
            int len = BitConverter.ToInt32(buffer, offset);
            fields[i] = Encoding.UTF8.GetString(buffer, offset + 4, len);
            offset += 4 + len;
        }
        return fields;
    }
}
