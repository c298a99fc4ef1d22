using UnityEngine;

/// <summary>
/// 充值卡支付声明: the statement shown before the card-pay menu opens, when the online config asks
/// for it. OK closes it and goes on to the menu; cancel only closes it.
/// </summary>
public class MSStatement : MonoBehaviour
{
    private Callback m_pfunCallback;

    public void setCallback(Callback callback)
    {
        m_pfunCallback = callback;
    }

    private void OnClickOK()
    {
        Destroy(gameObject);
        if (m_pfunCallback != null)
            m_pfunCallback();
    }

    private void OnClickCancel()
    {
        Destroy(gameObject);
    }
}
