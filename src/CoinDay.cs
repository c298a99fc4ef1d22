using UnityEngine;

/// <summary>
/// 金币日: the coin day panel over the main screen, with the player's coins.
/// </summary>
public class CoinDay : PopupPanel
{
    public void Init(GameObject parent)
    {
        m_objParent = parent;
        m_labelInfo.text = LanguageSystem.Format(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("coinDay"),
            new string[] { UserData.Instance.Info.Coins.ToString() });
    }
}
