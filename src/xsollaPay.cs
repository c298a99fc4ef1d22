/*
 * On click, starts the SDK payment only when the client language is "ru", and shows a success
 * message box when the callback reports 0; other results show nothing.
 */
using UnityEngine;

public class xsollaPay : MonoBehaviour 
{
    void OnClick()
    {
        if (GameClient.Instance.m_strLanguage != "ru") return;
        Singleton<RenbemexSDK>.Instance.XsollaPay(delegate(int ret) 
        {
            if(ret == 0)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("Pay_success", "dialog_sclose");
                });
            }
        });

    }
}
