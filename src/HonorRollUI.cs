using UnityEngine;

/// <summary>
/// 荣誉榜: the honor roll screen, headed by the player's name and level.
/// </summary>
public class HonorRollUI : MonoBehaviour
{
    public UILabel m_labelPlayer;

    public void Init()
    {
        m_labelPlayer.text = UserData.Instance.Info.NickName + " Lv." + UserData.Instance.Info.Level;
    }
}
