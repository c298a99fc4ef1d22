using UnityEngine;

/// <summary>
/// 世界boss: the boss war screen: the boss's health, the time until the next fight and the player's
/// honor.
/// </summary>
public class BossWar : MonoBehaviour
{
    public UILabel m_labelHp;
    public UILabel m_labelMyHonor;
    public TimeCount m_TimeCount;

    public void setHp(int current, int max)
    {
        m_labelHp.text = current + "/" + max;
    }
}
