using UnityEngine;

/// <summary>
/// 支付渠道菜单: one pay-channel menu of ExUIMenuGroups; a tap asks the recharge screen to open it.
/// </summary>
public class ExUIMenuButton : MonoBehaviour
{
    public StringIDLabel m_labelName;
    public GameObject m_objSelected;
    public int m_iIndex;

    void OnClick()
    {
        SendMessageUpwards("OnClickMenu", m_iIndex, SendMessageOptions.DontRequireReceiver);
    }
}
