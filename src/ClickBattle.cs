using UnityEngine;

/// <summary>
/// 点击进入战斗: put on the login screen by the flashback (AccountLogin_Register.Flashback), which
/// opens the battle of the tutorial; m_Background is the background the flashback shows over the
/// screen.
/// </summary>
public class ClickBattle : MonoBehaviour
{
    public static GameObject m_Background;
}
