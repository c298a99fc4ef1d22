/*
 * Builds the help screen: OnLoad reads a per-language JSON resource and creates one HelpRecord row
 * for each entry of its "name" array, then reports loading done to UISystem. A row click calls
 * ShowContent, which swaps the list for a detail panel. While that panel is visible, Update
 * resizes the text's line width and collider every frame to follow the background. OnClickBack
 * first returns from detail to the list, and leaves the window only when the list is showing.
 */
using UnityEngine;
using LitJson;

public class Menu_HelpInterface : MonoBehaviour 
{
	public GameObject m_objHelpRecordPrefab;
	public UIGrid m_objListGrids;

	public GameObject m_objHelpRecordList;
	public GameObject m_objDetailObj;
	public StringIDLabel m_objDetailContent;
	public UILabel m_objTitle;
	public GameObject m_objContentBackground;

	private void OnLoad(UISystem.LoadOperation op)
	{
		op.bInLoading = false;
		ResourceSystem.Load("Language/help_" + Singleton<LanguageSystem>.Instance.CurrentLanguage, 
		                    delegate(Object asset)
						{
							TextAsset text=asset as TextAsset ;
							JsonData jsonData = LitJson.JsonMapper.ToObject(text.text);
							Resources.UnloadAsset(text);
							for (int i = 0; i < jsonData["name"].Count; i++)
							{
								GameObject obj = Instantiate(m_objHelpRecordPrefab) as GameObject;
								obj.transform.parent = m_objListGrids.gameObject.transform;
								obj.transform.localScale = Vector3.one;
								obj.transform.localPosition = new Vector3(0, 0, 0);
								// Zero-padded names ("0003", "0012") sort alphabetically in the
								// same order as their indices.
								obj.name = i.ToString("0000");
								
								obj.GetComponent<HelpRecord>().Init(jsonData["name"][i], this.gameObject);
							}


							m_objListGrids.Reposition();

							UISystem.Instance.OnLoadOK(this.gameObject);	
						});
	}

    public void ShowContent(string content, string title)
    {
        m_objHelpRecordList.SetActive(false);
        m_objDetailObj.SetActive(true);

        // Doubling each CRLF leaves a blank line between paragraphs.
        m_objDetailContent.text = content.Replace("\r\n", "\r\n\r\n");
        m_objTitle.text = title;
        // The scroll position is reset on the next tick, after the new text has been assigned.
        GameClient.Instance.NextTick(ResetContentPos);
    }

    void Update()
    {
        if (m_objDetailObj.activeSelf)
        {
            // For example, a background scaled 600 with the label at x 40 gives a lineWidth of 600
            // - 40 - 10 = 550.
            m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objDetailContent.gameObject.transform.localPosition.x - 10);

            BoxCollider box = m_objDetailContent.transform.gameObject.GetComponent<BoxCollider>();
            box.size = new Vector3(m_objContentBackground.transform.localScale.x / m_objDetailContent.transform.localScale.x,
                                    m_objDetailContent.relativeSize.y,
                                    box.size.z);
            // Centering at half the size, negated in y, makes the collider extend right and down
            // from the label's origin.
            box.center = new Vector3(box.size.x/2, -box.size.y/2, box.center.z);
        }
    }

    void ResetContentPos()
    {
        m_objDetailContent.gameObject.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
    }

    #region UI事件

	private void OnClickBack()
	{
        if (m_objDetailObj.activeSelf)
        {
            m_objHelpRecordList.SetActive(true);
            m_objDetailObj.SetActive(false);
            m_objDetailContent.text = string.Empty;
            m_objTitle.text = string.Empty;
        }
        else
        {
		    UISystem.Instance.Backward(this.gameObject);
        }
	}

    #endregion
}
