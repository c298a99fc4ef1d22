/*
 * Activates its own GameObject to cover the panel, and sets the message child's visibility on
 * every Show.
 */
using UnityEngine;

public class BetPanelCover : MonoBehaviour {
	public GameObject m_pobjMessage;
	public void Show(bool bMessage)
	{
		gameObject.SetActive(true);
		if(!bMessage)
		{
			m_pobjMessage.SetActive(false);
		}
		else
		{
			m_pobjMessage.SetActive(true);
		}
	}
	public void Hide()
	{
		// The message child keeps its state here, and the next Show sets it again.
		gameObject.SetActive(false);
	}

	
}
