/*
 * One row in the server list. setServer fills it, a click sends its id upward to
 * AccountLogin_ServerList, and the list's OnSelectServer broadcast switches its background between
 * highlighted and plain.
 */
using UnityEngine;
using System;

public class LoginServerElement : MonoBehaviour
{
    public UISprite m_sprBackground;
    public UILabel m_labelServerName;
    public UISprite m_sprNew;

    /// <summary>
    /// Stays -1 until setServer runs.
    /// </summary>
    int m_n32Index = -1;
    string m_strID = string.Empty;

    bool m_bIsSelect = false;

    void Start()
    {
        UISprite[] sArr = gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sArr)
        {
            if (s.atlas.name != "ui_text")
                continue;

            s.MakePixelPerfect();
        }
    }

    /// <summary>
    /// A row given isSelect true highlights itself at once. On the platform checked by hasPlatform
    /// only index 0 shows the new icon; otherwise ShowNewIcon decides.
    /// </summary>
    public void setServer(int index, string id, string name, bool isSelect)
    {
        m_n32Index = index;
        m_strID = id;
        m_labelServerName.text = name;

        if (isSelect)
        {
            OnSelectServer(m_strID);
        }

        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
        {
            if (m_n32Index == 0)
            {
                m_sprNew.gameObject.SetActive(true);
            }
            else
            {
                m_sprNew.gameObject.SetActive(false);
            }

        }
        else
            ShowNewIcon();
    }

    /// <summary>
    /// Hidden by default and shown only in SPP mode when the id equals CommendServer; an empty id
    /// keeps it hidden.
    /// </summary>
    private void ShowNewIcon()
    {
        m_sprNew.gameObject.SetActive(false);
        if (string.IsNullOrEmpty(m_strID))
            return;

        if (GameClient.Instance.isSpp)
        {
            string commend = Renbemex.SPP.CommendServer;
            if (commend != null && commend.Equals(m_strID))
                m_sprNew.gameObject.SetActive(true);
        }
    }

    void OnClick() //选择服务器
    {
        // Clicking the row already selected does nothing. RequireReceiver makes Unity log an error
        // if no parent handles OnClickServerElement.
        if (!m_bIsSelect)
        {
            SendMessageUpwards("OnClickServerElement", m_strID, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Every row receives the broadcast. Only the matching id is lit and all others reset, so an
    /// earlier choice loses its highlight.
    /// </summary>
    void OnSelectServer(string id)
    {
        if (id.Equals(m_strID))
        {
            m_bIsSelect = true;
            m_sprBackground.spriteName = "itembox_light";
        }
        else
        {
            m_bIsSelect = false;
            m_sprBackground.spriteName = "itembox";
        }
    }
}
