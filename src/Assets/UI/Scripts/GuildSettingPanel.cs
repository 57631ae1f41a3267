/*
 * Edits a guild's join type, minimum level and icon, then saves them to the server. SetData loads
 * the current values and a callback. The arrow buttons and the icon picker change only local
 * fields, and nothing is sent until confirm. After a successful save the callback receives the new
 * values and the panel closes.
 */
using System;
using UnityEngine;

public class GuildSettingPanel : MonoBehaviour
{
    int levellimit;
    /// <summary>
    /// Join type in the range 0–2, kept there by the arrow handlers; each value shows the matching
    /// JoinType0–2 object.
    /// </summary>
    int guildapplytype = 0;
    string guildicon;

    /// <summary>
    /// Set by SetData and invoked after a successful save with the level limit, apply type and
    /// icon, in that order.
    /// </summary>
    private Action<int, int, string> confirmcallback;

    void Start()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "GuildSettingCloseBtn")).onClick = OnGuildSettingClose;
        
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Type"), "Left")).onClick = OnGuildTypeLeftClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Type"), "Right")).onClick = OnGuildTypeRightClicked;

        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "LvRequire"), "Left")).onClick = OnGuildLvRequireLeftClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "LvRequire"), "Right")).onClick = OnGuildLvRequireRightClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SelectButton")).onClick = OnGuildIconSelectClicked;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ConfirmChangeBtn")).onClick = OnSettingConfirmChange;
    }

    void Update()
    {
    }

    /// <summary>
    /// Has to be called before confirm, because the confirm reply invokes the stored callback. The
    /// parameters share the fields' names, hence the this. qualifiers.
    /// </summary>
    public void SetData(int levellimit, int guildapplytype, string guildicon, Action<int, int, string> callback)    
    {
        this.levellimit = levellimit; 
        this.guildapplytype = guildapplytype;
        this.guildicon = guildicon;
        GameObjectVisitor.FindChild(gameObject, "GuildIcon").GetComponent<UISprite>().spriteName = "Guild_" + guildicon;
        GameObjectVisitor.FindChild(gameObject, "RequireLv").GetComponent<UILabel>().text = levellimit.ToString();
        SetActiveJoinType(guildapplytype);
        confirmcallback = callback;
    }

    /// <summary>
    /// Stops at 0; a click at 0 only redraws the current type.
    /// </summary>
    void OnGuildTypeLeftClicked(GameObject go)
    {
        if (guildapplytype > 0)
            guildapplytype--;
            
        Debug.Log("apply type: " + guildapplytype);
        SetActiveJoinType(guildapplytype);
    }
    
    /// <summary>
    /// Stops at 2, the highest join type with a JoinType object.
    /// </summary>
    void OnGuildTypeRightClicked(GameObject go)
    {
        if (guildapplytype < 2)
            guildapplytype++;
            
        Debug.Log("apply type: " + guildapplytype);
        SetActiveJoinType(guildapplytype);
    }

    /// <summary>
    /// Hides all three join-type objects and then shows the one named by type, so exactly one stays
    /// visible for types 0–2.
    /// </summary>
    void SetActiveJoinType(int type)
    {
        GameObjectVisitor.FindChild(gameObject, "JoinType0").SetActive(false);
        GameObjectVisitor.FindChild(gameObject, "JoinType1").SetActive(false);
        GameObjectVisitor.FindChild(gameObject, "JoinType2").SetActive(false);
        GameObjectVisitor.FindChild(gameObject, "JoinType" + type).SetActive(true);
    }

    /// <summary>
    /// The arrows keep the limit within 18–99: left does nothing at 18 or below, and right does
    /// nothing at 99 or above.
    /// </summary>
    void OnGuildLvRequireLeftClicked(GameObject go)
    {
        if (levellimit > 18)
            levellimit--;
            
        GameObjectVisitor.FindChild(gameObject, "RequireLv").GetComponent<UILabel>().text = levellimit.ToString();
        Debug.Log("lv limit: " + levellimit);
    }
    
    void OnGuildLvRequireRightClicked(GameObject go)
    {
        if (levellimit < 99)
            levellimit++;
            
        GameObjectVisitor.FindChild(gameObject, "RequireLv").GetComponent<UILabel>().text = levellimit.ToString();
        Debug.Log("lv limit: " + levellimit);
    }

    /// <summary>
    /// Sends the local values with the player's guild id. After a non-zero status the panel stays
    /// open and keeps the edited values.
    /// </summary>
    void OnSettingConfirmChange(GameObject go) {
        ActionParamGuildUpdateSetting p = new ActionParamGuildUpdateSetting();
        p.applytype = guildapplytype;
        p.levellimit = levellimit;
        p.icon = guildicon;
        p.id = UserData.instance.guildid;
        
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAGuildInfo>(p, (int status, PELVELIAGuildInfo ret) => {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
                return;
            
            confirmcallback.Invoke(levellimit, guildapplytype, guildicon);
            
            ClosePanel();
        });
    }
    
    void OnGuildSettingClose(GameObject go) {
        ClosePanel();
    }
    
    void ClosePanel() {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildSettingPanel, false);
    }

    /// <summary>
    /// Opens the shared icon picker. Picking only changes the local icon and preview; the icon is
    /// saved on confirm.
    /// </summary>
    void OnGuildIconSelectClicked(GameObject go) {
        GameObject guildIconSelectPanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildIconSelectPanel);
        GuildIconSelectPanel guildIconSelect = guildIconSelectPanel.GetComponent<GuildIconSelectPanel>();

        guildIconSelect.SetConfirmCallBack((string guildIcon) =>
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GuildIconSelectPanel, false);
            UpdateGuildIcon(guildIcon);
        });
    }

    void UpdateGuildIcon(string iconname) {
        guildicon = iconname;
        GameObjectVisitor.FindChild(gameObject, "GuildIcon").GetComponent<UISprite>().spriteName = "Guild_" + iconname;
    }
}
