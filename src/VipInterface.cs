using UnityEngine;

/// <summary>
/// VIP界面: the VIP screen, which shows the player's cash.
/// </summary>
public class VipInterface : MonoBehaviour
{
    public UILabel m_labelCash;

    public void Init()
    {
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
    }
}
