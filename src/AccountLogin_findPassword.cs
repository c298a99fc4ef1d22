/*
 * Password recovery screen: OnClickOk requires a typed account, and in SPP mode sends it to the
 * FindPassword call and shows the result.
 */
using UnityEngine;

//找回密码
public class AccountLogin_findPassword : MonoBehaviour
{
    public UIInput m_objAccount;

    public GameObject[] buttonTag = new GameObject[3];

    void Start()
    {

        UISprite[] sArr = gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sArr)
        {
            if (s.atlas.name != "ui_text")
                continue;

            s.MakePixelPerfect();
        }
        if (GameClient.Instance.m_strLanguage == "en")
        {
            for (int i = 0; i < buttonTag.Length; i++)
            {

                StringIDLabel label = buttonTag[i].GetComponent<StringIDLabel>();

                label.FontSize = new Vector2(40f, 40f);

            }
        }
        // Loading is reported done from Start, after the sprites and labels are set up.
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void OnClickOk()
    {
        string strAccount = m_objAccount.text;
        if (string.IsNullOrEmpty(strAccount))
        {
            RenbemexSDK.ShowAlphaMsgBox("passport_accountEmpty");
            return;
        }

        if (GameClient.Instance.isPassport)
        {
        }
        else if (GameClient.Instance.isSpp)
        {
            UISystem.Instance.ShowLoading(gameObject);
            // Loading closes first for every result. Success shows the sent message, a network
            // error shows the generic box, and any other failure shows the server's ErrorMessage.
            Renbemex.SPP.FindPassword(strAccount, delegate(Response ret)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                if (ret.Success)
                {
                    RenbemexSDK.ShowAlphaMsgBox("passport_FindPasswordOK");
                }
                else if (ret.NetError)
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                        messageBox.Init("http_io", "dialog_sclose");
                    });
                }
                else
                {
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                        messageBox.setInfoText(ret.ErrorMessage);
                    });
                }
            });
        }
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
