/*
 * One rune of the rune collection: Init shows the rune's name and icon; Active tints the icon
 * white for a rune the player owns and half-brightness grey for one they do not.
 */
using UnityEngine;

public class RuneElement : MonoBehaviour
{
	public UILabel m_labelName;
	public UISprite m_spriteIcon;

	public void Init(RuneInfo rune)
	{
		m_labelName.text = rune.RuneName;
		m_spriteIcon.spriteName = "rune_" + rune.RuneId;
	}

	public void Active(RuneInfo rune, bool owned)
	{
		m_spriteIcon.color = owned ? new Color(1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f);
	}
}
