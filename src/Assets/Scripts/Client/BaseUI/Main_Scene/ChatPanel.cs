/*
 * Runs a sliding chat panel with public, guild and private channels that polls the server while
 * enabled. StartChat switches channel, resets the start time and clears the cached messages.
 * ReciveMessage posts a channel-specific fetch from that start time, and UpdateGrid prepends the
 * results, advances the start time and reuses, creates or hides grid items. Outgoing text is
 * checked against a word list loaded from Data/filter_chat. Clicking a message offers a private
 * chat with its sender, whose user ID is resolved by a server request. Closing slides the panel
 * out, then resets to the public tab, hides the panel and cancels polling.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChatPanel : BasePanel {

    /// <summary>
    /// Duration of the slide tween, also used as the delay in OnClickClose before the reset and
    /// hide.
    /// </summary>
    public static float animationtime = 0.3f;
    TweenPosition tween;
    string prefabName = "UI/ChatItem";
    UIInput inputmsg;
    UIGrid grid;
    UIScrollView scrollView;
    /// <summary>
    /// Server time sent as "start" on each fetch; StartChat resets it to 0 so a channel switch
    /// fetches from the beginning.
    /// </summary>
    long starttime = 0;

    UILabel privatechatname;
    /// <summary>
    /// Loaded in Awake; OnClickSend refuses any message containing one of these entries.
    /// </summary>
    string[] invalidlist;

    enum ChatChannel
    {
        Public,
        Guild,
        Private
    }

    ChatChannel chatchannel;
    string chattarget = string.Empty;
    /// <summary>
    /// Stays -1 until guild info is fetched, then holds the guild chat group ID used as groupID for
    /// guild fetches and sends.
    /// </summary>
    int chatgroupid = -1;
    /// <summary>
    /// Messages shown for the current channel, with each new batch placed in front; cleared by
    /// StartChat.
    /// </summary>
    List<PELVELIAChatMsg> curchatmsglist = new List<PELVELIAChatMsg>();

    void Awake()
    {
        grid = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ChatArea"), "Grid").GetComponent<UIGrid>();

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ExpandButton")).onClick = OnClickClose;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SendButton")).onClick = OnClickSend;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabPublicChat")).onClick = OnClickPublicChat;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabPrivateChat")).onClick = OnClickPrivateChat;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabGuildChat")).onClick = OnClickGuildChat;

        inputmsg = gameObject.GetComponentInChildren<UIInput>();
        // The tween sits on the first child, not on this object.
        GameObject panelGameObject = gameObject.transform.GetChild(0).gameObject;

        tween = panelGameObject.GetComponent<TweenPosition>();

        // The tween runs from half a screen width left of centre to 1100 units further right; e.g.
        // a half width of 640 gives x = -640 to x = 460.
        Vector3 left = new Vector3((float)-UIHelper.GetHalfScreenUIWidth(), 0, 0);
        tween.from = left;
        tween.to = left + new Vector3(1100, 0, 0);
        tween.duration = animationtime;

        PlayAnimation();
        invalidlist = ReadFileTool.AddressToClasses<string>("Data/filter_chat");
        StartChat(ChatChannel.Public);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable(){
        UserData ud = UserData.instance;
        // Polling starts only when coreID is non-empty: first call after 0.8 s, then every 2 s
        // until CancelInvoke in OnClickClose.
        if (ud.coreID.Length > 0)
			InvokeRepeating("ReciveMessage", 0.8f, 2.0f);
        // Bit value 8 of noticetype drives the private tab's indicator.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"TabPrivateChat"), "Indicator").SetActive(!((ud.noticetype & 8) == 0));
    }

    void OnClickPublicChat(GameObject button)
    {
        StartChat(ChatChannel.Public);
    }

    void OnClickPrivateChat(GameObject button)
    {
        StartChat(ChatChannel.Private);
        // & ~8 clears only that bit; e.g. noticetype 13 becomes 5.
        int newnotice = UserData.instance.noticetype & ~8;
        UserData.instance.UpdateData(UserData.UpdateType.NoticeType, newnotice,true);
    }

    void OnClickGuildChat(GameObject button)
    {
        UserData ud = UserData.instance;
        if (ud.guildid == -1)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOTJOINGUILDYET"));
            // Without a guild, the toggle of the current channel's tab is switched back on, its
            // name built from the enum, e.g. "TabPublicChat".
            GameObjectVisitor.FindChild(gameObject, "Tab"+chatchannel.ToString()+"Chat").GetComponent<UIToggle>().value = true;
            return;
        }
        // The chat group ID is fetched once and cached; later guild tab clicks skip the request.
        if (chatgroupid == -1)
        {
            MainUIManager.instance.ShowIndicatorPanel(true);
            ActionParamGetGuildInfo getguildinfo = new ActionParamGetGuildInfo();
            getguildinfo.id = UserData.instance.guildid;
            NetClient.instance.Post<PELVELIAGuildInfo>(getguildinfo, (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                chatgroupid = ret.chatgroup;
                StartChat(ChatChannel.Guild);
            });
        }else
        {
            StartChat(ChatChannel.Guild);
        }
    }

    void ReciveMessage()
    {
        switch (chatchannel)
        {
            case ChatChannel.Public:
                ActionParamP2GGet act = new ActionParamP2GGet();
                // Public chat uses group "0"; guild chat uses chatgroupid.
                act.groupID = "0";
                act.start = starttime.ToString();
                NetClient.instance.Post<PELVELIAChatMsg[]>(act, (status, ret) =>
                {
                    if (status != 0)
                    {
                        Debug.LogError(status);
                        return;
                    }
                    UpdateGrid(ret);
                });
                break;
            case ChatChannel.Guild:
                ActionParamP2GGet actguild = new ActionParamP2GGet();
                actguild.groupID = chatgroupid.ToString();
                actguild.start = starttime.ToString();
                Debug.Log("ChatGroup : " + chatgroupid);
                NetClient.instance.Post<PELVELIAChatMsg[]>(actguild, (status, ret) =>
                {
                    if (status != 0)
                    {
                        Debug.LogError(status);
                        return;
                    }
                    UpdateGrid(ret);
                });
                break;
            case ChatChannel.Private:
                // The private fetch takes no target and requests all private messages from
                // starttime.
                ActionParamP2PGetAll ret1 = new ActionParamP2PGetAll();
                ret1.start = starttime.ToString();
                NetClient.instance.Post<PELVELIAChatMsg[]>(ret1, (status, ret) =>
                {
                    if (status != 0)
                    {
                        Debug.LogError(status);
                        return;
                    }
                    UpdateGrid(ret);
                });
                break;
        }
    }

    void UpdateGrid(PELVELIAChatMsg[] msglist)
    {
        int length = msglist.Length;
        // An empty batch changes nothing, including starttime.
        if (length == 0)
        {
            return;
        }
        // The first message's time plus one becomes the next start, and Math.Max keeps it from
        // going back; e.g. starttime 100 and msglist[0].time 150 give 151.
        starttime = Math.Max(starttime, msglist[0].time + 1);
        // Inserting from the last index at position 0 keeps the batch's order at the front: batch
        // [c,b,a] on list [x] gives [c,b,a,x].
        for (int i = length - 1; i >= 0; i--)
        {
            curchatmsglist.Insert(0, msglist[i]);
        }
        
        Transform chatitems = grid.transform;
        int itemCount = chatitems.childCount;
        // Existing grid children are reused for the first min messages.
        int min = Mathf.Min(curchatmsglist.Count, itemCount);
        for (int i = 0; i < min; i++)
        {
            UpdateItem(chatitems.GetChild(i).gameObject, curchatmsglist[i]);
        }
        // Missing items are instantiated from UI/ChatItem; surplus items are hidden, not
        // destroyed, so later calls can reuse them.
        if (itemCount <= curchatmsglist.Count)
        {
            for (int i = itemCount; i < curchatmsglist.Count; i++)
            {
                GameObject newitem = GameObject.Instantiate(AssetManager.instance.LoadAsset(prefabName));
				grid.AddChild(newitem.transform);
                newitem.transform.localScale = Vector3.one;
                UpdateItem(newitem, curchatmsglist[i]);
                // The click handler reads the sender from the item's name, which UpdateItem sets.
                UIEventListener.Get(newitem).onClick = OnClickPrivateChatByName;
            }
        }else{
            for (int i = curchatmsglist.Count; i < itemCount; i++)
            {
                GameObject item = chatitems.GetChild(i).gameObject;
                item.SetActive(false);
            }
        }
        grid.Reposition();
    }

    void UpdateItem(GameObject itemPrefab, PELVELIAChatMsg msg)
    {
        GameObjectVisitor.FindChild(itemPrefab, "name").GetComponent<UILabel>().text = msg.from;
        GameObjectVisitor.FindChild(itemPrefab, "time").GetComponent<UILabel>().text = NetClient.instance.GetTimeString(msg.time);
        GameObjectVisitor.FindChild(itemPrefab, "Label").GetComponent<UILabel>().text = msg.message;
        GameObjectVisitor.FindChild(itemPrefab, "VIP").SetActive(msg.viplevel!=0);
        // The object name doubles as the sender's nickname for OnClickPrivateChatByName.
        itemPrefab.name = msg.from;
        itemPrefab.SetActive(true);
    }

    public void PlayAnimation()
    {
        if (tween == null)
            return;
        tween.PlayForward();
    }

    void OnClickClose(GameObject button)
    {
        tween.PlayReverse();
        GameObject MainPanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.MainPanel, true);
        MainPanel.GetComponent<MainPanel>().TweenToLeft();
		// Items are destroyed on close, so the next UpdateGrid instantiates new ones.
		GameObjectVisitor.RemoveAllChildren(grid.gameObject);
        // The reset waits for the slide-out to finish.
        DelayExecute.Perform(animationtime, () => {
            GameObjectVisitor.FindChild(gameObject, "TabPublicChat").GetComponent<UIToggle>().value = true;
            GameObjectVisitor.FindChild(gameObject, "TabPrivateChat").GetComponent<UIToggle>().value = false;
            GameObjectVisitor.FindChild(gameObject, "TabGuildChat").GetComponent<UIToggle>().value = false;
            StartChat(ChatChannel.Public);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChatPanel, false);
            // Stops the ReciveMessage polling started in OnEnable.
            CancelInvoke();
        });
    }

    void OnClickSend(GameObject button)
    {
        string msg = inputmsg.value.Trim();
        // Spaces are stripped before the filter check so a listed word split by spaces still
        // matches; the text posted below is the unmodified inputmsg.value.
        string copymsg = msg.Replace(" ", string.Empty);
        foreach (string invalid in invalidlist)
        {
            if (copymsg.Contains(invalid))
            {
                MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("LIMITED_WORD"));
                return;
            }
        }
        if (msg.Length == 0)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("CHAT_CONTENT_EMPTY"));
            return;
        }
        // Without a coreID nothing is sent and the input is left as typed.
        if (UserData.instance.coreID.Length == 0)
            return;
        switch (chatchannel)
        {
            case ChatChannel.Public:
                ActionParamP2GSend send = new ActionParamP2GSend();
                send.groupID = "0";
                send.msg = inputmsg.value;
                // The reply is not used; the input is cleared right after posting, without waiting
                // for it.
                NetClient.instance.Post<string>(send, (status, ret) =>
                {
                });
                break;
            case ChatChannel.Guild:
                ActionParamP2GSend sendguild = new ActionParamP2GSend();
                sendguild.groupID = chatgroupid.ToString();
                sendguild.msg = inputmsg.value;
                Debug.Log("ChatGroup : " + chatgroupid);
                NetClient.instance.Post<string>(sendguild, (status, ret) =>
                {
                });
                break;
            case ChatChannel.Private:
                // chattarget is the user ID set asynchronously by PrivateChatByName, so it stays
                // empty until that reply arrives.
                if (chattarget.Length == 0)
                {
                    MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("CHAT_PRIVATE_CHOOSE"));
                    return;
                }
                ActionParamP2PSend privatesend = new ActionParamP2PSend();
                privatesend.to = chattarget;
                privatesend.msg = inputmsg.value;
                NetClient.instance.Post<string>(privatesend, (status, ret) =>
                {
                });
                break;
        }
        inputmsg.value = string.Empty;
    }

    void OnClickPrivateChatByName(GameObject go)
    {
        // Clicking one's own message does nothing.
        if (go.name == UserData.instance.nickname)
            return;
        string tippingmsg = string.Format(ConfigManager.instance.GetMessageByKey("CHAT_PRIVATE_TIP"), go.name);
        MainUIManager.instance.ShowCustomMessageBox(tippingmsg, ()=>{
            PrivateChatByName(go.name);
        }, string.Empty, true);
    }

    public void PrivateChatByName(string to)
    {
        GameObjectVisitor.FindChild(gameObject, "TabPrivateChat").GetComponent<UIToggle>().value = true;
        GetPrivateChatName().text = to;
        // StartChat does not touch chattarget, so until the user-ID reply arrives, sends go to the
        // previous target.
        StartChat(ChatChannel.Private);

        ActionParamGetUserID act = new ActionParamGetUserID();
        act.nickname = to;
        NetClient.instance.Post<string>(act, (status, ret) =>
        {
            chattarget = ret;
            Debug.Log("ret " + ret);
        });
    }
    void StartChat(ChatChannel channel)
    {
        bool enableprivatename = channel == ChatChannel.Private;
        // The private target label is shown only on the private channel.
        GetPrivateChatName().enabled = enableprivatename;
        chatchannel = channel;
        starttime = 0;
        if (enableprivatename)
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"TabPrivateChat"), "Indicator").SetActive(false);

        Transform chatitems = grid.transform;
        // Items are hidden, not destroyed, so UpdateGrid can reuse them.
        foreach(Transform tf in grid.transform){
            tf.gameObject.SetActive(false);
        }
        curchatmsglist.Clear();
    }
    UILabel GetPrivateChatName()
    {
        // Looked up once and cached; the first lookup also disables the label.
        if (privatechatname != null)
            return privatechatname;
        privatechatname = GameObjectVisitor.FindChild(gameObject, "PrivateChatTarget").GetComponent<UILabel>();
        privatechatname.enabled = false;
        return privatechatname;
    }
}
