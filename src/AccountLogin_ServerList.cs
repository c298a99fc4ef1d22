/*
 * Shows a selectable list of game servers and reports the choice back. Each Init method clears the
 * grid and adds one LoginServerElement per server, marked selected when its id equals
 * m_strSelectID. Clicks arrive through OnClickServerElement, which stores the id and broadcasts
 * OnSelectServer so every row redraws. In SPP mode OnClickOk goes back and passes the id to the
 * register or login screen. In master mode it stores the matching server, saves the user record,
 * selects the server remotely and logs into the game server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//服务器选择UI
public class AccountLogin_ServerList : MonoBehaviour
{
    public GameObject m_objServerElement;
    public UIGrid m_objGrids;

    /// <summary>
    /// Current choice, empty until a click or SetSelect. Rows added later compare against it to
    /// decide whether they start highlighted.
    /// </summary>
    string m_strSelectID = string.Empty;

    public GameObject[] buttonTag = new GameObject[2];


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
            // Loops exactly twice, so the first two buttonTag slots must be assigned.
            for (int i = 0; i < 2; i++)
            {

                StringIDLabel label = buttonTag[i].GetComponent<StringIDLabel>();

                label.FontSize = new Vector2(40f, 40f);

            }
        }
    }

    void OnLoad(UISystem.LoadOperation op)
    {
    }

    public void ClearServer()
    {

    }

    /// <summary>
    /// Handled like a click. Rows that already exist redraw through the broadcast, and rows added
    /// later start highlighted from m_strSelectID.
    /// </summary>
    public void SetSelect(string id)
    {
        OnClickServerElement(id);
    }


    public void PassportInit(List<GameServer> gameServers)
    {
        // Destroy only takes effect at frame end, so DetachChildren removes the old rows from the
        // grid right away, before new rows are added and repositioned.
        for (int i = 0; i < m_objGrids.transform.childCount; ++i)
        {
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        m_objGrids.transform.DetachChildren();

        // A null list leaves the grid empty.
        for (int i = 0; gameServers != null && i < gameServers.Count; ++i)
        {
            AddServer(i, gameServers[i].gsId, gameServers[i].gsName);
        }
        m_objGrids.repositionNow = true;
    }

    public void SPPInit()
    {
        for (int i = 0; i < m_objGrids.transform.childCount; ++i)
        {
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        m_objGrids.transform.DetachChildren();

        JsonData sppserver = Renbemex.SPP.m_serverlist_data["serverlist"];
        for (int i = 0; i < sppserver.Count; i++)
        {
            AddServer(i, sppserver[i]["ServerId"].ToString(), sppserver[i]["ServerName"].ToString());
        }

        m_objGrids.repositionNow = true;
    }

    public void MasterInit()
    {
        for (int i = 0; i < m_objGrids.transform.childCount; ++i)
        {
            Destroy(m_objGrids.transform.GetChild(i).gameObject);
        }
        m_objGrids.transform.DetachChildren();

        // On the platform checked by hasPlatform, the last server gets index 0 and the others move
        // up by one. With 3 servers the indexes are 1, 2, 0, and index 0 is the one
        // LoginServerElement marks as new.
        JsonData json = Master.serverListInfo;
        for (int i = 0; i < json.Count; i++)
        {
            if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
            {
                if (i == json.Count - 1)
                {
                    AddServer(0, json[i]["GS_ID"].ToString(), json[i]["GS_NAME"].ToString());
                }
                else
                {
                    AddServer(i + 1, json[i]["GS_ID"].ToString(), json[i]["GS_NAME"].ToString());
                }
            }
            else
            {
                AddServer(i, json[i]["GS_ID"].ToString(), json[i]["GS_NAME"].ToString());
            }

        }

        m_objGrids.repositionNow = true;
    }

    /// <summary>
    /// Copies m_objServerElement under the grid and resets its local position and scale. It names
    /// the copy with the index padded to 4 digits, so index 7 gives ServerElement_0007, and tells
    /// the row whether it is the current choice.
    /// </summary>
    public void AddServer(int index, string id, string name)
    {
        GameObject serverElement = Instantiate(m_objServerElement) as GameObject;
        serverElement.transform.parent = m_objGrids.transform;
        serverElement.transform.localPosition = Vector3.zero;
        serverElement.transform.localScale = Vector3.one;
        serverElement.name = "ServerElement_" + index.ToString("0000");

        LoginServerElement lse = serverElement.GetComponent<LoginServerElement>();


        lse.setServer(index, id, name, id.Equals(m_strSelectID));
    }

    void OnClickServerElement(string id)
    {
        m_strSelectID = id;
        // Each LoginServerElement below compares the id with its own; DontRequireReceiver allows
        // children that do not handle the message.
        BroadcastMessage("OnSelectServer", m_strSelectID, SendMessageOptions.DontRequireReceiver);
    }

    void OnClickOk()
    {
        if (GameClient.Instance.isSpp)
        {
            // The object returned by Backward is checked for both screens, and each one found
            // receives the id.
            GameObject loginGameObject = UISystem.Instance.Backward(gameObject);
            AccountLogin_Register register = loginGameObject.GetComponent<AccountLogin_Register>();
            if (register != null)
            {
                register.SetSelect(m_strSelectID);
            }

            AccountLogin_Login login = loginGameObject.GetComponent<AccountLogin_Login>();
            if (login != null)
            {
                login.SetSelect(m_strSelectID);
            }
        }
        else if (GameClient.Instance.isMaster)
        {
            // There is no break, so if ids repeat the last match wins; with no match currentServer
            // keeps its old value.
            for (int i = 0; i < Master.serverListInfo.Count; i++)
            {
                if (Master.serverListInfo[i]["GS_ID"].ToString().Equals(m_strSelectID))
                {
                    Master.currentServer = Master.serverListInfo[i];
                }
            }
            // The saved Master_User record from PlayerPrefs is written together with the chosen
            // server.
            JsonData json = JsonMapper.ToObject(PlayerPrefs.GetString("Master_User"));
            UserPassportData.writeMaster(json, Master.currentServer);
            if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.Kudong))
            {
                KudongSDK.Instance.SendServerId(UserPassportData.GameServerID);
            }

            // Pselect must return status 1 before the game-server login runs; either failure
            // closes loading and shows the network error box. After login, isSetNick 0 loads the
            // update scene and any other value calls Flashback.
            Master.Pselect(new HttpClient.OnResponse(delegate(Response retPselect)
            {
                if (retPselect.Status != 1)
                {
                    UISystem.Instance.OnLoadOK(gameObject);
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                    {
                        Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                        messageBox.Init("http_io", "dialog_sclose");
                    });
                    return;
                }

                if (UserPassportData.haveLoginCache())
                    Singleton<SDKManager>.Instance.SetTDAccount(UserPassportData.Uid, UserPassportData.UserName, UserPassportData.GameServerID);

                GameServerLogin.Login(new HttpClient.OnResponse(delegate(Response retMpLogin)
                {
                    if (!retMpLogin.Success)
                    {
                        UISystem.Instance.OnLoadOK(gameObject);
                        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox messageBox = layer.GetComponent<Alpha_MsgBox>();
                            messageBox.Init("http_io", "dialog_sclose");
                        });
                        return;
                    }
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("step", "masterLoginSuccess");
                    UISystem.Instance.OnLoadOK(gameObject);
                    if (retMpLogin.Data["isSetNick"].ToString().Equals("0"))
                    {
                        GameClient.Instance.LoadScene("update");
                    }
                    else
                    {
                        AccountLogin_Register.Flashback(gameObject);
                    }
                }));
            }));
        }
    }


    /// <summary>
    /// On the platform checked by hasPlatform, returning runs the SDK login again. Result 0 shows
    /// loading and logs in through LoginRegisterUI's handler, and other results only close loading.
    /// Elsewhere it steps back one layer.
    /// </summary>
    void OnReturn()
    {
        if (GameClient.Instance.hasPlatform(SDKManager.MasterPlatform.TXWY))
        {
            TxwySDK.Instance.Login(new CallbackInt((int ret) =>
            {
                if (ret == 0)
                {
                    UISystem.Instance.ShowLoading(gameObject);
                    Master.Login(new HttpClient.OnResponse(LoginRegisterUI.s_LoginRegisterUI.OnMasterLogin));
                }
                else
                {
                    UISystem.Instance.OnLoadOK(gameObject);
                }
            }));
        }
        else
        {
            UISystem.Instance.Backward(gameObject);
        }
    }
}
