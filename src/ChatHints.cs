using UnityEngine;

/// <summary>
/// 聊天提示: the main screen's chat hint, showing the newest chat while the chat window has not
/// seen it; a click opens the chat window.
/// </summary>
public class ChatHints : MonoBehaviour
{
    public UILabel m_labelChat;

    void Update()
    {
        ChatCenter center = ChatCenter.Instance;
        if (center.Dirty && center.Chats.Count > 0)
            m_labelChat.text = ChatUI.GetChatText(center.Chats[center.Chats.Count - 1]);
    }

    void OnClick()
    {
        if (ChatUI.Instance == null)
            UISystem.Instance.CreateLayer("Chat/ChatUI");
    }
}
