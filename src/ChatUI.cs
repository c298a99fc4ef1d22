using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天窗口: ChatCenter's chats, a line each with its channel, sender and text, and an input whose
/// buttons send it to the world, to the legion or to the whisper target.
/// </summary>
public class ChatUI : MonoBehaviour
{
    private const int MAX_LINES = 100;

    private static ChatUI s_instance = null;

    public UIGrid m_objGrid;
    public UILabel m_labelLine;     // the template of a line
    public UIInput m_inputContent;
    public UILabel m_labelTarget;   // the whisper target's id

    private string m_strTarget = string.Empty;
    private int m_n32Counter = 0;   // the counter of the last chat shown

    public static ChatUI Instance
    {
        get { return s_instance; }
    }

    public static void Shutdown()
    {
        if (s_instance != null)
            UISystem.Instance.Backward(s_instance.gameObject);
    }

    /// <summary>
    /// "[channel] sender: text", without the parts the chat has none of.
    /// </summary>
    public static string GetChatText(ChatCenter.Chat chat)
    {
        string text = string.Empty;
        if (chat.bNeedChannelName)
            text = "[" + LanguageSystem.Instance.IDTable.GetUIString("chat_channel_" + chat.channelName) + "] ";
        if (!string.IsNullOrEmpty(chat.srcName))
            text += chat.srcName + ": ";
        return text + chat.content;
    }

    void Awake()
    {
        s_instance = this;
        m_labelLine.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (s_instance == this)
            s_instance = null;
    }

    void Update()
    {
        ChatCenter center = ChatCenter.Instance;
        center.Dirty = false;
        List<ChatCenter.Chat> chats = center.Chats;
        int index = center.GetNewChatIndex(m_n32Counter);
        if (index >= chats.Count)
            return;

        for (; index < chats.Count; ++index)
        {
            GameObject line = Instantiate(m_labelLine.gameObject) as GameObject;
            line.name = "chat_" + chats[index].counter;
            line.transform.parent = m_objGrid.transform;
            line.SetActive(true);
            line.GetComponent<UILabel>().text = GetChatText(chats[index]);
            m_n32Counter = chats[index].counter;
        }

        while (m_objGrid.transform.childCount > MAX_LINES)
            DestroyImmediate(m_objGrid.transform.GetChild(0).gameObject);
        m_objGrid.Reposition();
    }

    public void OnWisperToFriend(string uid)
    {
        m_strTarget = uid;
        m_labelTarget.text = uid;
    }

    void OnClickWorld()
    {
        Send(ChatCenter.Instance.SendToWorldChannel);
    }

    void OnClickLegion()
    {
        Send(ChatCenter.Instance.SendToLegion);
    }

    void OnClickWisper()
    {
        if (m_strTarget.Length > 0)
            Send(delegate(string text) { ChatCenter.Instance.SendToTarget(m_strTarget, text); });
    }

    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }

    private void Send(System.Action<string> send)
    {
        string text = m_inputContent.text.Trim();
        if (text.Length == 0)
            return;
        m_inputContent.text = string.Empty;
        send(text);
    }
}
