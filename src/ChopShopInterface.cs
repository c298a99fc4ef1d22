using UnityEngine;

/// <summary>
/// 兑换店: the exchange shop panel over the main screen.
/// </summary>
public class ChopShopInterface : PopupPanel
{
    public void Init(GameObject parent)
    {
        m_objParent = parent;
        m_labelInfo.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("chopShop");
    }
}
