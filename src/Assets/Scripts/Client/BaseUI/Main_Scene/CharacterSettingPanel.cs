/*
 * Shows the player's profile and guild status each time the panel is enabled. Nickname, level,
 * experience bar and the icon of the current card come straight from UserData. If the player is in
 * a guild, a request fetches the guild's name and leader, and then reveals either a dissolve
 * button or a quit button. Each of those buttons asks for confirmation, posts the action, and on
 * success updates UserData.guildid and reruns UpdateGuildInfos so the panel redraws. Escape and
 * the back key act like the close button, except during FTUE.
 */
using UnityEngine;

public class CharacterSettingPanel : BasePanel{
    // Use this for initialization
    void Start () {
        // All three buttons share OnClickNameButton, which branches on the clicked object's name,
        // so renaming any of these children changes which branch runs.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"NameBtn")).onClick=OnClickNameButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnClickNameButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Button")).onClick = OnClickNameButton;
    }
    void OnEnable()
    {
        // Values are reread from UserData on every enable, so reopening the panel shows current
        // data rather than what was there at Start.
        UserData ud = UserData.instance;
        GameObjectVisitor.FindChild(gameObject, "Main_Str_CharacterName").GetComponent<UILabel>().text = ud.nickname;
        // The "[FFF605]...[-]" wrapper is NGUI colour markup applied only to "LV".
        GameObjectVisitor.FindChild(gameObject, "Main_Str_Lv").GetComponent<UILabel>().text = "[FFF605]LV[-]" + ud.level.ToString();
        GameObjectVisitor.FindChild(gameObject, "Main_Str_exp").GetComponent<UILabel>().text = ud.exp.ToString() + "/" + ud.maxexp.ToString();
        // The cast to float avoids integer division; e.g. exp 30 and maxexp 120 give a slider
        // value of 0.25.
        GameObjectVisitor.FindChild(gameObject, "Slider_exp").GetComponent<UISlider>().value = (float)ud.exp / ud.maxexp;
        UpdateIcon();
        UpdateGuildInfos();
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "Button").transform.localPosition);
    }
    void OnClickNameButton(GameObject button)
    {
        if (button.name == "NameBtn")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChangeNamePanel, true);
        }
        else if (button.name == "CloseButton")
        {
            // Closing goes through MainUIManager instead of deactivating this object directly.
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CharacterSettingPanel, false);
        }
        else if (button.name == "Button")
        {
            // Opens system settings first, then hides this panel.
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SystemSettingPanel, true);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CharacterSettingPanel, false);
        }
    }

    void UpdateIcon()
    {
        UserData ud = UserData.instance;
        // curcardindex picks an entry of cardlist, and that entry is the card ID whose config
        // supplies the head icon.
        PELVELIACardConfig card = ConfigManager.instance.GetCardConfigByID(ud.cardlist[ud.curcardindex]);
        GameObjectVisitor.FindChild(gameObject, "CharacterIcon").GetComponent<UISprite>().spriteName = card.headicon;
    }

    void UpdateGuildInfos()
    {
        UserData ud = UserData.instance;
        int guildid = ud.guildid;
        // A guildid of -1 means no guild; the "not in guild" label and the guild name label are
        // always set to opposite states.
        GameObjectVisitor.FindChild(gameObject, "Main_Str_NotInGuild").SetActive(guildid == -1);
        GameObjectVisitor.FindChild(gameObject, "Main_Str_GuildName").SetActive(guildid!=-1);
        GameObject breakguildBtn = GameObjectVisitor.FindChild(gameObject, "Btn_BreakupGuild");
        GameObject quitguildBtn = GameObjectVisitor.FindChild(gameObject, "Btn_QuitGuild");
        // Both buttons are hidden first and only one is revealed in the reply callback, so neither
        // shows while the request is pending or when status is non-zero.
        breakguildBtn.SetActive(false);
        quitguildBtn.SetActive(false);
        if (guildid != -1)
        {
            ActionParamGetGuildInfo getguildinfo = new ActionParamGetGuildInfo();
            getguildinfo.id = guildid;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAGuildInfo>(getguildinfo, (status, ret) =>
            {
                // The indicator is hidden before the status check, so it clears on failure as
                // well.
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                    return;
                GameObjectVisitor.FindChild(gameObject, "Main_Str_GuildName").GetComponent<UILabel>().text = ret.name;
                // Leadership is decided by comparing the leader's name with the local nickname:
                // the leader gets dissolve, everyone else gets quit.
                if (ret.lead.name == ud.nickname)
                {
                    breakguildBtn.SetActive(true);
                    quitguildBtn.SetActive(false);
					// onClick is assigned, not added, so repeated refreshes replace the handler
					// instead of stacking it.
					UIEventListener.Get(breakguildBtn).onClick=OnBreakupGuildClicked;
                }
                else
                {
                    quitguildBtn.SetActive(true);
                    breakguildBtn.SetActive(false);
					UIEventListener.Get(quitguildBtn).onClick=OnQuitGuildClicked;
                }
            });
        }
    }

    void OnBreakupGuildClicked(GameObject go)
    {
        // The guild name is read back from the label that UpdateGuildInfos filled and is formatted
        // into the GUILD_DISSOLVE message.
        string guildname = GameObjectVisitor.FindChild(gameObject, "Main_Str_GuildName").GetComponent<UILabel>().text;
        MainUIManager.instance.ShowCustomMessageBox(
            string.Format(ConfigManager.instance.GetMessageByKey("GUILD_DISSOLVE"),guildname),
            () =>
            {
                // Runs only after the user confirms in the message box.
                ActionParamDissolveGuild action = new ActionParamDissolveGuild();
                action.id = UserData.instance.guildid;
                MainUIManager.instance.ShowIndicatorPanel(true);
                NetClient.instance.Post<PELVELIAUserBlob>(action, (status, ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                        return;
                    // On success the local guildid becomes -1 and the redraw hides both guild
                    // buttons.
                    UserData.instance.guildid = -1;
                    UpdateGuildInfos();
                });
            }, string.Empty, true);
    }
    void OnQuitGuildClicked(GameObject go)
    {
        string guildname = GameObjectVisitor.FindChild(gameObject, "Main_Str_GuildName").GetComponent<UILabel>().text;
        MainUIManager.instance.ShowCustomMessageBox(
            string.Format(ConfigManager.instance.GetMessageByKey("GUILD_QUIT"),guildname),
            () =>
            {
                ActionParamQuitGuild action = new ActionParamQuitGuild();
                action.id = UserData.instance.guildid;
                MainUIManager.instance.ShowIndicatorPanel(true);
                NetClient.instance.Post<PELVELIAUserBlob>(action, (status, ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                        return;
                    // Unlike dissolving, quitting takes guildid and purchasecount from the
                    // returned user blob.
                    UserData.instance.guildid = ret.guildid;
                    UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                    UpdateGuildInfos();
                });
            }, string.Empty, true);
    }


    void Update()
    {
        // In FTUE the back key is ignored.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            if (UserData.instance.IsInFTUE())
                return;
            OnClickNameButton(GameObjectVisitor.FindChild(gameObject, "CloseButton"));
        }
    }
}
