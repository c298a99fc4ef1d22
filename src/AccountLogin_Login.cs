using UnityEngine;

/// <summary>
/// 帐号登录: the account layer of the login screen (LoginRegister/AccountLogin/AccountLogin): the
/// server the account goes to, and the way to the register, server list and account manager layers.
/// </summary>
public class AccountLogin_Login : MonoBehaviour
{
    public UILabel m_labelNowServer;

    void OnLoad(UISystem.LoadOperation op)
    {
        SetSelect(Renbemex.SPP.SelectServerId);
    }

    /// <summary>
    /// The server picked in the server list.
    /// </summary>
    public void SetSelect(string id)
    {
        if (!Renbemex.SPP.ServerIDIsValid(id))
            return;
        Renbemex.SPP.SelectServerId = id;
        m_labelNowServer.text = Renbemex.SPP.ServerInfo["ServerName"].ToString();
    }

    void OnClickRegister()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_Register");
    }

    void OnClickSelectServer()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountLogin_ServerList", delegate(GameObject layer)
        {
            AccountLogin_ServerList alsl = layer.GetComponent<AccountLogin_ServerList>();
            alsl.SPPInit();
            alsl.SetSelect(Renbemex.SPP.SelectServerId);
        });
    }

    void OnClickAccountManager()
    {
        UISystem.Instance.CreateLayer("LoginRegister/AccountLogin/AccountManager");
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
