/*
 * Signs in when the scene starts. It posts a password login to the main server and, if that fails,
 * registers with the same name and password, and either success leads to OnLogin. OnLogin decodes
 * the server list and opens a selection panel with the first server preselected. Picking a server
 * stores its URL and id in UserData, enters it with the login's uid and session, and records the
 * core ID and the clock offset. It then fetches the full data and loads the "ui" scene. The three
 * public fields must be set before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class LoginScene : MonoBehaviour
{
    public string mainserverurl = "http://127.0.0.1:8080/";
    public string username = string.Empty;
    public string password = string.Empty;

    private PELVELIALoginInfo logininfo;
    private List<PELVELIAServerInfo> serverlist;

    void Start()
    {
        NetClient.instance.mainserverurl = mainserverurl;
        ActionParamLoginViaPassword param = new ActionParamLoginViaPassword();
        param.username = username;
        param.password = password;
        param.udid = SystemInfo.deviceUniqueIdentifier;
        // Any non-success status, not only an unknown account, leads on to a registration attempt
        // with the same credentials.
        NetClient.instance.Post<PELVELIALoginInfo>(param, (int status, PELVELIALoginInfo ret) =>
        {
            if (status == (int)NetClient.Status.Success)
            {
                OnLogin(status, ret);
                return;
            }
            ActionParamRegister register = new ActionParamRegister();
            register.username = username;
            register.password = password;
            register.udid = SystemInfo.deviceUniqueIdentifier;
            register.exchangecode = string.Empty;
            NetClient.instance.Post<PELVELIALoginInfo>(register, OnLogin);
        });
    }

    void OnLogin(int status, PELVELIALoginInfo ret)
    {
        if (status != (int)NetClient.Status.Success)
        {
            Debug.LogError("login failed: " + status);
            return;
        }
        logininfo = ret;
        // The server list arrives as a JSON string inside the reply. An empty list makes
        // serverlist[0] below throw.
        serverlist = new List<PELVELIAServerInfo>(JsonReader.Deserialize<PELVELIAServerInfo[]>(ret.servers));
        GameObject panel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SelectServerPanel"));
        panel.name = "SelectServerPanel";
        panel.ChangeParent(gameObject, false);
        // EnterServer is passed in as the callback, so the panel calls it with the chosen server's
        // name.
        panel.GetComponent<SelectServerPanel>().SetInfo(serverlist[0].name, serverlist, EnterServer);
    }

    void EnterServer(string servername)
    {
        PELVELIAServerInfo server = serverlist.Find((s) => s.name == servername);
        UserData.instance.gameserverurl = server.url;
        UserData.instance.gameserverid = server.id.ToString();
        ActionParamEnterServer param = new ActionParamEnterServer();
        // The uid and session come from the login reply, so EnterServer must follow a successful
        // OnLogin.
        param.uid = logininfo.uid;
        param.session = logininfo.session;
        param.region_id = server.id;
        NetClient.instance.Post<PELVELIAUserIDInfo>(param, (int status, PELVELIAUserIDInfo ret) =>
        {
            if (status != (int)NetClient.Status.Success)
            {
                Debug.LogError("enter server failed: " + status);
                return;
            }
            UserData.instance.coreID = ret.coreID;
            // The offset is the server time, converted by GetLocalTime, minus the local time, in
            // ticks of 100 ns. A server 2 seconds ahead gives 20,000,000.
            UserData.instance.serverclientdaltatime = NetClient.instance.GetLocalTime(ret.servertime).Ticks - DateTime.Now.Ticks;
            // The scene changes only after the full data has arrived.
            UserData.instance.GetFullDataFromServer(() => Application.LoadLevel("ui"));
        });
    }
}
