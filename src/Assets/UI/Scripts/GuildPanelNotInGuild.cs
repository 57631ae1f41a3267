/*
 * Shows the guild browser for a player who has no guild, and lets them create a guild, search for
 * one, quick-join or apply to one. Each time the panel is enabled it fetches the guild list from
 * the server. UpdateGuildList draws that list into a grid of reusable rows, and guildInfoList
 * keeps a copy. A search result is moved to the front of that copy and the list is redrawn with
 * the first row highlighted. Create, apply and quick-join show the busy indicator until the reply
 * arrives; on success they store the new guild id in UserData and ask the parent GuildPanel to
 * refresh its state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildPanelNotInGuild : MonoBehaviour {
    /// <summary>
    /// Local copy of the last fetched list. OnSearchGuildResult reorders it, so each search result
    /// is added on top of whatever OnEnable last loaded plus earlier search results.
    /// </summary>
    private System.Collections.Generic.List<PELVELIAGuildInfo> guildInfoList = new System.Collections.Generic.List<PELVELIAGuildInfo>();
    
    /// <summary>
    /// Name read from the create dialog on confirm and sent, with createIcon, in the create
    /// request.
    /// </summary>
    string createName;
    /// <summary>
    /// Icon id for the new guild. It is reset to "0" each time the create dialog opens and replaced
    /// by the icon picker, and it is shown as sprite "Guild_" + id.
    /// </summary>
    string createIcon;
    
    /// <summary>
    /// Wires only the buttons present from the start. The create dialog's confirm and choose
    /// buttons and the search tabs are wired later, each time their dialog opens.
    /// </summary>
    void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Button_CreateGuild")).onClick = OnCreateGuildButtonClicked;        
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Close")).onClick = OnCreateGuildClosed;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Button_SearchGuild")).onClick = OnSearchGuildButtonClicked;        
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Button_JoinGuild")).onClick = OnGuildQuickJoinButtonClicked;        
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Cancel")).onClick = OnSearchGuildClosed;
    }

    void Update () {
    }

    /// <summary>
    /// Runs on every activation, so the list is fetched again on each visit. The reply first
    /// redraws the grid from the array and then replaces the cached copy with it.
    /// </summary>
    void OnEnable () {
        ActionParamGetGuildList p = new ActionParamGetGuildList();
        NetClient.instance.Post<PELVELIAGuildInfo[]>(p, (int status, PELVELIAGuildInfo[] guildlist) => {
            UpdateGuildList(guildlist);
            guildInfoList = new System.Collections.Generic.List<PELVELIAGuildInfo>(guildlist);
        });
    }

    /// <summary>
    /// Reuses the grid's existing children as rows: one row per guild is activated and refilled,
    /// and a new GuildItem is created only when there are more guilds than children. Rows left over
    /// are hidden, not destroyed. Example: 5 children and 3 guilds fill rows 0–2 and hide rows 3–4;
    /// 5 children and 7 guilds create two new rows. With isSearchUpdate set, the first row gets the
    /// highlight background.
    /// </summary>
    void UpdateGuildList(PELVELIAGuildInfo[] guildlist, bool isSearchUpdate = false) {
        GameObject guildListPanel = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Content"), "ScrollView");
        UIGrid uiGrid = GameObjectVisitor.FindChild(guildListPanel, "Grid").GetComponent<UIGrid>();
        BetterList<Transform> childs = uiGrid.GetChildList();

        // An empty list hides every row and returns before Reposition, so the layout and scroll
        // position stay as they were.
        if (guildlist.Length == 0) {
            for(int i = 0; i < childs.size; i++)
                childs[i].gameObject.SetActive(false);
            return;
        }
            
        int cur = 0;
        foreach (PELVELIAGuildInfo guildinfo in guildlist) {
            if (cur < childs.size) {
                childs[cur].gameObject.SetActive(true);                
                UpdateItem(childs[cur].gameObject, guildinfo, cur == 0 && isSearchUpdate);
            }
            else {
                // The Join handler is attached only to newly created rows. Reused rows keep the
                // handler they got when they were created.
                GameObject newguildobj = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GuildItem")) as GameObject;
                uiGrid.AddChild(newguildobj.transform);
                newguildobj.transform.localScale = Vector3.one;
                UIEventListener.Get(GameObjectVisitor.FindChild(newguildobj, "Button_Join")).onClick = OnApplyGuildClicked;
                UpdateItem(newguildobj, guildinfo, cur == 0 && isSearchUpdate);
            }
            cur++;
        }

        // Hides rows past the new count. childs was read before any rows were added, so when the
        // grid grew, cur already exceeds childs.size and this loop does nothing.
        for (int i = cur; i < childs.size; i++)
            childs[i].gameObject.SetActive(false);        
            
        // Re-lays out the grid and scrolls back to the start after rows were shown, hidden or
        // added.
        uiGrid.Reposition();
        guildListPanel.GetComponent<UIScrollView>().ResetPosition();
    }
    
    /// <summary>
    /// Fills one row from a guild record. The level limit is red when the player's level is below
    /// it and green otherwise. The row is renamed to the guild id, which OnApplyGuildClicked later
    /// parses back.
    /// </summary>
    void UpdateItem(GameObject itemPrefab, PELVELIAGuildInfo guildinfo, bool bHighlight) {
        itemPrefab.GetComponent<UISprite>().spriteName = bHighlight ? "back_board3" : "back_itemCommon";
        GameObjectVisitor.FindChild(itemPrefab, "Name").GetComponent<UILabel>().text = guildinfo.name;
        GameObjectVisitor.FindChild(itemPrefab, "Icon").GetComponent<UISprite>().spriteName = "Guild_" + guildinfo.icon;
        GameObjectVisitor.FindChild(itemPrefab, "Levellimit").GetComponent<UILabel>().text = guildinfo.levellimit.ToString();
        GameObjectVisitor.FindChild(itemPrefab, "Levellimit").GetComponent<UILabel>().color = (UserData.instance.level < guildinfo.levellimit) ? Color.red : Color.green;
        // Displays membercount plus one over a fixed 50, wrapped in NGUI colour tags; for example,
        // membercount 9 shows 10/50.
        GameObjectVisitor.FindChild(itemPrefab, "Member").GetComponent<UILabel>().text = "[55402D]( [-][EA463B]" + (1 + guildinfo.membercount) + "[-][55402D]/50 )[-]";
        itemPrefab.name = guildinfo.id.ToString();
    }            
    
    /// <summary>
    /// The Join button's parent is the row object, whose name UpdateItem set to the guild id, so
    /// that name identifies the guild being applied to.
    /// </summary>
    void OnApplyGuildClicked(GameObject go) {
        ActionParamJoinGuild p = new ActionParamJoinGuild();
        p.id = int.Parse(go.transform.parent.name);
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAUserBlob>(p, (int status, PELVELIAUserBlob ret) => { 
            MainUIManager.instance.ShowIndicatorPanel(false);
            HandleJoinResult(status, ret);
        });    
    }
    
    /// <summary>
    /// Posts a quick-join request that carries no guild id and handles the reply the same way as a
    /// normal application.
    /// </summary>
    void OnGuildQuickJoinButtonClicked(GameObject go) {
        ActionParamQuickJoinGuild p = new ActionParamQuickJoinGuild();       
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAUserBlob>(p, (int status, PELVELIAUserBlob ret) => { 
            MainUIManager.instance.ShowIndicatorPanel(false);
            HandleJoinResult(status, ret);
        });
    }
    
    /// <summary>
    /// Reads the typed name from the input label and then clears the input. A name containing any
    /// entry of the nickname filter is rejected, and so is an empty name; only then is the request
    /// posted with the name and createIcon.
    /// </summary>
    void OnCreateGuildClicked(GameObject go) {        
        createName = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Input"), "Label").GetComponent<UILabel>().text;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Input").GetComponent<UIInput>().value = string.Empty;
        
        // Spaces are removed only for the filter comparison, so a banned word split by spaces is
        // still caught, while the name sent keeps its spaces.
        string tempname = createName.Replace(" ", string.Empty);

        string[] filterList = ReadFileTool.AddressToClasses<string>("Data/filter_nickname");
        foreach (string na in filterList) {
            if (tempname.Contains(na)) {
                MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("GUILDNAMENA"));
                return;
            }
        }
        
        // This check comes after the filter loop, so a name that matches the filter shows the
        // filter tooltip instead of this one.
        if (createName == string.Empty) {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ENTERGUILDNAME"));
            return;
        }

        ActionParamCreateGuild p = new ActionParamCreateGuild();
        p.name = createName;
        p.icon = createIcon;
        MainUIManager.instance.ShowIndicatorPanel(true);
        // On success, 100 gems are taken off the local total, the same amount
        // OnCreateGuildButtonClicked requires. The parent GuildPanel then refreshes, and the
        // dialog closes.
        NetClient.instance.Post<PELVELIAGuildInfo>(p, (int status, PELVELIAGuildInfo ret) => {
            MainUIManager.instance.ShowIndicatorPanel(false);
            // HandleGuildStatus receives every status, success included, before the non-zero early
            // return.
            GuildPanel.HandleGuildStatus((NetResultCode)status);
            if (status != 0)
                return;
                
            UserData.instance.guildid = ret.id;
            UserData.instance.UpdateData(UserData.UpdateType.Gem, UserData.instance.gem - 100);
            GuildPanel guildPanel = gameObject.transform.parent.gameObject.GetComponent<GuildPanel>();
            guildPanel.UpdateGuildState();
            OnCreateGuildClosed(go);
        });        
    }
    
    /// <summary>
    /// Shared by apply and quick-join. It stores the guild id from the returned user blob and has
    /// the parent object's GuildPanel rebuild its view.
    /// </summary>
    private void HandleJoinResult(int status, PELVELIAUserBlob ret) {
        GuildPanel.HandleGuildStatus((NetResultCode)status);
        if (status != 0)
            return;
            
        UserData.instance.guildid = ret.guildid;
        GuildPanel guildPanel = gameObject.transform.parent.gameObject.GetComponent<GuildPanel>();
        guildPanel.UpdateGuildState();
    }
    
    /// <summary>
    /// Opens the create dialog only if the player has at least 100 gems; otherwise it shows the
    /// buy-gem message box. Each opening clears the name, resets the icon to "0" and reassigns the
    /// confirm and choose handlers.
    /// </summary>
    void OnCreateGuildButtonClicked(GameObject go)  {
        if (UserData.instance.gem < 100) {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
            return;
        }
        
        GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel").SetActive(true);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Input"), "Label").GetComponent<UILabel>().text = string.Empty;
        createIcon = "0";
        GameObjectVisitor.FindChild(gameObject, "CGP_Icon").GetComponent<UISprite>().spriteName = "Guild_" + createIcon;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "CreateGuild")).onClick = OnCreateGuildClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Choose")).onClick = OnChooseIconClicked;
    }
    
    /// <summary>
    /// Opens the shared icon picker. Its confirm callback hides the picker and writes the chosen id
    /// into createIcon and the preview sprite.
    /// </summary>
    void OnChooseIconClicked(GameObject go) {
        GameObject guildIconSelectPanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildIconSelectPanel);
        GuildIconSelectPanel guildIconSelect = guildIconSelectPanel.GetComponent<GuildIconSelectPanel>();

        guildIconSelect.SetConfirmCallBack((string guildIcon) =>
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildIconSelectPanel, false);
            createIcon = guildIcon;
            GameObjectVisitor.FindChild(gameObject, "CGP_Icon").GetComponent<UISprite>().spriteName = "Guild_" + createIcon;
        });
    }
    
    void OnCreateGuildClosed(GameObject go) {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel"), "Input").GetComponent<UIInput>().value = string.Empty;
        GameObjectVisitor.FindChild(gameObject, "CreateGuildPanel").SetActive(false);
    }
    
    /// <summary>
    /// Opens the search dialog with empty text and wires the tabs and the Search button. The
    /// input's validation mode, left by the last tab clicked, decides how the text is read.
    /// </summary>
    void OnSearchGuildButtonClicked(GameObject go)  {
        GameObjectVisitor.FindChild(gameObject, "SearchPanel").SetActive(true);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input"), "Label").GetComponent<UILabel>().text = string.Empty;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Tab2")).onClick = OnSearchByIDClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Tab1")).onClick = OnSearchByNameClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Search")).onClick = OnSearchGuildClicked;
    }
    
    /// <summary>
    /// Searches by id when the input is set to Integer validation and by name otherwise; the unused
    /// key is sent as an empty name or id -1. Example: "123" sends id 123 with an empty name.
    /// </summary>
    void OnSearchGuildClicked(GameObject go)  {
        int id;

        ActionParamSearchGuild p = new ActionParamSearchGuild();
        if (GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input").GetComponent<UIInput>().validation == UIInput.Validation.Integer) {
            string sId = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input"), "Label").GetComponent<UILabel>().text;
            
            // Text that does not parse as an int returns here, before the input is cleared and
            // before any request is sent.
            if (!int.TryParse(sId, out id))
                return;
            p.id = id;
            p.name = string.Empty;
        }
        else {
            string name = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input"), "Label").GetComponent<UILabel>().text;
                
            p.name = name;
            p.id = -1;
        }
        
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input").GetComponent<UIInput>().value = string.Empty;
        NetClient.instance.Post<PELVELIAGuildInfo>(p, this.OnSearchGuildResult);
    }
    
    void OnSearchByIDClicked(GameObject go) {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input"), "Label").GetComponent<UILabel>().text = string.Empty;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input").GetComponent<UIInput>().validation = UIInput.Validation.Integer;
    }
    
    void OnSearchByNameClicked(GameObject go) {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input"), "Label").GetComponent<UILabel>().text = string.Empty;
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input").GetComponent<UIInput>().validation = UIInput.Validation.None;
    }
    
    void OnSearchGuildClosed(GameObject go) {
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SearchPanel"), "Input").GetComponent<UIInput>().value = string.Empty;
        GameObjectVisitor.FindChild(gameObject, "SearchPanel").SetActive(false);
    }
    
    /// <summary>
    /// A non-zero status returns after HandleGuildStatus, leaving the dialog open.
    /// </summary>
    private void OnSearchGuildResult(int status, PELVELIAGuildInfo ret) {
        GuildPanel.HandleGuildStatus((NetResultCode)status);
        if (status != 0) {
            return;
        }
        
        // Drops any cached entry with the same id, puts the result first and redraws with that row
        // highlighted, then hides the dialog. Example: cache [A, B, C] with result B gives [B, A,
        // C].
        MainUIManager.instance.ShowIndicatorPanel(true);
        PELVELIAGuildInfo tempInfo = null;
        foreach (PELVELIAGuildInfo g in guildInfoList) {
            if (g.id == ret.id) 
                tempInfo = g;
        }
        if (tempInfo != null)
            guildInfoList.Remove(tempInfo);
        guildInfoList.Insert(0, ret);        
        UpdateGuildList(guildInfoList.ToArray(), true);
        MainUIManager.instance.ShowIndicatorPanel(false);
        GameObjectVisitor.FindChild(gameObject, "SearchPanel").SetActive(false);
    }
}
