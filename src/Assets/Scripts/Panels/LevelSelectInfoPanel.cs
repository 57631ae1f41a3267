/*
 * Drives the pre-battle level info panel: it shows the chosen level's energy cost, drops, enemies,
 * win rule and remaining attempts, then hands off to battle, sweeping, or buying more attempts.
 * UpdateInfo runs from Start and on every OnEnable and fills the levelconfig, levelinfo and
 * ispconfig fields. The click and press handlers and the network callbacks later read those
 * fields. The battle type in UserData picks the level ID, which widgets are shown, and which panel
 * Back returns to. Sweep and purchase requests go through NetClient, copy the returned blob into
 * UserData, and then redraw the attempts label through ShowLimitInfo.
 */
using UnityEngine;

public class LevelSelectInfoPanel:BasePanel
{
    //current info
    private PELVELIALevelConfig levelconfig;
    /// <summary>
    /// Looked up by ID in GetCurrentLevelInfo; its id, energy, limitnum and item IDs drive every
    /// cost check, sweep and purchase request.
    /// </summary>
    private PELVELIALevelInfo levelinfo;

    private UILabel title;
    private UILabel levelinfolabel;
    private UILabel energylabel;

    private UILabel levellimit;
	public int index;
    private int currentlevelstarnumber = 0;
    /// <summary>
    /// Reloaded on each UpdateInfo; only payleveltime is read, as the money value sent after a
    /// successful SMS payment.
    /// </summary>
    private JSCISPConfig ispconfig;
    private bool isZombie = false;
    /// <summary>
    /// Counts UpdateInfo passes through the PVE-like branch, so the pay prompt reappears on every
    /// fourth pass: 0, 4, 8 and so on.
    /// </summary>
    private int xianShiIndex = 0;
    /// <summary>
    /// Gate for the pay prompt. It is set true on a qualifying pass and cleared only after the
    /// prompt is actually shown, so a prompt skipped during FTUE still appears on the first pass
    /// after FTUE ends.
    /// </summary>
    private bool isTrue = true;
    /// <summary>
    /// Wires the buttons, caches the labels, then fills the panel. UpdateInfo is called here
    /// because Unity runs OnEnable before Start, and the OnEnable call finds title still null and
    /// returns early.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BackButton")).onClick = OnClickBackButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "EnterButton")).onClick = OnClickStartButton;


        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "NPC1")).onPress = OnPressNPCButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "NPC2")).onPress = OnPressNPCButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "NPC3")).onPress = OnPressNPCButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "DropListItem1")).onPress = OnPressItemButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "DropListItem2")).onPress = OnPressItemButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "DropListItem3")).onPress = OnPressItemButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SweepOnce")).onClick = OnSweepButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "SweepTenTimes")).onClick = OnSweepButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PurchaseButton")).onClick = OnClickPurchaseButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "InstructionButton")).onClick = OnClickInstructionButton;

        //current info
        title = GameObjectVisitor.FindChild(gameObject, "TitleLabel").GetComponent<UILabel>();
        levelinfolabel = GameObjectVisitor.FindChild(gameObject, "LevelInfo").GetComponent<UILabel>();
        energylabel = GameObjectVisitor.FindChild(gameObject, "EnergyConsume").GetComponent<UILabel>();
        levellimit = GameObjectVisitor.FindChild(gameObject, "LevelLimit").GetComponent<UILabel>();

        UpdateInfo();
    }
    /// <summary>
    /// Escape or the back key acts like the Back button, except during FTUE, when it is ignored so
    /// the guided flow cannot be left.
    /// </summary>
    void Update()
    {
        //of course, we need close this
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            if (UserData.instance.IsInFTUE())
            {
                return;
            }
            OnClickBackButton(GameObjectVisitor.FindChild(gameObject, "BackButton"));
        }
    }
    /// <summary>
    /// Fills drop slot i (1 to 3). An item ID of 0 means no drop and hides the slot. Otherwise the
    /// icon prefab is created only the first time, when the holder has no children, and refreshed
    /// with the item's icon, fragment, skill-ticket and quality flags.
    /// </summary>
    void UpdateDropItem(int i, int itemid)
    {
        GameObject go = GameObjectVisitor.FindChild(gameObject, "DropListItem" + i);
        if (itemid == 0)
        {
            go.SetActive(false);
            return;
        }
        go.SetActive(true);

        PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID(itemid);
        GameObject propgo = GameObjectVisitor.FindChild(gameObject, "droplist" + i);
        if (propgo.transform.childCount == 0)
        {
            UIHelper.AddIconPrefab(propgo);
        }
        UIHelper.UpdateIconPrefab(propgo, itemconfig.icon, itemconfig.IsFragment(), itemconfig.IsSkillTicket(), itemconfig.quality);
    }

    /// <summary>
    /// Resolves the level config ID from the battle type. For example, WarriorRoad at currentlevel
    /// 5 gives 2000 + 5 - 1 = 2004. Ladder and RTPVP get an empty default info instead of a lookup.
    /// Any battle type not listed keeps ID 0 and is passed to GetLevelInfoByID as 0.
    /// </summary>
    PELVELIALevelInfo GetCurrentLevelInfo()
    {
        UserData userdata = UserData.instance;
        int curlevelid = 0;
        switch (userdata.battletype)
        {
            case UserData.BattleType.PVE:
            case UserData.BattleType.KnockOut:
            case UserData.BattleType.TimeTrail:
            case UserData.BattleType.Zombie:
                curlevelid = userdata.GetPVELevelID();
                break;
            case UserData.BattleType.Ladder:
            case UserData.BattleType.RTPVP:
                return new PELVELIALevelInfo();
            case UserData.BattleType.WarriorRoad:
                curlevelid = 2000 + userdata.currentlevel - 1;
                break;
            case UserData.BattleType.CoinTemple:
                curlevelid = 3001;
                break;
            case UserData.BattleType.MagicSchool:
                curlevelid = 3002;
                break;
        }
        return ConfigManager.instance.GetLevelInfoByID(curlevelid);

    }

    /// <summary>
    /// Rebuilds the whole panel from UserData. It must run before any handler, because they all
    /// read levelinfo and levelconfig.
    /// </summary>
    public void UpdateInfo()
    {
        // title is assigned only in Start, so this skips the OnEnable call that Unity makes before
        // Start, when no widget is cached yet.
        if (title == null)
        {
            return;
        }
        isZombie = false;
        ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
        UserData userdata = UserData.instance;
        levelconfig = ReadFileTool.AddressToClass<PELVELIALevelConfig>("Data/Level/" + userdata.GetCurrentLevelName());
        levelinfo = GetCurrentLevelInfo();

        energylabel.text = levelinfo.energy.ToString();
        GameObjectVisitor.FindChild(gameObject, "Label_Run").GetComponent<UILabel>().text = levelinfo.recommenddata.ToString();
        // drop item info
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "bg"), "UP").SetActive(!UserData.instance.IsFTUELevel());
        if (!UserData.instance.IsFTUELevel())
        {
            UpdateNPCInfo(levelconfig);
        }
        UpdateDropItem(1, levelinfo.itemid1);
        UpdateDropItem(2, levelinfo.itemid2);
        UpdateDropItem(3, levelinfo.itemid3);
		
		levelinfolabel.text = levelconfig.name;

        // This is the level number within its world or mode, used only for the title text. It is
        // not the config ID from GetCurrentLevelInfo.
        int curlevelid = userdata.currentlevel;
        UILabel wincondition = GameObjectVisitor.FindChild(gameObject, "WinCondition").GetComponent<UILabel>();
        GameObject Currency = GameObjectVisitor.FindChild(gameObject, "DOWN");
        GameObject currency1=GameObjectVisitor.FindChild(Currency,"Currency1");
        GameObject currency2 = GameObjectVisitor.FindChild(Currency, "Currency2");
        GameObject currency3 = GameObjectVisitor.FindChild(Currency, "Currency3");
        // Each battle type decides which of the three currency icons show, the title, the win-rule
        // text, and whether the attempt counter and sweep buttons appear.
        switch (userdata.battletype)
        {
            case UserData.BattleType.PVE:
            case UserData.BattleType.KnockOut:
            case UserData.BattleType.TimeTrail:
            case UserData.BattleType.Zombie:

            currency1.SetActive(true);
            currency1.GetComponent<UISprite>().spriteName = "icon_coin";
            currency2.SetActive(true);
            currency2.GetComponent<UISprite>().spriteName = "icon_skillPoint";
            currency3.SetActive(false);

                PELVELIAWorldConfig worldconfig = ReadFileTool.AddressToClass<PELVELIAWorldConfig>("Data/Level/world" + userdata.currentworld);
                title.text = worldconfig.name + "-" + curlevelid;
                // The multi-sweep size is 3 when the level allows 3 attempts and 10 otherwise. For
                // example, limitnum 5 gives 10. The same rule is repeated in OnSweepButton and
                // CBPurchaseLevelCount.
                string text = string.Format(ConfigManager.instance.GetMessageByKey("SWEEP_MULTITIMES"), levelinfo.limitnum == 3 ? 3 : 10);
                GameObjectVisitor.FindChild(gameObject, "SweepMultiTimesValue").GetComponent<UILabel>().text = text;
                ShowLimitInfo(true);
                ShowSweepButton(true);
                wincondition.text = ConfigManager.instance.GetMessageByKey("PVE_WINRULE");
                // Only KnockOut, TimeTrail and Zombie get the instruction button, matching the
                // only cases OnClickInstructionButton handles.
                GameObjectVisitor.FindChild(gameObject, "InstructionButton").SetActive(userdata.battletype != UserData.BattleType.PVE);
                isZombie = true;
                // The pay prompt is armed on every fourth pass, or on any pass where fewer than 10
                // attempts remain.
                if (xianShiIndex % 4 == 0 || UserData.instance.GetRestLevelCount(levelinfo.id, levelinfo.limitnum) < 10)
                {
                    isTrue = true;
                }
                if (!UserData.instance.IsInFTUE() && isTrue)
                {
                    GameObject buyGo = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyAndGetPanel);
                    // The BuyAndGetPanel callback starts the money-based attempt purchase in
                    // ConfirmBuyLevelCountByMoney.
                    buyGo.GetComponent<BuyAndGetPanel>().ShowPay(BuyAndGetPanel.PayType.PayLevelTime, delegate ()
                    {
                        ConfirmBuyLevelCountByMoney();
                    });
                    isTrue = false;
                }
                xianShiIndex++;
                break;
            case UserData.BattleType.Ladder:

                currency1.SetActive(true);
            currency1.GetComponent<UISprite>().spriteName = "icon_coin";
            currency2.SetActive(true);
            currency2.GetComponent<UISprite>().spriteName = "icon_skillPoint";
            currency3.SetActive(true);
            currency3.GetComponent<UISprite>().spriteName = "icon_warriorcoin";
                ShowLimitInfo(false);
                ShowSweepButton(false);
                wincondition.text = ConfigManager.instance.GetMessageByKey("LADDER_WINRULE");
                break;
            case UserData.BattleType.WarriorRoad:

                currency1.SetActive(true);
            currency1.GetComponent<UISprite>().spriteName = "icon_coin";
            currency2.SetActive(true);
            currency2.GetComponent<UISprite>().spriteName = "icon_skillPoint";
            currency3.SetActive(true);
            currency3.GetComponent<UISprite>().spriteName = "icon_warriorcoin";
                title.text = ConfigManager.instance.GetMessageByKey("WARRIORROAD") + "-" + curlevelid;
                ShowLimitInfo(false);
                ShowSweepButton(false);
                wincondition.text = ConfigManager.instance.GetMessageByKey("WARRIORROAD_WINRULE");
                
                break;
            case UserData.BattleType.CoinTemple:

                currency1.SetActive(true);
            currency1.GetComponent<UISprite>().spriteName = "icon_coin";
            currency2.SetActive(false);
            currency3.SetActive(false);
                title.text = ConfigManager.instance.GetMessageByKey("COINTEMPLE") + "-" + curlevelid;
                ShowLimitInfo(false);
                ShowSweepButton(false);
                wincondition.text = ConfigManager.instance.GetMessageByKey("SPECIAL_WINRULE");
                break;
            case UserData.BattleType.MagicSchool:

                currency1.SetActive(true);
            currency1.GetComponent<UISprite>().spriteName = "icon_skillPoint";
            currency2.SetActive(false);
            currency3.SetActive(false);
                title.text = ConfigManager.instance.GetMessageByKey("MAGICSCHOOL") + "-" + curlevelid;
                ShowLimitInfo(false);
                ShowSweepButton(false);
                wincondition.text = ConfigManager.instance.GetMessageByKey("SPECIAL_WINRULE");
                break;
        }

        // Hands the Enter button's world position to SimulatedMouse after every refresh.
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "EnterButton").transform.position);
    }
    /// <summary>
    /// Buys extra attempts with real money. Past the VIP purchase cap, it shows a message box whose
    /// confirm opens the PayPanel. Otherwise it starts the SMS payment, and only the result "0"
    /// goes on to notify the server.
    /// </summary>
    void ConfirmBuyLevelCountByMoney()
    {
        UserData userdata = UserData.instance;
        int curcount = userdata.GetPurchaseCount(levelinfo.id.ToString());
        JSCVIPLimit viplimit = ConfigManager.instance.GetVIPLimit();
        if (curcount >= viplimit.levellimit)
        {
            string text = string.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_LEVELCOUNT"), curcount);
            MainUIManager.instance.ShowCustomMessageBox(text, delegate ()
            {
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel);
            }, string.Empty, true);
        }
        else//弹通用付费框
        {
            // The server request is posted only after the payment callback reports "0". Other
            // results do nothing.
            UnicomBehavior.Pay(UnicomBehavior.PaySMSType.LevelTime, delegate (string result)
            {
                if (result == "0")
                {
                    ActionParamPurchaseLevelCountByMoney param = new ActionParamPurchaseLevelCountByMoney();
                    // The money value comes from the ISP config loaded in UpdateInfo, and the
                    // level is the current config ID.
                    param.money = ispconfig.payleveltime;
                    param.level = levelinfo.id;
                    MainUIManager.instance.ShowIndicatorPanel(true);
                    NetClient.instance.Post(param,
                    (int status, PELVELIAUserBlob ret) =>
                    {
                        MainUIManager.instance.ShowIndicatorPanel(false);
                        // On any non-success status the indicator is already hidden and nothing in
                        // UserData changes.
                        if (status != (int)NetClient.Status.Success)
                        {
                            return;
                        }
                        // The server's VIP level and purchase count replace the local ones, then
                        // the attempt label is redrawn so the new remaining count shows.
                        UserData.instance.viplevel = ret.viplevel;
                        UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                        ShowLimitInfo(true);
                    });
                }
                else if (result == "-1")                                               //符信通计费失败
                {
                    return;
                }
            });
        }
    }

    /// <summary>
    /// Fills the up-to-three enemy icons. WarriorRoad uses the per-run NPC list in UserData and
    /// enables one slot per entry without hiding unused slots. Ladder always fills three slots.
    /// Every other type reads the level's npclist.
    /// </summary>
    void UpdateNPCInfo(PELVELIALevelConfig levelconfig)
    {
        if (UserData.instance.battletype == UserData.BattleType.WarriorRoad)
        {
            JSCNPCConfig[] npclist = UserData.instance.warriornpclist;
            int count = 1;
            foreach (JSCNPCConfig npc in npclist)
            {
                GameObjectVisitor.FindChild(gameObject, "NPC" + count).SetActive(true);
                GameObjectVisitor.FindChild(gameObject, "NPCIcon" + count).GetComponent<UISprite>().spriteName = npc.icon;

                count++;
            }
        }
        else if (UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            int level = UserData.instance.GetLadderLevel();
            for (int i = 1; i < 4; i++)
            {
                // Ladder NPC IDs are laddernpcindex + (level - 1) * 10 + slot. For example, ladder
                // level 3, slot 2 gives laddernpcindex + 22. ShowNPCInfoPanel uses the same
                // formula with index + 1.
                JSCNPCConfig npcconfig = NPCManager.instance.GetNPCConfigByID(NPCManager.laddernpcindex + (level - 1) * 10 + i);
                GameObjectVisitor.FindChild(gameObject, "NPC" + i).SetActive(true);
                GameObjectVisitor.FindChild(gameObject, "NPCIcon" + i).GetComponent<UISprite>().spriteName = npcconfig.icon;
            }
        }
        else
        {
            int[] npclist = levelconfig.npclist;
            int count = npclist.Length;
            // For any PVE style other than Normal, every NPC ID from the level file is shifted by
            // 4000 before lookup. ShowNPCInfoPanel applies the same offset.
            int addValue =UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 0 : 4000;
            for (int i = 1; i <= count; i++)
            {
                JSCNPCConfig npcconfig = NPCManager.instance.GetNPCConfigByID(npclist[i - 1] + addValue);
                GameObjectVisitor.FindChild(gameObject, "NPC" + i).SetActive(true);
                GameObjectVisitor.FindChild(gameObject, "NPCIcon" + i).GetComponent<UISprite>().spriteName = npcconfig.icon;
                // BossLabel is only switched on here. It is switched off in OnClickBackButton, so
                // it does not carry over to the next level opened.
                if (npcconfig.boss == 1)
                {
                    GameObjectVisitor.FindChild(gameObject, "BossLabel").SetActive(true);
                }
            }
            // Slots after the last configured NPC are hidden. For example, a two-NPC level hides
            // NPC3.
            for (int i = count+1; i <= 3; i++)
            {
                GameObjectVisitor.FindChild(gameObject, "NPC" + i).SetActive(false);
            }
        }



    }
    /// <summary>
    /// Shows or hides the attempt block. When shown, it writes remaining/limit using NGUI colour
    /// tags. For example, 2 left of 3 renders a yellow 2 followed by a white /3.
    /// </summary>
    void ShowLimitInfo(bool bshow)
    {
        GameObjectVisitor.FindChild(gameObject, "PVEInfo").SetActive(bshow);
        if (bshow)
        {
            levellimit.text = "[FFFF00]" + UserData.instance.GetRestLevelCount(levelinfo.id, levelinfo.limitnum) + "[-][FFFFFF]/" + levelinfo.limitnum + "[-]";
        }

    }


    /// <summary>
    /// Refreshes on every reactivation, so labels and counts reflect any UserData changes made
    /// while the panel was hidden.
    /// </summary>
    void OnEnable()
    {
        UpdateInfo();
    }

    /// <summary>
    /// Returns to the panel that launched this one, chosen by battle type, and passes that panel's
    /// own flag to SetActivePanel.
    /// </summary>
    void OnClickBackButton(GameObject button)
    {
        switch (UserData.instance.battletype)
        {
            case UserData.BattleType.PVE:
            case UserData.BattleType.KnockOut:
            case UserData.BattleType.TimeTrail:
            case UserData.BattleType.Zombie:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectPanel, true);
                break;
            case UserData.BattleType.Ladder:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LadderPanel, false);
                break;
            case UserData.BattleType.WarriorRoad:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.WarriorRoadPanel, false);
                break;
            case UserData.BattleType.CoinTemple:
            case UserData.BattleType.MagicSchool:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.ChallengeModelPanel, false);
                break;
            case UserData.BattleType.RTPVP:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true);
                break;
        }

        UIAudioManagement.Instance.PlayFX_close();
        GameObjectVisitor.FindChild(gameObject, "BossLabel").SetActive(false);
    }
    /// <summary>
    /// Checks come in order: PVE-like types first need at least one remaining attempt, then energy
    /// must cover the level cost. Ladder and WarriorRoad skip the energy check. Only after both
    /// checks does it move on to the skill selection panel.
    /// </summary>
    void OnClickStartButton(GameObject button)
    {
        UserData userdata = UserData.instance;
        if (userdata.battletype == UserData.BattleType.PVE ||
            userdata.battletype == UserData.BattleType.TimeTrail ||
            userdata.battletype == UserData.BattleType.KnockOut ||
            userdata.battletype == UserData.BattleType.Zombie)
        {
            // When no attempts remain, CheckDailyCount has already shown the buy-attempts prompt,
            // so this just stops.
            if (!CheckDailyCount(1))
            {
                return;
            }
        }
        if (userdata.energy < levelinfo.energy)
        {
            if (userdata.battletype != UserData.BattleType.Ladder && userdata.battletype != UserData.BattleType.WarriorRoad)
            {

                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyEnergy, null);

                return;
            }
        }
        UIAudioManagement.Instance.PlayFX_mainbutton();        
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectSkillPanel, false);

    }

    /// <summary>
    /// Holding an NPC icon shows its info and releasing hides it. The button name maps to a
    /// zero-based index: NPC1 gives 0 and NPC3 gives 2.
    /// </summary>
    void OnPressNPCButton(GameObject button, bool ispress)
    {
        if (ispress)
        {
			int index = 0;
			if(button.name == "NPC2")
			{
				index = 1;
			}
			else if(button.name == "NPC3")
			{
				index = 2;
			}
            ShowNPCInfoPanel(index);
        }
        else
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NPCInfoPanel, false);
        }
    }

    /// <summary>
    /// Holding a drop slot shows its item info, using a one-based index to match itemid1 to
    /// itemid3. Releasing hides both info panels.
    /// </summary>
    void OnPressItemButton(GameObject button, bool ispress)
    {
        if (ispress)
        {
            int index = 1;
            if (button.name == "DropListItem2")
            {
                index = 2;
            }
            else if (button.name == "DropListItem3")
            {
                index = 3;
            }
            ShowItemInfoPanel(index);
        }
        else if (!ispress)
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NPCInfoPanel, false);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemInfoPanel, false);
        }

    }



    /// <summary>
    /// Shows the NPC info popup shifted right by index * 30. For example, index 2 gives x = 60. It
    /// resolves the NPC the same way UpdateNPCInfo does for the current battle type.
    /// </summary>
    void ShowNPCInfoPanel(int index)
    {
        GameObject infopanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NPCInfoPanel, true);
        infopanel.transform.localPosition = new Vector3(index * 30, 0f, 0f);
        NPCInfoPanel panel = infopanel.GetComponent<NPCInfoPanel>();
        if (UserData.instance.battletype == UserData.BattleType.WarriorRoad)
        {

            panel.UpdateInfo(UserData.instance.warriornpclist[index]);
        }
        else if (UserData.instance.battletype == UserData.BattleType.Ladder)
        {
            int level = UserData.instance.GetLadderLevel();
            // The index here is zero-based, so + 1 gives the same ID as slot i in UpdateNPCInfo.
            panel.UpdateInfo(NPCManager.instance.GetNPCConfigByID(NPCManager.laddernpcindex + (level - 1) * 10 + index + 1));
        }
        else
        {
            int addValue = UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 0 : 4000;
            panel.UpdateInfo(NPCManager.instance.GetNPCConfigByID(addValue + levelconfig.npclist[index]));
        }
    }

    /// <summary>
    /// Resets the popup's Content to y = 0 and z = 0 while keeping its x before showing it, then
    /// loads the item for slot 1, 2 or 3. Any other index falls back to itemid1.
    /// </summary>
    void ShowItemInfoPanel(int index)
    {
        GameObject go = MainUIManager.instance.GetPanel(MainUIManager.PanelName.ItemInfoPanel);
        Transform contentTransform = GameObjectVisitor.FindChild(go, "Content").transform;
        float x = contentTransform.localPosition.x;
        contentTransform.localPosition = new Vector3(x, 0, 0);
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemInfoPanel, true);
        ItemInfoPanel panel = go.GetComponent<ItemInfoPanel>();

        PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID(levelinfo.itemid1);
        switch(index){
            case 2:
                itemconfig = ConfigManager.instance.GetItemConfigByItemID(levelinfo.itemid2);
                break;
            case 3:
                itemconfig = ConfigManager.instance.GetItemConfigByItemID(levelinfo.itemid3);
                break;
        }

        panel.UpdateInfo(itemconfig);
    }

    /// <summary>
    /// Reads the stars earned on a level from the user's progress array, at the position
    /// GetLevelIndex gives. A missing array or an out-of-range position counts as 0 stars.
    /// </summary>
    public int GetStarNumOfLevel(int levelid)
    {
        UserData userdata = UserData.instance;
        int[] levelprogress = userdata.GetLevelProgress(levelid);
        int index = userdata.GetLevelIndex(levelid);
        if (levelprogress == null)
        {
            return 0;
        }

        if (index >= levelprogress.Length)
        {
            return 0;
        }

        return levelprogress[index];
    }

    /// <summary>
    /// Sweeping needs exactly 3 stars and player level 15 or higher. After that, each button checks
    /// remaining attempts and total energy before posting its own request type.
    /// </summary>
    void OnSweepButton(GameObject button)
    {
        UserData userdata = UserData.instance;

        GameObject panel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.LevelSelectPanel);

       
        int unlockstarnum = GetStarNumOfLevel(levelinfo.id);
        if (unlockstarnum != 3)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("THREESTAR"));
            return;
        }

        if (userdata.level < 15)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("LEVELLIMIT_SWEEP"));
            return;
        }
        if (button.name == "SweepOnce")
        {
            if (!CheckDailyCount(1))
            {
                return;
            }
            if (userdata.energy < levelinfo.energy)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyEnergy, null);
                return;
            }
            ActionParamPVESweepOnce param = new ActionParamPVESweepOnce();
            param.level = levelinfo.id;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post(param,
            (int status, PELVELIAUserBlob ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != (int)NetClient.Status.Success)
                {
                    return;
                }
                // The server's values replace local coin, skill points, energy, exp, level, daily
                // count and inventory. Quest and notice data are taken only when a notice type is
                // sent.
                userdata.UpdateData(UserData.UpdateType.Coin, ret.coin);
                userdata.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint);
                userdata.UpdateData(UserData.UpdateType.Energy, ret.energy);
                userdata.UpdateData(UserData.UpdateType.Exp, ret.exp);
                userdata.UpdateData(UserData.UpdateType.Level, ret.level);
                userdata.UpdateData(UserData.UpdateType.DailyLevelCount, ret.dailylevelcount);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }
                // A single sweep returns one serialized result in additionalvalue, while the multi
                // sweep returns an array.
                JSCPVEResult pveresult = JsonFx.Json.JsonReader.Deserialize<JSCPVEResult>(ret.additionalvalue);

                SweepOnce(pveresult);
                ShowLimitInfo(true);
            });
        }
        else if (button.name == "SweepTenTimes")
        {
            // The multi sweep runs 3 or 10 times, like the label built in UpdateInfo. Energy is
            // checked for the whole batch: cost 6 with 10 runs needs 60.
            int limittime = levelinfo.limitnum == 3 ? 3 : 10;
            if (!CheckDailyCount(limittime))
            {
                return;
            }
            if (userdata.energy < levelinfo.energy * (limittime))
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyEnergy, null);
                return;
            }
            ActionParamPVESweepTentimes param = new ActionParamPVESweepTentimes();
            param.level = levelinfo.id;
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post(param,
            (int status, PELVELIAUserBlob ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != (int)NetClient.Status.Success)
                {
                    return;
                }
                userdata.UpdateData(UserData.UpdateType.Coin, ret.coin);
                userdata.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint);
                userdata.UpdateData(UserData.UpdateType.Energy, ret.energy);
                userdata.UpdateData(UserData.UpdateType.Exp, ret.exp);
                userdata.UpdateData(UserData.UpdateType.Level, ret.level);
                userdata.UpdateData(UserData.UpdateType.DailyLevelCount, ret.dailylevelcount);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }
                JSCPVEResult[] resultlist = JsonFx.Json.JsonReader.Deserialize<JSCPVEResult[]>(ret.additionalvalue);
                SweepTentimes(resultlist);
                ShowLimitInfo(true);
            });
        }
    }

    /// <summary>
    /// SweepPanel takes a list, so the single result is wrapped in a one-element list.
    /// </summary>
    void SweepOnce(JSCPVEResult pveresult)
    {
        GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SweepPanel);
        SweepPanel panel = go.GetComponent<SweepPanel>();
        System.Collections.Generic.List<JSCPVEResult> resultlist = new System.Collections.Generic.List<JSCPVEResult>();
        resultlist.Add(pveresult);
        panel.UpdateContent(resultlist);
    }

    void SweepTentimes(JSCPVEResult[] resultlist)
    {
        GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SweepPanel);
        SweepPanel panel = go.GetComponent<SweepPanel>();
        panel.UpdateContent(new System.Collections.Generic.List<JSCPVEResult>(resultlist));
    }

    void ShowSweepButton(bool bshow)
    {
        GameObjectVisitor.FindChild(gameObject, "SweepOnce").SetActive(bshow);
        GameObjectVisitor.FindChild(gameObject, "SweepTenTimes").SetActive(bshow);
    }
    //CB InstructionButton
    void OnClickInstructionButton(GameObject go)
    {
        UserData userdata = UserData.instance;
        string title = string.Empty;
        string rule = string.Empty;
        switch (userdata.battletype)
        {
            case UserData.BattleType.KnockOut:
                title = ConfigManager.instance.GetMessageByKey("KNOCKOUT");
                rule = ConfigManager.instance.GetMessageByKey("GAMERULE_KNOCKOUT");
                break;
            case UserData.BattleType.TimeTrail:
                title = ConfigManager.instance.GetMessageByKey("TIMETRAIL");
                rule = ConfigManager.instance.GetMessageByKey("GAMERULE_TIMETRAIL");
                break;
            case UserData.BattleType.Zombie:
                // zombietime is a comma list whose fields 2, 3 and 4 fill the message. They are
                // parsed with the invariant culture, then printed with ToString, which uses the
                // current culture.
                string[] zombietimelist = levelconfig.zombietime.Split(',');
                string dealtime = float.Parse(zombietimelist[2], System.Globalization.CultureInfo.InvariantCulture).ToString();
                string hurtdealtime = float.Parse(zombietimelist[3], System.Globalization.CultureInfo.InvariantCulture).ToString();
                string recovertime = float.Parse(zombietimelist[4], System.Globalization.CultureInfo.InvariantCulture).ToString();
                // The buff ratio is multiplied by 100 and shown with a percent sign.
                string addhurt = levelconfig.zombiebuffratio * 100 + "%";
                title = ConfigManager.instance.GetMessageByKey("ZOMBIE");
                rule = string.Format(ConfigManager.instance.GetMessageByKey("GAMERULE_ZOMBIE"), dealtime, addhurt, hurtdealtime, recovertime);
                break;
        }
        if (title != string.Empty && rule != string.Empty)
        {
            GameObject go1 = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GameRulePanel);
            go1.GetComponent<GameRulePanel>().SetTitleAndRule(title, rule);
        }
    }
    //CB PurchaseButton
    void OnClickPurchaseButton(GameObject button)
    {
        CBPurchaseLevelCount();

    }
    /// <summary>
    /// Opens the gem purchase dialog for extra attempts. At or past the VIP cap, it instead offers
    /// the PayPanel. The price depends on how many purchases were already made for this level.
    /// </summary>
    public void CBPurchaseLevelCount()
    {
        UserData userdata = UserData.instance;
        int curcount = userdata.GetPurchaseCount(levelinfo.id.ToString());

        JSCVIPLimit viplimit = ConfigManager.instance.GetVIPLimit();
        if (curcount >= viplimit.levellimit)
        {
            string text = string.Format(ConfigManager.instance.GetMessageByKey("VIPLIMIT_LEVELCOUNT"), curcount);
            MainUIManager.instance.ShowCustomMessageBox(text, delegate()
            {
                MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PayPanel);
            }, string.Empty, true);
            return;
        }
        PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice(curcount);
        GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel);
        // The dialog text states how many attempts a purchase grants: 3 or 10, by the same
        // limitnum rule.
        string purchaseCountString = string.Format(ConfigManager.instance.GetMessageByKey("PURCHASE_LEVELCOUNT"), levelinfo.limitnum == 3 ? 3 : 10);
        go.GetComponent<PurchasePanel>().SetCostAndContent(buyprice.levelcount, purchaseCountString, "icon_gem", ConfirmBuy);
    }

    /// <summary>
    /// Runs when the purchase dialog is confirmed. It recomputes the price from the current count,
    /// because the count may have changed since the dialog opened.
    /// </summary>
    void ConfirmBuy()
    {
        UserData userdata = UserData.instance;
        int curcount = userdata.GetPurchaseCount(levelinfo.id.ToString());
        PELVELIABuyPrice buyprice = ConfigManager.instance.GetBuyPrice(curcount);
        // When gems fall short, it shows the buy-gem notice and closes the purchase dialog without
        // sending anything.
        if (userdata.gem < buyprice.levelcount)
        {
            MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem, null);
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.PurchasePanel, false);
            return;
        }
        ActionParamPurchaseLevelCount param = new ActionParamPurchaseLevelCount();
        param.level = levelinfo.id;
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != (int)NetClient.Status.Success)
            {
                return;
            }
            // Gem and purchase count are taken from the server, then the attempt label is redrawn.
            UserData.instance.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
            UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
            ShowLimitInfo(true);
        });
    }

    /// <summary>
    /// Returns true when at least num attempts remain. Otherwise it shows the buy-attempts notice,
    /// whose confirm runs CBPurchaseLevelCount. Callers just stop on false.
    /// </summary>
    bool CheckDailyCount(int num)
    {
        if (UserData.instance.GetRestLevelCount(levelinfo.id, levelinfo.limitnum) >= num)
        {
            return true;
        }
        MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyLevelCount, CBPurchaseLevelCount);
        return false;
    }
}
