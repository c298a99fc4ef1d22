using UnityEngine;

/// <summary>
/// 弹出面板: a panel that the main screen puts over itself; its close button takes it away.
/// </summary>
public class PopupPanel : MonoBehaviour
{
    public UILabel m_labelInfo;

    protected GameObject m_objParent;

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
