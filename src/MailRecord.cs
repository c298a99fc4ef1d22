/*
 * One ticket row: Init shows the date and title, keeps the JSON object and sets the icon from
 * Status. A click opens the ticket in Menu_Mail, marks it read and hides delete-all.
 */
using UnityEngine;
using LitJson;

public class MailRecord : MonoBehaviour 
{
	public UILabel m_objRecordName;
	public UISprite m_objStatusIcon;
	
	private JsonData m_objData;

    private GameObject m_objInterface;
	
	
	public void Init(JsonData data, GameObject obj)
	{
        m_objInterface = obj;
		// Only the text before the first space in AddDate is shown, followed by the title.
		m_objRecordName.text = data["AddDate"].ToString().Split(' ')[0] + " " + data["Title"].ToString();
		m_objData = data;

		ChangeStatus(m_objData["Status"].ToString());
	}

	public string GetStatus()
	{
		return m_objData["Status"].ToString();
	}

	public void ChangeStatus(string status)
	{
		// Status is written into the same JsonData object Menu_Mail holds in its list, so a
		// recycled row rebound later shows the new state. Values other than "0" or "1" leave the
		// icon and gradient unchanged.
		m_objData["Status"] = status;
		
		if (m_objData["Status"].ToString() == "1")
		{
			m_objStatusIcon.spriteName = "icon_arrow_down";
			m_objRecordName.enableGradient = false;
		}
		else if (m_objData["Status"].ToString() == "0")
		{
			m_objStatusIcon.spriteName = "icon_new";
			m_objRecordName.enableGradient = true;
		}
	}

	public string GetTicketId()
	{
		return m_objData["TicketPostId"].ToString();
	}
	
	void OnClickRecord()
	{
        if (m_objInterface == null)
            return;
        m_objInterface.GetComponent<Menu_Mail>().ShowContent(this, m_objData["Content"].ToString(), m_objData["Title"].ToString());
		m_objInterface.GetComponent<Menu_Mail>().SetRead();
		m_objInterface.GetComponent<Menu_Mail>().m_objDeleteAll.gameObject.SetActive(false);
	}
}
