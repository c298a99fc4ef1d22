/*
 * Account management menu whose buttons open the bind-mail, change-password and find-password
 * layers, or step back.
 */
using UnityEngine;

//账号管理
public class AccountManager : MonoBehaviour
{
    public GameObject m_bindMailBtn;
    public GameObject m_changePwdBtn;
    void Start()
    {
        UISprite[] sArr = gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite s in sArr)
        {
            if (s.atlas.name != "ui_text")
                continue;

            s.MakePixelPerfect();
        }

        // Reported from Start, after the text sprites are resized.
        UISystem.Instance.OnLoadOK(gameObject);
    }

    //spp 需要隐藏绑定邮箱和修改登录密码
    void OnLoad()
    {
        if (GameClient.Instance.isSpp)
        {
            m_bindMailBtn.SetActive(false);
            m_changePwdBtn.SetActive(false);
        }
    }

    //绑定账号
    void OnBindingEmail()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_BindingEmail");
    }

    //修改登录密码
    void OnChangePassword()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_ChangePassword");
    }

    //找回密码
    void OnFindPassword()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_findPassword");
    }

    //返回
    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }

}
