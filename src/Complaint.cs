/*
 * Ticket form opened over the mail window. Each frame, Update stretches the title strip, both
 * input colliders and both labels' line widths to the current width of the content background.
 * OnClickSend posts the title and content as a form to the SetTicket endpoint and shows loading on
 * the parent. OnAckSend clears that loading; on success it shows a confirmation box and empties
 * both inputs. OnClickBack destroys the form's own object.
 */
using UnityEngine;

public class Complaint : MonoBehaviour 
{
	public UILabel m_objTitle;
	public UIInput m_objInputTitle;
	public UILabel m_objContent;
	public UIInput m_objInputContent;
	public GameObject m_objContentTitleBackground;
	public GameObject m_objContentBackground;

	public GameObject m_objTitle1;

	BoxCollider m_objInputTitleBox;
	BoxCollider m_objInputConentBox;

	void Start()
	{
		// Start runs before the first Update, so these cached colliders are ready when Update
		// resizes them.
		m_objInputConentBox = m_objInputContent.gameObject.GetComponent<BoxCollider>();
		m_objInputTitleBox = m_objInputTitle.gameObject.GetComponent<BoxCollider>();

		// The extra title object is shown for every language except "en".
		if(GameClient.Instance.m_strLanguage != "en")
			m_objTitle1.SetActive(true);

		// Only sprites from the atlas named ui_text are snapped to pixel-perfect size; all others
		// keep their authored scale.
		UISprite[] _objNoFont=gameObject.transform.GetComponentsInChildren<UISprite> ();
		foreach(UISprite _obj in _objNoFont)
		{
			if(_obj.atlas.name !="ui_text")
				continue;
			_obj.MakePixelPerfect();
		}
	}

	void Update()
	{
		// For example, a background at 500 with the label at x 30 gives a lineWidth of 500 - 30 -
		// 10 = 460.
		m_objContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objContent.gameObject.transform.localPosition.x - 10);
		m_objInputConentBox.size = new Vector3(m_objContentBackground.transform.localScale.x,
		                                      m_objContentBackground.transform.localScale.y,
		                                      m_objInputConentBox.size.z);
		m_objInputConentBox.center = new Vector3(m_objInputConentBox.size.x/2, 
		                                        m_objInputConentBox.center.y, 
		                                        m_objInputConentBox.center.z);


		// The title strip copies the content background's width but keeps its own height and
		// depth, so the title sizes below follow the same width.
		m_objContentTitleBackground.transform.localScale = new Vector3(m_objContentBackground.transform.localScale.x,
		                                                               m_objContentTitleBackground.transform.localScale.y,
		                                                               m_objContentTitleBackground.transform.localScale.z);

		m_objTitle.lineWidth = (int)(m_objContentTitleBackground.transform.localScale.x - m_objTitle.gameObject.transform.localPosition.x - 20);
		// The title collider is 10 units narrower than its strip and takes its depth from the
		// content collider.
		m_objInputTitleBox.size = new Vector3(m_objContentTitleBackground.transform.localScale.x-10,
		                                       m_objContentTitleBackground.transform.localScale.y,
		                                       m_objInputConentBox.size.z);
		m_objInputTitleBox.center = new Vector3(m_objInputTitleBox.size.x/2, 
		                                         m_objInputTitleBox.center.y, 
		                                         m_objInputTitleBox.center.z);
	}

	private void OnClickBack()
	{
		Destroy(this.gameObject);
	}

	void OnClickSend()
	{
		WWWForm objData = new WWWForm();
		objData.AddField("Content", m_objInputContent.text);
		objData.AddField("Title", m_objInputTitle.text);

		HttpClient.Instance.Request("ticket.php?do=SetTicket", objData, OnAckSend);

		UISystem.Instance.ShowLoading(this.gameObject.transform.parent.gameObject);
	}

	void OnAckSend(Response res)
	{
		// Loading is cleared before the result check, so a failed or unreachable request does not
		// leave the indicator up.
		UISystem.Instance.OnLoadOK(transform.parent.gameObject);
		if (res.NetError || !res.Success)
            return;

		UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", 
		                                   delegate(GameObject layer)
		                                   {
		Alpha_MsgBox scp = layer.GetComponent<Alpha_MsgBox>();
		scp.Init("sentSucced", "dialog_sclose");
	});                                   
		// The inputs are emptied only on success, so a failed send keeps the typed text.
		m_objInputContent.text = string.Empty;
		m_objInputTitle.text = string.Empty;
	}
}
