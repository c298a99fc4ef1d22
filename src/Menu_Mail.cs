/*
 * Support-ticket inbox. OnLoad requests the ticket list, and OnAckGetTickets rebuilds a pool of
 * ten rows bound to the first ten tickets while counting the unread ones. As the list scrolls,
 * Update moves rows that leave one end to the other and rebinds them to the matching ticket index.
 * While a ticket is open, Update also resizes the detail text. One button either deletes the open
 * ticket or opens the complaint form. Every successful delete refetches the list through
 * OnAckGetTickets. The unread count is written to UserData when the window is left.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class Menu_Mail : MonoBehaviour 
{
	public GameObject m_objMailRecordPrefab;
	public UIGrid m_objListGrids;

	public GameObject m_objMailRecordList;

	public GameObject m_objContentTitleBackground;
	public GameObject m_objDetailObj;
	public StringIDLabel m_objDetailContent;
	public StringIDLabel m_objTitle;
	public GameObject m_objContentBackground;
    public GameObject m_objComplaintPrefab;
	public UISprite m_uiSpriteButtonBackground1;
	public UIDraggablePanel m_objDraagablePanel;
	public GameObject m_obj;
	public UIButton m_objDeleteAll;

	/// <summary>
	/// The row whose ticket is open in the detail view. ShowContent sets it and OnClickBack clears
	/// it; SetRead and delete read its ticket id.
	/// </summary>
	private MailRecord m_objOpeanMail;
	/// <summary>
	/// Counts unread tickets (Status "0") on each fetch; SetRead decrements it.
	/// </summary>
	private int m_n32NewMailCnt = 0;
	/// <summary>
	/// Sized to the ticket count on each fetch; only its Length is used, by OnDeleteAll.
	/// </summary>
	private GameObject[] mails;
    /// <summary>
    /// Pooled rows kept in display order: the first item has the lowest ticket index, and each
    /// following item is exactly one higher.
    /// </summary>
    private List<Item> m_objRecords = new List<Item>();
    /// <summary>
    /// The fetched ticket array that pooled rows rebind from; its Count bounds which indices get a
    /// visible row.
    /// </summary>
    private JsonData m_JsData=new JsonData();
    /// <summary>
    /// The panel's y right after the list reset, used as the zero point for scroll distance.
    /// </summary>
    private float m_fOrignalY;
    /// <summary>
    /// The panel's y at the previous Update, compared with the current y to tell the scroll
    /// direction.
    /// </summary>
    private float m_fLastY;
    private UIPanel m_objPanel;
	
	private void OnLoad(UISystem.LoadOperation op)
	{
		op.bInLoading = true;

        m_objPanel = m_objDraagablePanel.gameObject.GetComponent<UIPanel>();
		HttpClient.Instance.Request("ticket.php?do=GetTicket", null, OnAckGetTickets);

		// m_obj is shown for "chs" and "cht", hidden for "en", and left as authored for any other
		// language.
		if(GameClient.Instance.m_strLanguage == "chs")
		{
			m_obj.SetActive(true);
		}
		else if(GameClient.Instance.m_strLanguage == "cht")
		{
			m_obj.SetActive(true);
		}
		else if(GameClient.Instance.m_strLanguage == "en")
		{
			m_obj.SetActive(false);
		}
	}
	
	void OnAckGetTickets(Response res)
	{
        // Old rows are destroyed and detached first, because this method also serves as the
        // refresh after deletes.
        for (int i = 0; i < m_objRecords.Count; i++)
        {
            Destroy(m_objRecords[i].m_pobjGameObject);
        }
        m_objRecords.Clear();
        m_JsData.Clear();
        m_objListGrids.transform.DetachChildren();
		// The count restarts at zero so a refetch recounts the unread tickets instead of adding to
		// the old total.
		m_n32NewMailCnt = 0;

		// Loading ends before the result check so failures also clear it; a failed fetch closes
		// the whole window.
		UISystem.Instance.OnLoadOK(this.gameObject);

		if (res.NetError || !res.Success)
        {
			UISystem.Instance.Backward(this.gameObject);
            return;
        }

        m_JsData = res.Data;

		mails = new GameObject[res.Data.Count];
		for (int j = 0; j < mails.Length; j++)
		{
			if(res.Data[j]["Status"].ToString() == "0")
				m_n32NewMailCnt += 1;
		}
		
        // Exactly ten rows are built whatever the ticket count. With 3 tickets, rows 0–2 are bound
        // and rows 3–9 are hidden. With 25, rows 0–9 are bound and Update rebinds them on scroll.
        for(int i = 0; i < 10; i++)
        {
            GameObject obj = Instantiate(m_objMailRecordPrefab) as GameObject;
            obj.transform.parent = m_objListGrids.gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.name = i.ToString("0000");
            if (i < res.Data.Count)
            {
                obj.GetComponent<MailRecord>().Init(res.Data[i], this.gameObject);
            }
            else
            {
                obj.SetActive(false);
            }
            Item item = new Item();
            item.m_n32Index = i;
            item.m_pobjGameObject = obj;
            m_objRecords.Add(item);
        }
		// The origin and last y are taken after the reset, so scroll distance starts at zero at
		// the top of the list.
		m_objDraagablePanel.ResetPosition();
        m_fOrignalY = m_objPanel.transform.localPosition.y;
        m_fLastY = m_objPanel.transform.localPosition.y;
		m_objListGrids.Reposition();
	}

	void RefreshList()
	{
		m_objDraagablePanel.ResetPosition();
		m_objListGrids.Reposition();
	}
	
	public void ShowContent(MailRecord obj, string content, string title)
	{
		m_objOpeanMail = obj;
		
		m_objMailRecordList.SetActive(false);
		m_objDetailObj.SetActive(true);
		
		// CRLFs are doubled to leave paragraph gaps, then each <br> becomes a CRLF followed by two
		// spaces.
		m_objDetailContent.text = content.Replace("\r\n", "\r\n\r\n");
		m_objDetailContent.text = m_objDetailContent.text.Replace("<br>", "\r\n  ");
		// This sprite is swapped while a ticket is open, and the same button then deletes instead
		// of opening the form.
		m_uiSpriteButtonBackground1.spriteName = "round_shanchu";
		m_objTitle.text = title;
		GameClient.Instance.NextTick(ResetContentPos);
	}

    void Update()
    {
		if (m_objDetailObj.activeSelf)
		{
            // The line width is the background width minus twice the text's x offset from the
            // background, giving equal margins: a background of 600 at x 0 with the text at x 25
            // gives 600 - 50 = 550.
            m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - (m_objDetailContent.gameObject.transform.localPosition.x - m_objContentBackground.gameObject.transform.localPosition.x) * 2);

            // The collider spans the background width and the text's height, both in label-local
            // units, extending right and down from the label origin.
            BoxCollider box = m_objDetailContent.transform.gameObject.GetComponent<BoxCollider>();
            box.size = new Vector3(m_objContentBackground.transform.localScale.x / m_objDetailContent.transform.localScale.x,
                                    m_objDetailContent.relativeSize.y,
                                    box.size.z);
            box.center = new Vector3(box.size.x/2, -box.size.y/2, box.center.z);

			m_objContentTitleBackground.transform.localScale = new Vector3(m_objContentBackground.transform.localScale.x,
			                                                               m_objContentTitleBackground.transform.localScale.y,
			                                                               m_objContentTitleBackground.transform.localScale.z);
		}
         // At least two rows are needed, because a moved row takes its index from the row at the
         // other end.
         if (m_objRecords.Count >= 2)
        {
            // Panel y rising reveals later tickets, and rows more than two cells above the top
            // wrap to the end. For example, with cellHeight 100 and the panel 450 above its
            // origin: 4 - 2 = 2, so rows 0 and 1 become 10 and 11 at y -1000 and -1100.
            if (m_fLastY < m_objPanel.transform.localPosition.y)
            {
                float fDistance = m_objPanel.transform.localPosition.y - m_fOrignalY;
                int n32Index = (int)(fDistance / m_objListGrids.cellHeight);
                m_fLastY = m_objPanel.transform.localPosition.y;
                n32Index -= 2;
                while (m_objRecords[0].m_n32Index < n32Index)
                {
                    Item item = m_objRecords[0];
                    m_objRecords.RemoveAt(0);
                    item.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
                    m_objRecords.Add(item);

                    item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_objListGrids.cellHeight, 0);
                    // Indices past the last ticket or below zero get a hidden row, which keeps the
                    // pool's run of indices unbroken.
                    if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                    {
                        item.m_pobjGameObject.SetActive(false);
                    }
                    else
                    {
                        item.m_pobjGameObject.SetActive(true);
                        item.m_pobjGameObject.GetComponent<MailRecord>().Init(m_JsData[item.m_n32Index], this.gameObject);
                    }
                }
            }
            else if (m_fLastY > m_objPanel.transform.localPosition.y)
            {
                // Panel y falling: the lower limit is the top index - 2 + 10. For example, with
                // the panel 150 above its origin and cellHeight 100: 1 - 2 + 10 = 9, so rows 11
                // and 10 move to the front as 1 and 0.
                float fDistance = m_objPanel.transform.localPosition.y - m_fOrignalY;
                int n32Index = (int)(fDistance / m_objListGrids.cellHeight);
                m_fLastY = m_objPanel.transform.localPosition.y;
                n32Index -= 2;
                n32Index += 10;
                while (m_objRecords[m_objRecords.Count - 1].m_n32Index > n32Index)
                {
                    Item item = m_objRecords[m_objRecords.Count - 1];
                    m_objRecords.RemoveAt(m_objRecords.Count - 1);
                    item.m_n32Index = m_objRecords[0].m_n32Index - 1;
                    m_objRecords.Insert(0, item);
                    item.m_pobjGameObject.transform.localPosition = new Vector3(0, -item.m_n32Index * m_objListGrids.cellHeight, 0);
                    if (item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
                    {
                        item.m_pobjGameObject.SetActive(false);
                    }
                    else
                    {
                        item.m_pobjGameObject.SetActive(true);
                        item.m_pobjGameObject.GetComponent<MailRecord>().Init(m_JsData[item.m_n32Index], this.gameObject);
                    }
                }
            }
            // Recorded every frame, even without movement, so the next comparison is made against
            // this frame.
            m_fLastY = m_objPanel.transform.localPosition.y;
        }
    }

	void ResetContentPos()
	{
		// Resets both the detail text panel and the list panel to their start positions.
		m_objDetailContent.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();

		m_objListGrids.Reposition();
		m_objListGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
	}
	
	public void SetRead()
	{
		// Only unread tickets change, and the local status and count update before the server
		// answers ReadTicket.
		if (m_objOpeanMail.GetStatus() == "0")
		{
			m_n32NewMailCnt -= 1;
			
			m_objOpeanMail.ChangeStatus("1");
			
			WWWForm objData = new WWWForm();
			objData.AddField("TicketPostId", m_objOpeanMail.GetTicketId());
			HttpClient.Instance.Request("ticket.php?do=ReadTicket", objData, OnAckRead);

			UISystem.Instance.ShowLoading(this.gameObject);
		}
	}
	
	private void OnClickBack()
	{
		if (m_objDetailObj.activeSelf)
        {
            m_objMailRecordList.SetActive(true);
            m_objDetailObj.SetActive(false);
			m_uiSpriteButtonBackground1.spriteName = "round_wanjiashensu";
            m_objDetailContent.text = string.Empty;
            m_objTitle.text = string.Empty;
			m_objOpeanMail = null;
			m_objDeleteAll.gameObject.SetActive(true);
        }
        else
        {
		    // The unread count is published only when the window is left, not on each read.
		    UserData.Instance.Info.NewEmail = m_n32NewMailCnt;
		    UISystem.Instance.Backward(this.gameObject);
        }
	}
	
	void OnAckRead(Response res)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);
	}
	
	/// <summary>
	/// With a ticket open, this button deletes that ticket on the server. Otherwise it opens a
	/// complaint form as a child at local z -15.
	/// </summary>
	private void OnClickComplaintOrDel()
	{
		if (m_objDetailObj.activeSelf)
		{
			WWWForm objData = new WWWForm();
			objData.AddField("TicketPostId", m_objOpeanMail.GetTicketId());
			HttpClient.Instance.Request("ticket.php?do=DelTicket", objData, OnAckDel);
			UISystem.Instance.ShowLoading(this.gameObject);
		}
		else 
		{
            GameObject obj = Instantiate(m_objComplaintPrefab) as GameObject;
            obj.transform.parent = this.gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, -15);
        }
	}

	void OnAckDel(Response res)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);

		if (res.NetError || !res.Success)
            return;

		// After a successful delete the view returns to the list, and a refetch rebuilds the pool
		// without the deleted ticket.
		m_objMailRecordList.SetActive(true);
		m_objDetailObj.SetActive(false);


		m_uiSpriteButtonBackground1.spriteName = "round_wanjiashensu";
		m_objDeleteAll.gameObject.SetActive(true);
		m_objDetailContent.text = string.Empty;
		m_objTitle.text = string.Empty;

		HttpClient.Instance.Request("ticket.php?do=GetTicket", null, OnAckGetTickets);
		GameClient.Instance.NextTick(ResetContentPos);
	}

	void OnDeleteAll()
	{
		// Nothing is asked when the last fetch returned no tickets.
		if(mails.Length == 0)
			return;
		UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", 
		                                   delegate(GameObject obj)
		                                   {
		   									 obj.GetComponent<Agree_Cancel_MsgBox>().Init("mail_clearall");
			 								 obj.GetComponent<Agree_Cancel_MsgBox>().SetCallback(delegate(int cb) 
			       								{
			           								// Only a callback value of 1 starts the bulk delete;
			           								// any other value does nothing.
			           								if(cb == 1)
			           								{
							                			HttpClient.Instance.Request("ticket.php?do=DelTicketAll", null, OnAckDeleteAll);
							                			UISystem.Instance.ShowLoading(this.gameObject);
			           								}
			       								});

		                                   });
	}

	void OnAckDeleteAll(Response res)
	{
		// On failure loading is cleared here; on success it stays up until the refetch's
		// OnAckGetTickets clears it.
		if (res.NetError || !res.Success)
        {
			UISystem.Instance.OnLoadOK(this.gameObject);
            return;
        }

		HttpClient.Instance.Request("ticket.php?do=GetTicket", null, OnAckGetTickets);
	}

    /// <summary>
    /// A pool entry pairing a row object with the ticket index it currently stands for; the index
    /// can fall outside the ticket range while the row is hidden.
    /// </summary>
    private class Item
    {
        public int m_n32Index;
        public GameObject m_pobjGameObject;
    }
}
