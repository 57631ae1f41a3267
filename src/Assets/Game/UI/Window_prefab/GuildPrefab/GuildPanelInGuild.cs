/*
 * Drives the in-guild panel: when enabled it asks the server for the guild's info, caches the
 * lead, member and applicant arrays, and builds pooled member, manage and apply grids whose row
 * GameObjects are named after user ids. Click handlers parse those names back through
 * GetGuildMemberById, so lookups, sorting and popup actions rely on the cached lead and memberlist
 * matching the rows on screen. The viewer's rank comes from GetIdentity by nickname match, with
 * the lead ranked 3, and it decides which buttons and manage actions are offered. Rank changes and
 * removals go through a confirmation box and a server post whose reply replaces memberlist and
 * redraws the manage grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildPanelInGuild : MonoBehaviour
{
    /// <summary>
    /// Both caps are checked by IsUptoLimit, which counts only memberlist, before a promotion
    /// request is offered.
    /// </summary>
    const int limit_vicePresident = 2;//副会长人数上限
    const int limit_elder = 5;//精英人数上限

    /// <summary>
    /// Viewer's rank, refreshed by UpdateGuildMemberList through GetIdentity: 3 for the lead, the
    /// matching member's identity otherwise, -1 if the nickname is not found.
    /// </summary>
    int myiden = -1;
    /// <summary>
    /// Tab toggles under TabGroup; OnEnable selects the first one and forbids an empty choice, and
    /// OnDisable undoes both.
    /// </summary>
    UIToggle[] togglelist;
    int levellimit = 1;//加入等级
    int guildapplytype = 0;//加入类型
    string guildicon;
    /// <summary>
    /// Copy of the applicant ids sent with the last accept or deny request; it is kept apart from
    /// applyOperation because the reply handler clears that list while the result texts still need
    /// these ids.
    /// </summary>
    List<int> apply = new List<int>();
    PELVELIAGuildLead lead;
    PELVELIAGuildMember[] memberlist;//帮会成员
    PELVELIAGuildMember[] applylist;//帮会申请列表
    int chatgroup;
    /// <summary>
    /// User ids of applicant rows currently toggled on; filled by OnApplyItemClicked and emptied
    /// when the apply grid is rebuilt.
    /// </summary>
    List<int> applyOperation = new List<int>();//申请列表操作
    /// <summary>
    /// User id of the last row clicked in the manage grid, -1 before any click; popup actions read
    /// it when their confirmation runs.
    /// </summary>
    int currentMember = -1;
    /// <summary>
    /// Popup holding the manage buttons; group1 holds the first-level actions and group2 the rank
    /// choices.
    /// </summary>
    GameObject manageback;

    /// <summary>
    /// Wires every fixed button once; handlers for grid rows are attached when those rows are
    /// instantiated, not here. ManageBack starts hidden, and clicking its own background closes it.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "MyContribution")).onPress = OnPressMyContribution;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GuildWarBtn")).onClick = OnClickGuildWar;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GuildShopBtn")).onClick = OnGuildShopClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "NoticeGroup"), "NoticeResetBtn")).onClick = OnGuildNoticeResetClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SettingBtn")).onClick = OnGuildSettingButtonClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "TabGuildInfo")).onClick = OnTabGuildInfoClicked;

        GameObject InfoGroup = GameObjectVisitor.FindChild(gameObject, "InfoGroup");
        UIEventListener.Get(GameObjectVisitor.FindChild(InfoGroup, "TabApply")).onClick = OnTabApplyClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(InfoGroup, "TabLog")).onClick = OnTabLogClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(InfoGroup, "TabMember")).onClick = OnTabMemberClicked;

        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(InfoGroup, "ApplyPanel"), "PassAllBtn")).onClick = OnPassAllClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(InfoGroup, "ApplyPanel"), "DenyAllBtn")).onClick = OnDenyAllClicked;

        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "MainGroup"), "Btn_Pray")).onClick = OnPrayButtonClicked;

        togglelist = GameObjectVisitor.FindChild(gameObject, "TabGroup").GetComponentsInChildren<UIToggle>();
        manageback = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "MemberPanel"), "ManageBack");
        manageback.SetActive(false);
        UIEventListener.Get(manageback).onClick = OnCloseManageBack;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_depose")).onClick = OnDeposeClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_remove")).onClick = OnMoveOutClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_assign")).onClick = OnAssignClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_elite")).onClick = OnUptoElderClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_vicepresident")).onClick = OnUptovicePresidentClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(manageback, "Btn_president")).onClick = OnChangeChairmanClicked;
    }

    void Update()
    {

    }

    void OnEnable()
    {
        // The toggles are fetched again here because Unity runs OnEnable before Start on the first
        // activation, so togglelist may still be unset.
        togglelist = GameObjectVisitor.FindChild(gameObject, "TabGroup").GetComponentsInChildren<UIToggle>();
        if (togglelist != null)
        {
            // Selecting the first tab and then forbidding an empty choice keeps one tab on while
            // the panel is shown.
            togglelist[0].value = true;
        }
        foreach (var toggle in togglelist)
        {
            toggle.optionCanBeNone = false;
        }

        // Guild data is fetched on every enable, so reopening the panel shows fresh server state;
        // HandleGuildStatus receives the status first, even on failure.
        ActionParamGetGuildInfo param = new ActionParamGetGuildInfo();
        param.id = UserData.instance.guildid;
        NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
        {
            GuildPanel.HandleGuildStatus((NetResultCode)status);
            if (status != (int)NetResultCode.SUCCESS)return;
            //show guild info
            UpdateInGuildInfo(ret);
        });
    }

    // Update UI.
    void UpdateInGuildInfo(PELVELIAGuildInfo ret)
    {
        // Fills the header labels and caches every field that later handlers read, so this must
        // finish before the member or apply tabs can show anything.
        GameObjectVisitor.FindChild(gameObject, "GuildName").GetComponent<UILabel>().text = ret.name;
        guildicon = ret.icon;
        GameObjectVisitor.FindChild(gameObject, "GuildIcon").GetComponent<UISprite>().spriteName = "Guild_" + guildicon;
        GameObjectVisitor.FindChild(gameObject, "GuildID").GetComponent<UILabel>().text = ret.id.ToString();
        GameObjectVisitor.FindChild(gameObject, "GuildNotice").GetComponent<UILabel>().text = ret.notice;
        // The shown count adds one for the lead, who is not in membercount; with membercount 12
        // the label reads ( 13/50 ) inside the color tags.
        GameObjectVisitor.FindChild(gameObject, "GuildMember").GetComponent<UILabel>().text = "[55402D]( [-][EA463B]" + (1 + ret.membercount) + "[-][55402D]/50 )[-]";
        levellimit = ret.levellimit;
        guildapplytype = ret.applytype;
        memberlist = ret.member;
        applylist = ret.applylist;
        lead = ret.lead;
        chatgroup = ret.chatgroup;

        // Rebuilding the member grid here also recomputes myiden and the rank-dependent buttons.
        UpdateGuildMemberList(lead, memberlist);

        // Devotion is floored before display, so 12.7 shows as 12.
        int myContribution = (int)Mathf.Floor(UserData.instance.devotion);
        GameObjectVisitor.FindChild(gameObject, "MyContribution").GetComponent<UILabel>().text = myContribution.ToString();
    }

    void OnPressMyContribution(GameObject button, bool ispress)
    {
        // The instruction panel stays visible only while the contribution label is held; releasing
        // passes false and hides it.
        GameObjectVisitor.FindChild(gameObject, "InstructionPanel").SetActive(ispress);
        if (ispress)
        {
            GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InstructionPanel"), "Label").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("guild_contribution1") + "\n" + ConfigManager.instance.GetMessageByKey("guild_contribution2");
        }
    }

    void UpdateGuildMemberList(PELVELIAGuildLead lead, PELVELIAGuildMember[] memberlist = null)
    {
        // Rank is computed before the rows are built so UpdateGuildUIByIdentity shows the right
        // buttons.
        myiden = GetIdentity();
        UpdateGuildUIByIdentity(myiden);
        UIGrid grid = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "GuildMemberList"), "ScrollView"), "Grid").GetComponent<UIGrid>();
        Transform trans = grid.transform;
        // Every pooled row is hidden first and LoadGuildMemberItem reactivates only as many as
        // needed, so rows left over from a longer list stay hidden.
        for (int i = 0, size = trans.childCount; i < size; ++i)
        {
            Transform t = trans.GetChild(i);
            t.gameObject.SetActive(false);
        }
        // The lead always takes slot 0 and members follow at i + 1; SortMemberGrid reorders them
        // afterwards.
        LoadGuildMemberItem(grid, lead, trans, 0);
        for (int i = 0; i < memberlist.Length; ++i)
        {
            LoadGuildMemberItem(grid, memberlist[i], trans, i + 1);
        }
        SortMemberGrid(grid);
    }

    void LoadGuildMemberItem(UIGrid grid, PELVELIAGuildMember member, Transform trans, int index)
    {
        GameObject memberItem;
        // Reuses the child at this slot if one exists, otherwise instantiates a new row; the click
        // handler is attached only on creation, so reused rows keep it.
        if (index <= trans.childCount - 1)
        {
            memberItem = trans.GetChild(index).gameObject;
            memberItem.SetActive(true);
        }
        else
        {
            memberItem = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GuildMemberItem")) as GameObject;
            grid.AddChild(memberItem.transform);
            memberItem.transform.localScale = Vector3.one;
            UIEventListener.Get(memberItem).onClick = OnGuildChatToOthersClicked;
        }
        GameObjectVisitor.FindChild(memberItem, "Name").GetComponent<UILabel>().text = member.name;
        GameObjectVisitor.FindChild(memberItem, "Lv").GetComponent<UILabel>().text = "[FFF605]Lv[-]" + member.level.ToString();
        GameObjectVisitor.FindChild(memberItem, "Icon").GetComponent<UISprite>().spriteName = ConfigManager.instance.GetCardConfigByID(member.icon).headicon;
        GameObjectVisitor.FindChild(memberItem, "Identity").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("GUILD_IDENTITY_" + member.identity);
        // The row name becomes the user id; click handlers and SortOfGuild parse it back to find
        // the member.
        memberItem.name = member.userid.ToString();
        // The viewer's own row is found by nickname match and given the selected background.
        if (UserData.instance.nickname == member.name)
        {
            memberItem.GetComponent<UISprite>().spriteName = "back_itemSelected";
        }
        else
        {
            memberItem.GetComponent<UISprite>().spriteName = "back_itemCommon";
        }
    }

    void OnGuildChatToOthersClicked(GameObject go)
    {
        // Clicking one's own row does nothing; other rows open the chat panel for the member whose
        // id is the row name.
        if (GameObjectVisitor.FindChild(go, "Name").GetComponent<UILabel>().text == UserData.instance.nickname)
        {
            return;
        }
        GameObject guildchatpanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildChatPanel, true);
        guildchatpanel.GetComponent<GuildChatPanel>().SetData(GetGuildMemberById(int.Parse(go.name)));
    }

    void OnGuildSettingButtonClicked(GameObject go)
    {
        GameObject guildsettingpanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildSettingPanel, true);
        // The settings panel gets the current join level, join type and icon, and its callback
        // writes the new values back into the cached fields and redraws the icon.
        guildsettingpanel.GetComponent<GuildSettingPanel>().SetData(levellimit, guildapplytype, guildicon, (newlevellimit, newapplytype, newguildicon) =>
       {
           levellimit = newlevellimit;
           guildapplytype = newapplytype;
           guildicon = newguildicon;
           GameObjectVisitor.FindChild(gameObject, "GuildIcon").GetComponent<UISprite>().spriteName = "Guild_" + guildicon;
       });
    }

    void OnPassAllClicked(GameObject go)
    {
        // Nothing is sent until at least one applicant is toggled on.
        if (applyOperation.Count == 0)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_PLSCHOSEMEMBER"));
            return;
        }
        // memberlist excludes the lead, so the cap works out to 50 people: with 45 members,
        // selecting 4 gives 49 and passes, while selecting 5 gives 50 and is refused.
        if (applyOperation.Count + memberlist.Length > 49)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_MEMBERMAX"));
            return;
        }
        // The selected ids are copied into apply because UpdateGuildApplyList in the reply clears
        // applyOperation.
        apply.Clear();
        foreach (int member in applyOperation)
        {
            apply.Add(member);
        }
        ActionParamGuildHandleApply param = new ActionParamGuildHandleApply();
        param.agree = 1;
        param.applylist = apply;
        param.id = UserData.instance.guildid;
        NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
        {
            if (status != (int)NetResultCode.SUCCESS)return;

            // Result texts must be built before UpdateGuildApplyList, because they read applicant
            // names from rows that the rebuild renames and hides; an id found in the returned
            // members counts as accepted.
            CompareApplylistWithMember(apply, ret.member);
            // The reply's member array replaces the cache before both member grids are redrawn.
            memberlist = ret.member;
            UpdateGuildApplyList(ret.applylist);
            UpdateGuildMemberList(lead, memberlist);
            UpdateGuildManageMemberList(lead, memberlist);
        });
    }

    void OnDenyAllClicked(GameObject go)
    {
        if (applyOperation.Count == 0)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_PLSCHOSEMEMBER"));
            return;
        }
        apply.Clear();
        foreach (int member in applyOperation)
        {
            apply.Add(member);
        }
        ActionParamGuildHandleApply param = new ActionParamGuildHandleApply();
        // Denial sends the same request with agree 0; only the applicant list is taken from the
        // reply, and the cached members are redrawn unchanged.
        param.agree = 0;
        param.applylist = apply;
        param.id = UserData.instance.guildid;
        NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
        {
            if (status != (int)NetResultCode.SUCCESS)return;

            UpdateGuildApplyList(ret.applylist);
            UpdateGuildMemberList(lead, memberlist);
            UpdateGuildManageMemberList(lead, memberlist);
        });
    }

    void UpdateGuildApplyList(PELVELIAGuildMember[] apply)
    {
        // Caches the new array so that switching tabs later redraws the same data.
        applylist = apply;
        UIGrid grid = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "ApplyPanel"), "ScrollView"), "Grid").GetComponent<UIGrid>();
        // All rows are hidden first; a null list leaves the grid empty.
        foreach (Transform trans in grid.transform)
        {
            trans.gameObject.SetActive(false);
        }
        if (applylist == null)return;
        for (int i = 0; i < applylist.Length; i++)
        {
            UpdateApplyItem(applylist[i], i, grid);
        }
        // Selection is cleared after every row's toggle has been reset, so applyOperation and the
        // toggles agree.
        applyOperation.Clear();
    }

    void UpdateApplyItem(PELVELIAGuildMember member, int index, UIGrid grid)
    {
        GameObject itemGO;

        // Reused rows get their toggle and background reset because they may still show a
        // selection from the previous list; new rows get their click handler once.
        if (index < grid.transform.childCount)
        {
            itemGO = grid.transform.GetChild(index).gameObject;
            itemGO.GetComponent<UIToggle>().value = false;
            itemGO.GetComponent<UISprite>().spriteName = "back_itemCommon";
        }
        else
        {
            itemGO = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GuildApplyItem")) as GameObject;
            UIEventListener.Get(itemGO).onClick = OnApplyItemClicked;
            grid.AddChild(itemGO.transform);
            itemGO.transform.localScale = Vector3.one;
        }
        itemGO.SetActive(true);
        GameObjectVisitor.FindChild(itemGO, "Name").GetComponent<UILabel>().text = member.name;
        GameObjectVisitor.FindChild(itemGO, "Lv").GetComponent<UILabel>().text = "Lv." + member.level.ToString();
        GameObjectVisitor.FindChild(itemGO, "Icon").GetComponent<UISprite>().spriteName = ConfigManager.instance.GetCardConfigByID(member.icon).headicon;
        itemGO.name = member.userid.ToString();
    }

    void OnApplyItemClicked(GameObject go)
    {
        // The toggle has already flipped when this runs, so its value tells whether the row was
        // just selected or unselected; the id parsed from the row name is added or removed to
        // match.
        if (go.GetComponent<UIToggle>().value)
        {
            applyOperation.Add(int.Parse(go.name));
            go.GetComponent<UISprite>().spriteName = "back_itemSelected";
        }
        else
        {
            applyOperation.Remove(int.Parse(go.name));
            go.GetComponent<UISprite>().spriteName = "back_itemCommon";
        }
    }

    void OnGuildNoticeResetClicked(GameObject go)
    {
        GameObject guildnoticepanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildNoticeResetPanel, true);
        // The notice panel is seeded with the notice as currently shown, and its callback writes
        // the edited text back to the same label.
        string guildnotice = GameObjectVisitor.FindChild(gameObject, "GuildNotice").GetComponent<UILabel>().text;
        guildnoticepanel.GetComponent<GuildNoticeResetPanel>().SetData(guildnotice, (newnotice) =>
        {
            GameObjectVisitor.FindChild(gameObject, "GuildNotice").GetComponent<UILabel>().text = newnotice;
        });
    }

    void UpdateGuildManageMemberList(PELVELIAGuildLead lead, PELVELIAGuildMember[] member)
    {
        // Same pooling as UpdateGuildMemberList, but for the manage grid under
        // InfoGroup/MemberPanel; it does not recompute myiden.
        UIGrid grid = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "MemberPanel"), "ScrollView"), "Grid").GetComponent<UIGrid>();
        Transform trans = grid.transform;
        for (int i = 0, size = trans.childCount; i < size; ++i)
        {
            Transform t = trans.GetChild(i);
            t.gameObject.SetActive(false);
        }
        // The lead again takes slot 0, ahead of the members.
        LoadGuildManageMemberItem(grid, lead, trans, 0);
        for (int i = 0; i < member.Length; ++i)
        {
            LoadGuildManageMemberItem(grid, member[i], trans, i + 1);
        }
        SortMemberGrid(grid);
    }

    void LoadGuildManageMemberItem(UIGrid grid, PELVELIAGuildMember member, Transform trans, int index)
    {
        GameObject memberItem;
        if (index <= trans.childCount - 1)
        {
            memberItem = trans.GetChild(index).gameObject;
            memberItem.SetActive(true);
        }
        else
        {
            memberItem = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GuildManageMemberItem")) as GameObject;
            grid.AddChild(memberItem.transform);
            memberItem.transform.localScale = Vector3.one;
            // Manage rows open the manage popup instead of chat.
            UIEventListener.Get(memberItem).onClick = OnInGuildMemberClicked;
        }

        Debug.Log(member.name);

        GameObjectVisitor.FindChild(memberItem, "Name").GetComponent<UILabel>().text = member.name;
        GameObjectVisitor.FindChild(memberItem, "Lv").GetComponent<UILabel>().text = "[FFF605]Lv[-]" + member.level.ToString();
        GameObjectVisitor.FindChild(memberItem, "Icon").GetComponent<UISprite>().spriteName = ConfigManager.instance.GetCardConfigByID(member.icon).headicon;
        GameObjectVisitor.FindChild(memberItem, "Identity").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("GUILD_IDENTITY_" + member.identity);
        // The last-login text comes from LastLoginToString.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(memberItem, "LatestLogin"), "Label").GetComponent<UILabel>().text = LastLoginToString(member.lastlogin);
        memberItem.name = member.userid.ToString();
        if (UserData.instance.nickname == member.name)
        {
            memberItem.GetComponent<UISprite>().spriteName = "back_itemSelected";
        }
        else
        {
            memberItem.GetComponent<UISprite>().spriteName = "back_itemCommon";
        }
    }

    void OnInGuildMemberClicked(GameObject go)
    {
        // The previously chosen row, found by its id name among the clicked row's siblings, loses
        // its highlight before a new row is taken.
        if (currentMember != -1)
        {
            GameObject GO = GameObjectVisitor.FindChild(go.transform.parent.gameObject, currentMember.ToString());
            HighlightManageMemeber(GO, false);
        }

        // currentMember is updated even when the popup is then refused.
        currentMember = int.Parse(go.name);

        // The popup opens only if the viewer's rank is above 0 and above the target's, so a viewer
        // never manages someone of equal or higher rank.
        if (GetIdentity() <= 0 || myiden <= GetGuildMemberById(currentMember).identity)
        {
            return;
        }

        HighlightManageMemeber(go, true);

        manageback.SetActive(true);
        // The popup is placed on the row, then moved 200 units right in local space.
        manageback.transform.position = go.transform.position;
        manageback.transform.localPosition += new Vector3(200, 0, 0);

        GameObjectVisitor.FindChild(manageback, "group1").SetActive(true);
        GameObjectVisitor.FindChild(manageback, "group2").SetActive(false);
        // group1 is shown first; the assign button is active only for viewers above rank 1.
        SetManageButtonStatus("Btn_assign", myiden > 1);
    }

    void OnCloseManageBack(GameObject go)
    {
        if (currentMember != -1)
        {
            // manageback's parent holds Grid, so the highlighted row is looked up there by
            // currentMember.
            GameObject GO = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go.transform.parent.gameObject, "Grid"), currentMember.ToString());
            HighlightManageMemeber(GO, false);
        }
        manageback.SetActive(false);
    }

    void OnAssignClicked(GameObject go)
    {
        // Switches to the rank choices. Elite needs a target below 1 and a viewer above 1; vice
        // president needs a target below 2 and a viewer above 2, which only the lead's 3 meets;
        // transferring leadership is for the lead alone.
        GameObjectVisitor.FindChild(manageback, "group1").SetActive(false);
        GameObjectVisitor.FindChild(manageback, "group2").SetActive(true);
        PELVELIAGuildMember member = GetGuildMemberById(currentMember);
        SetManageButtonStatus("Btn_elite", member.identity < 1 && myiden > 1);
        SetManageButtonStatus("Btn_vicepresident", member.identity < 2 && myiden > 2);
        SetManageButtonStatus("Btn_president", myiden == 3);
    }

    void SetManageButtonStatus(string str, bool bEnable)
    {
        GameObject go = GameObjectVisitor.FindChild(manageback, str);
        // Disabled buttons are greyed and lose their collider, so they take no clicks.
        go.GetComponent<UITexture>().color = bEnable ? Color.white : Color.gray;
        go.GetComponent<BoxCollider>().enabled = bEnable;
    }

    void OnDeposeClicked(GameObject go)
    {
        // The confirm text names the target; the request, which sets identity 0, runs only when
        // the box is accepted.
        string text = string.Format(ConfigManager.instance.GetMessageByKey("GUILD_DEPOSE"), GetGuildMemberById(currentMember).name);
        MainUIManager.instance.ShowCustomMessageBox(text, () =>
        {
            ActionParamGuildManageMember param = new ActionParamGuildManageMember();
            param.id = UserData.instance.guildid;
            param.memberid = currentMember;
            param.identity = 0;
            NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
            {
                if (status != (int)NetResultCode.SUCCESS)return;
                memberlist = ret.member;
                UpdateGuildManageMemberList(lead, memberlist);
            });
        }, string.Empty, true);
        // The popup closes right away, whether or not the box is later accepted.
        manageback.SetActive(false);
    }

    void OnUptoElderClicked(GameObject go)
    {
        PELVELIAGuildMember member = GetGuildMemberById(currentMember);
        // Refused if the target already holds rank 1 or above, or if elders already number
        // limit_elder.
        if (member.identity >= 1 || IsUptoLimit(PELVELIAGuildMember.Identity.Elder))
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_POSITIONFULL"));
            return;
        }
        string text = string.Format(ConfigManager.instance.GetMessageByKey("GUILD_ASSIGN_ELDER"), member.name);
        MainUIManager.instance.ShowCustomMessageBox(text, () =>
        {
            ActionParamGuildManageMember param = new ActionParamGuildManageMember();
            param.id = UserData.instance.guildid;
            param.memberid = currentMember;
            param.identity = (int)PELVELIAGuildMember.Identity.Elder;
            NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
            {
                if (status != (int)NetResultCode.SUCCESS)return;
                memberlist = ret.member;
                UpdateGuildManageMemberList(lead, memberlist);
            });
        }, string.Empty, true);
        manageback.SetActive(false);
    }

    void OnChangeChairmanClicked(GameObject go)
    {
        // Leadership transfer uses its own request, and the reply also replaces the cached lead
        // because the lead changes.
        PELVELIAGuildMember member = GetGuildMemberById(currentMember);
        string text = string.Format(ConfigManager.instance.GetMessageByKey("GUILD_ASSIGN_LEAD"), member.name);
        MainUIManager.instance.ShowCustomMessageBox(text, () =>
        {
            ActionParamTransferLead param = new ActionParamTransferLead();
            param.id = UserData.instance.guildid;
            param.newlead = currentMember;
            NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
            {
                if (status != (int)NetResultCode.SUCCESS)return;
                memberlist = ret.member;
                lead = ret.lead;
                UpdateGuildManageMemberList(lead, memberlist);
            });
        }, string.Empty, true);
        manageback.SetActive(false);
    }

    void OnUptovicePresidentClicked(GameObject go)
    {
        PELVELIAGuildMember member = GetGuildMemberById(currentMember);
        // Only the vice president cap is checked here; the rank rules come from the button states
        // set in OnAssignClicked.
        if (IsUptoLimit(PELVELIAGuildMember.Identity.VicePresident))
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_POSITIONFULL"));
            return;
        }
        string text = string.Format(ConfigManager.instance.GetMessageByKey("GUILD_ASSIGN_VP"), member.name);
        MainUIManager.instance.ShowCustomMessageBox(text, () =>
        {
            ActionParamGuildManageMember param = new ActionParamGuildManageMember();
            param.id = UserData.instance.guildid;
            param.memberid = currentMember;
            param.identity = (int)PELVELIAGuildMember.Identity.VicePresident;
            NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
            {
                if (status != (int)NetResultCode.SUCCESS)return;
                memberlist = ret.member;
                UpdateGuildManageMemberList(lead, memberlist);
            });
        }, string.Empty, true);
        manageback.SetActive(false);
    }

    void OnMoveOutClicked(GameObject go)
    {
        PELVELIAGuildMember member = GetGuildMemberById(currentMember);
        string text = string.Format(ConfigManager.instance.GetMessageByKey("GUILD_REMOVE"), member.name);
        MainUIManager.instance.ShowCustomMessageBox(text, () =>
        {
            ActionParamGuildManageMember param = new ActionParamGuildManageMember();
            param.id = UserData.instance.guildid;
            param.memberid = currentMember;
            // Removal sends identity -1 through the same manage request used for rank changes.
            param.identity = -1;
            NetClient.instance.Post<PELVELIAGuildInfo>(param, (status, ret) =>
            {
                if (status != (int)NetResultCode.SUCCESS)return;
                memberlist = ret.member;
                UpdateGuildManageMemberList(lead, memberlist);
            });
        }, string.Empty, true);
        manageback.SetActive(false);
    }

    void OnGuildShopClicked(GameObject go)
    {
        MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.GuildShop, 1);
    }

    void OnTabGuildInfoClicked(GameObject go)
    {
        // Redraws whichever inner panel is active from the cached arrays, without a server call.
        GameObject InfoGroup = GameObjectVisitor.FindChild(gameObject, "InfoGroup");
        if (GameObjectVisitor.FindChild(InfoGroup, "MemberPanel").activeSelf)
        {
            UpdateGuildManageMemberList(lead, memberlist);
        }
        else if (GameObjectVisitor.FindChild(InfoGroup, "ApplyPanel").activeSelf)
        {
            UpdateGuildApplyList(applylist);
        }
    }

    void OnTabApplyClicked(GameObject go)
    {
        // Each tab resizes the shared background: 690 high for applies, 830 for the log and 840
        // for members.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "back").GetComponent<UISprite>().SetDimensions(1510, 690);
        UpdateGuildApplyList(applylist);
    }

    void OnTabLogClicked(GameObject go)
    {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "back").GetComponent<UISprite>().SetDimensions(1510, 830);
    }

    void OnTabMemberClicked(GameObject go)
    {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "back").GetComponent<UISprite>().SetDimensions(1510, 840);
        UpdateGuildManageMemberList(lead, memberlist);
    }

    public static string LastLoginToString(float lastlogin)
    {
        string str;
        // Age is the current time minus the login converted by GetLocalTime. Buckets are over 30
        // days, over 21, over 14, over 7, then over 1 day showing whole days (3.5 days gives 3),
        // and anything up to one day showing hours and minutes (0.5 days gives 12 and 0).
        System.TimeSpan timespan = UserData.instance.GetCurrentTime().Subtract(NetClient.instance.GetLocalTime((long)lastlogin));
        if (timespan.TotalDays > 30)
        {
            str = ConfigManager.instance.GetMessageByKey("ONEMONTHAGO");
        }
        else if (timespan.TotalDays > 21 && timespan.TotalDays <= 30)
        {
            str = ConfigManager.instance.GetMessageByKey("THREEWEEKAGO");
        }
        else if (timespan.TotalDays > 14 && timespan.TotalDays <= 21)
        {
            str = ConfigManager.instance.GetMessageByKey("TWOWEEKAGO");
        }
        else if (timespan.TotalDays > 7 && timespan.TotalDays <= 14)
        {
            str = ConfigManager.instance.GetMessageByKey("ONEWEEKAGO");
        }
        else if (timespan.TotalDays > 1 && timespan.TotalDays <= 7)
        {
            str = string.Format(ConfigManager.instance.GetMessageByKey("XDAYAGE"), timespan.Days);
        }
        else
        {
            str = string.Format(ConfigManager.instance.GetMessageByKey("XMINITEAGO"), timespan.Hours, timespan.Minutes);
        }
        return str;
    }

    int GetIdentity()
    {
        // The lead is matched first by nickname and ranked 3; otherwise the member with the same
        // nickname gives its identity, and -1 means no match.
        if (UserData.instance.nickname == lead.name)
        {
            return 3;
        }
        int iden = -1;
        foreach (PELVELIAGuildMember member in memberlist)
        {
            if (member.name == UserData.instance.nickname)
            {
                iden = member.identity;
            }
        }
        return iden;
    }

    void UpdateGuildUIByIdentity(int identity)
    {
        GameObject member = gameObject;
        // Editing the notice needs rank above 1; settings and the apply tab need rank above 0.
        // When the apply tab is shown, the member tab moves to x 480; otherwise it takes x 0.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(member, "NoticeGroup"), "NoticeResetBtn").SetActive(identity > 1);
        GameObjectVisitor.FindChild(member, "SettingBtn").SetActive(identity > 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "TabApply").SetActive(identity > 0);
        int tempX = identity > 0 ? 480 : 0;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "InfoGroup"), "TabMember").transform.localPosition = new Vector3(tempX, 0, 0);
    }

    PELVELIAGuildMember GetGuildMemberById(int id)
    {
        // The lead is checked first; among members the last match wins, and an unknown id returns
        // null.
        if (id == lead.userid)
        {
            return lead;
        }
        PELVELIAGuildMember temp = null;
        foreach (PELVELIAGuildMember member in memberlist)
        {
            if (member.userid == id)
            {
                temp = member;
            }
        }
        return temp;
    }

    void SortMemberGrid(UIGrid grid)
    {
        // Uses custom sorting with SortOfGuild, then repositions at once and resets the scroll;
        // the grid's parent must carry the UIScrollView.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = SortOfGuild;
        grid.repositionNow = true;
        grid.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    public int SortOfGuild(Transform t1, Transform t2)
    {
        // Higher identity sorts first; equal identity falls back to higher level first. For levels
        // 30 and 25 the call is 25.CompareTo(30) = -1, so the level 30 row comes first.
        int sortValue = 0;
        PELVELIAGuildMember member1 = GetGuildMemberById(int.Parse(t1.name));
        PELVELIAGuildMember member2 = GetGuildMemberById(int.Parse(t2.name));
        if (member1.identity != member2.identity)
        {
            return member1.identity > member2.identity ? -1 : 1;
        }
        return member2.level.CompareTo(member1.level);
    }

    void OnDisable()
    {
        // optionCanBeNone is restored before each value is cleared, so every toggle can be set
        // off.
        if (togglelist != null)
        {
            foreach (var toggle in togglelist)
            {
                toggle.optionCanBeNone = true;
                toggle.value = false;
            }
        }
    }

    void CompareApplylistWithMember(List<int> list, PELVELIAGuildMember[] member)
    {
        Debug.Log("Start compare apply list with member.");
        // Ids in the returned member array count as accepted; each id sent gets a result line in
        // request order, starting at order 0.
        List<int> tempMemberList = new List<int>();
        foreach (PELVELIAGuildMember m in member)
        {
            tempMemberList.Add(m.userid);
        }

        int order = 0;
        foreach (int newmemer in list)
        {
            if (tempMemberList.Contains(newmemer))
            {
                LoadApplyResutText(order, newmemer, true);
            }
            else
            {
                LoadApplyResutText(order, newmemer, false);
            }
            order++;
        }
    }

    void LoadApplyResutText(int order, int uid, bool success)
    {
        //Create ApplyResultLabel
        GameObject applyres = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/ApplyResultLabel")) as GameObject;
        // Each result label is parented under TextPanel, and its position and fade tweens are
        // delayed by 0.6 s per order, so the third result (order 2) starts after 1.2 s.
        GameObject_Hierarchy.ChangeParent(applyres, GameObjectVisitor.FindChild(gameObject, "TextPanel"), false);
        applyres.transform.localScale = Vector3.one;
        applyres.SetActive(true);
        TweenPosition twpos = applyres.GetComponent<TweenPosition>();
        twpos.delay = order * 0.6f;
        twpos.ResetToBeginning();
        twpos.PlayForward();

        TweenAlpha twalpha = applyres.GetComponent<TweenAlpha>();
        twalpha.delay = order * 0.6f;
        twalpha.ResetToBeginning();
        twalpha.PlayForward();

        // The name is read from the applicant row named by the id, so that row must still carry it
        // when this runs.
        applyres.GetComponent<UILabel>().text = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ApplyPanel"), uid.ToString()), "Name").GetComponent<UILabel>().text;
        // The Success or Fail marker is shown according to whether the id joined.
        GameObjectVisitor.FindChild(applyres, "Success").SetActive(success);
        GameObjectVisitor.FindChild(applyres, "Fail").SetActive(!success);
        Debug.Log(order + "--" + GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "ApplyPanel"), uid.ToString()), "Name").GetComponent<UILabel>().text + " " + success);
    }

    void OnPrayButtonClicked(GameObject go)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildPrayPanel, true);
    }

    void OnClickGuildWar(GameObject go)
    {
        // Only shows a tooltip message; no panel opens.
        MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILD_BATTLE_NEXT_VERSION"));
    }

    private void HighlightManageMemeber(GameObject go, bool isHilight = true)
    {
        // back_board3 marks the row chosen for management; back_itemCommon restores it, even for
        // the viewer's own row, whose default background is back_itemSelected.
        go.GetComponent<UISprite>().spriteName = isHilight?"back_board3":"back_itemCommon";
    }

    private int GetMemberCount(PELVELIAGuildMember.Identity identity)
    {
        // Counts members with the given identity; the lead is not in memberlist, so the lead is
        // never counted.
        int count = 0;
        foreach (PELVELIAGuildMember m in memberlist)
        {
            if (m.identity == (int)identity)
                count++;
        }

        return count;
    }

    private bool IsUptoLimit(PELVELIAGuildMember.Identity identity)
    {
        bool isUpto = false;
        // Only the two capped ranks are checked. For example, two vice presidents already make
        // that rank full. Any other identity is never at its limit.
        switch(identity)
        {
            case PELVELIAGuildMember.Identity.VicePresident:
                isUpto = GetMemberCount(identity) >= limit_vicePresident ? true : false;
                break;
            case PELVELIAGuildMember.Identity.Elder:
                isUpto = GetMemberCount(identity) >= limit_elder ? true : false;
                break;
            default:
                break;
        }
        return isUpto;
    }
}
