/*
 * Keeps one cached instance of each main-screen UI panel and switches between them. GetPanel loads
 * a panel from the prefab at "UI/<enum name>" the first time it is asked for, parents it under
 * uicamera and stores it in paneldict, so later calls return the same object. SetActivePanel swaps
 * the single full-screen curactivepanel after a level gate. ShowPanel toggles overlay panels
 * tracked in showpanellist, and that list also decides whether SkillActiveHandler shows skill
 * effects. Start must run before the other methods: it sets instance and uicamera, and it makes
 * MainPanel current so that SetActivePanel has a panel to hide.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class MainUIManager : MonoBehaviour
{
    public enum PanelName
    {
        BackgroundPanel,
        MainPanel,
        MenuPanel,
        SkillPanel,
        CharacterPanel,
        SmithyPanel,
        InventoryPanel,
        MissionPanel,
        ShopPanel,
        GuildPanel,
        MainLineQuestPanel,
        MainLineNextQuestPanel,
        LevelSelectPanel,
        LevelSelectInfoPanel,
        LevelSelectSkillPanel,
        ChallengeModelPanel,
        LadderPanel,
        WarriorRoadPanel,
        PVPHallPanel,
        PVPRoomPanel,
        PVPRoomInfoPanel,
        MailBoxPanel,
        SignInPanel,
        ChatPanel,
        PurchasePanel,
        PurchaseCoinPanel,
        PurchaseSkillPointPanel,
        CharacterSettingPanel,
        ChangeNamePanel,
        SystemSettingPanel,
        LevelUpPanel,
        NPCInfoPanel,
        LuckyPanel,
        SweepPanel,
        RewardPanel,
        RankingPanel,
        GameRulePanel,
        ExchangeCodePanel,
        NoticePanel,
        ItemInfoPanel,
        ConversationPanel,
        IndicatorPanel,
        MissionConfirmPanel,
        PayPanel,
        LadderRewardPanel,
        LeaderBoardUserInfoPanel,
        GetFromPanel,
        CreateRoomPanel,
        InputMessageBox,
        PVPRulePanel,
        ConfirmExchangePanel,
        GuildPrayOthersPanel,
        GuildPrayPanel,
        GuildChatPanel,
        GuildSettingPanel,
        GuildNoticeResetPanel,
        GuildIconSelectPanel,
        ItemConfirmPanel,
        LadderRulePanel,
        GiftPackPanel,
        BuyGiftPackPanel,
        BuyAndGetPanel
    };
    /// <summary>
    /// Cache of instantiated panels, filled only by GetPanel. LoadRunningScene destroys the
    /// GameObjects but leaves their entries in place.
    /// </summary>
    public Dictionary<PanelName, GameObject> paneldict = new Dictionary<PanelName, GameObject>();
    /// <summary>
    /// The one full-screen panel. SetActivePanel calls SetActive(false) on it without a null check,
    /// so Start must have assigned MainPanel first.
    /// </summary>
    public GameObject curactivepanel = null;

    /// <summary>
    /// Player-level thresholds. CheckIfCanOpen reads only unlock_smithy and unlock_ranking; the
    /// Challenge, Ladder and WarriorRoad gates there use the literal levels 5, 5 and 10, so editing
    /// unlock_ladder or unlock_warrirrode does not move those gates.
    /// </summary>
    public const int unlock_silvertreasurebox = 4;
    public const int unlock_sweeplevel = 15;
    public const int unlock_cointemple = 12;
    public const int unlock_guild = 18;
    public const int unlock_warrirrode = 10;
    public const int unlock_ladder = 5;
    public const int unlock_chat = 13;
    public const int unlock_event = 10;
    public const int unlock_ranking = 11;
    public const int unlock_smithy = 3;
    public const int unlock_warriorshop = 5;
    public const int unlock_laddershop = 12;
    public const int unlock_guildshop = 18;
    /// <summary>
    /// Overlay panels currently shown through ShowPanel, held without duplicates. SetActivePanel
    /// empties it unless the only entry is ConversationPanel.
    /// </summary>
    List<GameObject> showpanellist = new List<GameObject>();

    /// <summary>
    /// Parent object for every panel GetPanel instantiates, found by name in Start.
    /// </summary>
    private GameObject uicamera;
   
	void Start ()
    {
        // MainUIManager.instance stays null until this runs, so other objects' calls through
        // instance before Start would fail.
        instance = this;
        Application.targetFrameRate = 60;
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
        Screen.sleepTimeout = -1;
        
        // rate is height divided by width. For a 4:3 landscape screen the aspect is 1.333, so rate
        // is 0.75, which is above 0.666, and the UIRoot height becomes (int)(1920 * 0.75) = 1440.
        // For 16:9, rate is 0.5625 and the prefab's settings stay.
        float rate = 1f / Camera.main.aspect;
        if (rate > 0.666f)
        {
            UIRoot root = gameObject.GetComponent<UIRoot>();
            // Setting the manual, minimum and maximum heights to the same value pins the UIRoot to
            // that height.
            root.manualHeight = (int)(1920 * rate);
            root.minimumHeight = (int)(1920 * rate);
            root.maximumHeight = (int)(1920 * rate);
        }

        uicamera = GameObject.Find("Camera");
        // Both panels are created active, because GetPanel's show defaults to true. MenuPanel must
        // be in paneldict before SetActivePanel indexes it directly.
        GetPanel(PanelName.BackgroundPanel);
        GetPanel(PanelName.MenuPanel);
        curactivepanel = GetPanel(PanelName.MainPanel);
        curactivepanel.SetActive(true);
    }
	
	// Update is called once per frame
	void Update()
    {
	}

    void OnEnable()
    {
        NotificationCenter.AddObserver(this, "CharacterUpgrade");
        NotificationCenter.AddObserver(this, "MainLineFinish");
    }

    void OnDisable()
    {
        if (NotificationCenter.IsDestroy() == false)
        {
            NotificationCenter.RemoveObserver(this, "CharacterUpgrade");
            NotificationCenter.RemoveObserver(this, "MainLineFinish");
        }
    }

    /// <summary>
    /// notification.data must hold boxed ints under "from" and "to"; the unboxing casts throw for
    /// any other type.
    /// </summary>
    void CharacterUpgrade(Notification notification)
    {
        GameObject uplevelpanel = ShowPanel(PanelName.LevelUpPanel, true);
        uplevelpanel.GetComponent<LevelUpPanel>().SetData((int)notification.data["from"], (int)notification.data["to"]);
    }

    /// <summary>
    /// Passes the raw mainlinequest string. MissionConfirmPanel hides itself again if the progress
    /// in that string is below the quest's target.
    /// </summary>
    void MainLineFinish(Notification notification)
    {
        GameObject go = ShowPanel(PanelName.MissionConfirmPanel, true);
        go.GetComponent<MissionConfirmPanel>().SetMainLineQuestData(UserData.instance.mainlinequest);
    }
    /// <summary>
    /// Goes through GetPanel, so a panel that was never loaded is created active here and the
    /// answer is true. IsPanelLoaded avoids creating it.
    /// </summary>
    public bool IsPanelActive(PanelName name)
    {
        GameObject go = GetPanel(name);
        return go.activeSelf;
    }

    /// <summary>
    /// Shows or hides an overlay without touching curactivepanel and returns the panel object.
    /// Hiding a panel that isn't in showpanellist only deactivates it.
    /// </summary>
    public GameObject ShowPanel(PanelName name, bool bShow = true)
    {
        GameObject go = GetPanel(name);
        go.SetActive(bShow);
        
        if (bShow == true)
        {
            if (showpanellist.Contains(go) == false)
                showpanellist.Add(go);
        }
        else
            showpanellist.Remove(go);

        // Skill effects are hidden while any overlay is listed, with three exceptions: the only
        // overlay is IndicatorPanel, the only overlay is ConversationPanel, or the user is in
        // FTUE. In those cases the current state is left unchanged. The names compared here are
        // the enum names that GetPanel assigns. Effects are shown again once the list is empty.
        if (SkillActiveHandler.instance != null)
        {
            if (showpanellist.Count > 0 )
            {
                bool bIsIndicator = (showpanellist.Count == 1 && showpanellist[0].name == "IndicatorPanel");
                bool bIsConversationPanel = (showpanellist.Count == 1 && showpanellist[0].name == "ConversationPanel");
                if (bIsIndicator == false && bIsConversationPanel == false && UserData.instance.IsInFTUE() == false)
                    SkillActiveHandler.instance.ShowSkillEffect(false);
            }
            else
                SkillActiveHandler.instance.ShowSkillEffect(true);
        }
       
        return go;
    }
    /// <summary>
    /// Only five panels are gated; every other name passes. When the player is below the level, the
    /// required level is formatted into the "UNLOCK_LEVEL" message and shown as a tooltip. For
    /// example, at level 2 opening SmithyPanel gives 2 &lt; 3, so a tooltip with 3 appears and the
    /// method returns false.
    /// </summary>
    private bool CheckIfCanOpen(PanelName name)
    {
        int level = UserData.instance.level;
        if (name == PanelName.SmithyPanel)
        {
            if(level  < unlock_smithy)
            {
                instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), unlock_smithy));
                return false;
            }
        }
        else if(name == PanelName.RankingPanel)
        {
            if (level < unlock_ranking)
            {
                instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), unlock_ranking));
                return false;
            }
        }
        else if(name == PanelName.ChallengeModelPanel)
        {
            if (level < 5)
            {
                instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 5));
                return false;
            }
        }
        else if(name == PanelName.LadderPanel)
        {
            if (level < 5)
            {
                instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 5));
                return false;
            }
        }
        else if (name == PanelName.WarriorRoadPanel)
        {
            if (level < 10)
            {
                instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 10));
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns null when the level gate fails. If the requested panel is already current, it is
    /// returned unchanged and the menu visibility is not changed.
    /// </summary>
    public GameObject SetActivePanel(PanelName name, bool bShowMenu = true)
    {
        if (CheckIfCanOpen(name) == false)
            return null;

        GameObject newpanel = GetPanel(name);
        if (curactivepanel == newpanel)
            return curactivepanel;

        // A lone ConversationPanel survives the switch so a story keeps playing, and it stays in
        // showpanellist. Any other set of overlays is hidden and the list is cleared.
        bool bIsConversationPanel = (showpanellist.Count == 1 && showpanellist[0].name == "ConversationPanel");
        if (bIsConversationPanel == false)
        {
            foreach (GameObject go in showpanellist)
            {
                go.SetActive(false);
            }
            showpanellist.Clear();
        }

        newpanel.SetActive(true);
        curactivepanel.SetActive(false);
        curactivepanel = newpanel;
        // Indexes paneldict directly, which throws if MenuPanel was never loaded; Start loads it.
        GameObject menupanel = paneldict[PanelName.MenuPanel];
        menupanel.SetActive(bShowMenu);
        return curactivepanel;
    }
    /// <summary>
    /// Refreshes every loaded panel that has a BasePanel component, inactive ones included. Panels
    /// not yet loaded are skipped, not created.
    /// </summary>
    public void UpdateData()
    {
        foreach (KeyValuePair<PanelName, GameObject> item in paneldict)
        {
            BasePanel panel = item.Value.GetComponent<BasePanel>();
            if (panel == null)
                continue;
            panel.UpdateData();
        }
    }
    /// <summary>
    /// On a cache hit the show argument is ignored and the panel keeps its current active state. On
    /// a miss, PanelName.ShopPanel loads "UI/ShopPanel", for example. The object is renamed to the
    /// enum name (ShowPanel and SetActivePanel compare against that name), reparented under
    /// uicamera with its local position and scale reset, and activated according to show.
    /// </summary>
    public GameObject GetPanel(PanelName name, bool show = true)
    {
        if(paneldict.ContainsKey(name) == true)
        {
            return paneldict[name];
        }
        else
        {
            GameObject prefab = AssetManager.instance.LoadAsset("UI/" + name.ToString()) as GameObject;
            GameObject go = GameObject.Instantiate(prefab);
            go.name = name.ToString();
            GameObject_Hierarchy.ChangeParent(go, uicamera, false);
            go.SetActive(show);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            paneldict[name] = go;
            return go;
        }
    }
    /// <summary>
    /// Keeps BackgroundPanel and LevelSelectSkillPanel alive, destroys every other cached panel,
    /// then loads the "Loading" scene.
    /// </summary>
    public void LoadRunningScene()
    {
        foreach(var item in paneldict)
        {
            if (item.Key == PanelName.BackgroundPanel || item.Key == PanelName.LevelSelectSkillPanel)
                continue;
            Destroy(item.Value);
        }
        Application.LoadLevel("Loading");
    }

    public enum HyperlinkType
    {
        Level,
        Treasure,
        LadderShop,
        WarriorShop,
        GuildShop,
        SkillRecycleShop,
    }

    /// <summary>
    /// value is read only by the Level case; the shop cases ignore it.
    /// </summary>
    public void GoToPanel(HyperlinkType type, int value = 1)
    {
        switch (type)
        {
            case HyperlinkType.Level:
                {
                    // Values of 500 and above select Hard mode with index = value - 500. For
                    // example, 503 gives Hard with index 3, and 42 gives Normal with index 42.
                    int index = value;
                    bool bCanOpen = false;
                    //推图没有解锁当前关卡的时候，不执行任何实际操作
                    if (value >= 500)
                    {
                        UserData.instance.curpvestyle = UserData.PVEStyle.Hard;
                        UserData.instance.UpdatePVEWorldAndLevel();
                        index = value - 500;
                        int[] array = UserData.instance.levelprogresshard;
                        // With no hard progress array, only index 0 passes. Otherwise any index
                        // from 0 up to and including the array length passes; for a length of 4,
                        // indices 0 to 4 open.
                        bCanOpen = (array == null && index == 0) || (array != null && index <= array.Length);
                    }
                    else
                    {
                        UserData.instance.curpvestyle = UserData.PVEStyle.Normal;
                        UserData.instance.UpdatePVEWorldAndLevel();
                        index = value;
                        // Normal mode reads levelprogress.Length without a null check.
                        bCanOpen = index <= UserData.instance.levelprogress.Length;
                    }

                    if(bCanOpen == false)
                    {
                        instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("LEVEl_CANNOT_OPEN"));
                        return;
                    }
                    // show=false creates a not-yet-loaded LevelSelectPanel inactive; an already
                    // loaded one keeps its state.
                    instance.GetPanel(PanelName.LevelSelectPanel, false).GetComponent<LevelSelectPanel>().GoToLevelFromIndex(index);
                }
                break;
            case HyperlinkType.Treasure:
                {
                    // ShopPanel has no gate in CheckIfCanOpen, so SetActivePanel never returns
                    // null in these cases. The shop type is set after the panel becomes current,
                    // and the exchange shops also set their exchange type.
                    GameObject panle = instance.SetActivePanel(PanelName.ShopPanel);
                    panle.GetComponent<ShopPanel>().SetShopType(ShopPanel.ShopType.Treasure);
                }
                break;
            case HyperlinkType.LadderShop:
                {
                    GameObject panle = instance.SetActivePanel(PanelName.ShopPanel);
                    ShopPanel shoppanel = panle.GetComponent<ShopPanel>();
                    shoppanel.SetShopType(ShopPanel.ShopType.Exchange);
                    shoppanel.SetExchangeType(ShopExchange.ExchangeType.LadderShop);
                    instance.SetActivePanel(PanelName.ShopPanel);
                }
                break;
            case HyperlinkType.GuildShop:
                {
                    GameObject panle = instance.SetActivePanel(PanelName.ShopPanel);
                    ShopPanel shoppanel = panle.GetComponent<ShopPanel>();
                    shoppanel.SetShopType(ShopPanel.ShopType.Exchange);
                    shoppanel.SetExchangeType(ShopExchange.ExchangeType.GuildShop);
                }
                break;
            case HyperlinkType.SkillRecycleShop:
                {
                    GameObject panle = instance.SetActivePanel(PanelName.ShopPanel);
                    ShopPanel shoppanel = panle.GetComponent<ShopPanel>();
                    shoppanel.SetShopType(ShopPanel.ShopType.SkillRecycle);
                }
                break;
            case HyperlinkType.WarriorShop:
                {
                    GameObject panle = instance.SetActivePanel(PanelName.ShopPanel);
                    ShopPanel shoppanel = panle.GetComponent<ShopPanel>();
                    shoppanel.SetShopType(ShopPanel.ShopType.Exchange);
                    shoppanel.SetExchangeType(ShopExchange.ExchangeType.WarriorShop);
                }
                break;
        }
    }

    /// <summary>
    /// The NoticePanel is filled before it is shown. Showing it through ShowPanel adds it to
    /// showpanellist, which hides skill effects.
    /// </summary>
    public void ShowToolTip(string str)
    {
        NoticePanel panel = GetPanel(PanelName.NoticePanel).GetComponent<NoticePanel>();
        panel.ShowToolTip(str);
        ShowPanel(PanelName.NoticePanel, true);
    }
    public void ShowMessageBox(NoticePanel.MessageType type, System.Action callback = null)
    {
        NoticePanel panel = GetPanel(PanelName.NoticePanel).GetComponent<NoticePanel>();
        panel.ShowMessageDialog(type, callback);
        ShowPanel(PanelName.NoticePanel, true);
    }
    public void ShowCustomMessageBox(string msg, System.Action callback, string ok = "", bool bShowCancle = true)
    {
        NoticePanel panel = GetPanel(PanelName.NoticePanel).GetComponent<NoticePanel>();
        panel.ShowCustomMessageDialog(msg, callback, ok, bShowCancle);
        ShowPanel(PanelName.NoticePanel, true);
    }
    /// <summary>
    /// ShowPanel treats a lone IndicatorPanel as an exception, so a loading indicator by itself
    /// leaves skill effects as they are.
    /// </summary>
    public void ShowIndicatorPanel(bool bShow = true)
    {
        ShowPanel(PanelName.IndicatorPanel, bShow);
    }
    /// <summary>
    /// Arguments are flat key/value pairs: ("a","1","b","2") becomes {a:1, b:2}. The dictionary is
    /// cleared first so earlier rewards don't remain, and a repeated key makes Dictionary.Add
    /// throw.
    /// </summary>
    public void ShowItemRewardPanel(params string[] paramlist)
    {
        GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemConfirmPanel, true);
        ItemConfirmPanel panel = go.GetComponent<ItemConfirmPanel>();
        panel.dict.Clear();
        for(int i = 0; i < paramlist.Length; i += 2)
        {
            panel.dict.Add(paramlist[i], paramlist[i + 1]);
        }
        panel.UpdateData();
    }
    public void ShowItemRewardPanel(string content)
    {
        // content must be a JSON object whose values are strings; JsonFx deserializes it before
        // the entries are copied into the panel.
        Dictionary<string, string> dict = JsonReader.Deserialize<Dictionary<string, string>>(content);
        GameObject go = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemConfirmPanel, true);
        ItemConfirmPanel panel = go.GetComponent<ItemConfirmPanel>();
        panel.dict.Clear();
        foreach (var item in dict)
        {
            panel.dict.Add(item.Key, item.Value);
        }
        panel.UpdateData();
    }

    public static MainUIManager instance = null;

    
    /// <summary>
    /// Unlike IsPanelActive and GetPanel, this never creates the panel.
    /// </summary>
    public bool IsPanelLoaded(PanelName panelname)
    {
        return paneldict.ContainsKey(panelname);
    }
    public void ShowMenu(bool bShow)
    {
        GetPanel(PanelName.MenuPanel).SetActive(bShow);
    }
    
    /// <summary>
    /// Shown through ShowPanel. While ConversationPanel is the only overlay, skill effects stay as
    /// they are and SetActivePanel keeps it open.
    /// </summary>
    public void ShowStory(string key)
    {
        ShowPanel(PanelName.ConversationPanel).GetComponent<ConversationPanel>().ShowStory(key);
    }
    
}
