/*
 * A help-topic row: Init shows element 0 of a JSON pair as the label and keeps element 1 as text,
 * which a click hands to the owning window's ShowContent.
 */
using UnityEngine;
using LitJson;

public class HelpRecord : MonoBehaviour 
{
	public UILabel m_objRecordName;
	
	private string m_strContent;

    private GameObject m_objInterface;

	public void Init(JsonData data, GameObject obj)
	{
        m_objInterface = obj;
		m_objRecordName.text = data[0].ToString();
		m_strContent = data[1].ToString();
	}

	private void OnClickRecord()
	{
        if (m_objInterface == null)
            return;

        m_objInterface.GetComponent<Menu_HelpInterface>().ShowContent(m_strContent, m_objRecordName.text);
	}
}
