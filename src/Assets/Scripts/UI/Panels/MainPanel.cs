/*
 * Main menu screen: it wires its buttons to panel navigation, redraws the player summary whenever
 * user data changes, and drives the tutorial conversation steps kept in JSCFTUEConfig data. On
 * first activation, Unity calls OnEnable before Start. OnEnable subscribes to "OnUpdateUserData",
 * fills the labels, asks the server for fresh data and applies the music setting. Start then binds
 * the clicks, follows any post-battle link and shows the current tutorial step. Update handles a
 * double back-press that opens the quit dialog, and the menu key that opens settings. The fields
 * i1, CiShu, isKeyCode and isNoticePanelOpen carry that key state from frame to frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainPanel : BasePanel
{
    /// <summary>
    /// Built lazily by the first UpdateFTUEPanel call that gets past the tutorial check, and keyed
    /// by config id; a duplicate id in the data makes Dictionary.Add throw.
    /// </summary>
    Dictionary<int, JSCFTUEConfig> ftueconfigdict;
    /// <summary>
    /// Reloaded on every enable; PopUpGiftPack reads its firstpay value, so it relies on OnEnable
    /// having run.
    /// </summary>
    JSCISPConfig ispconfig;
    UISprite tiShiTips_sp;   //退出游戏tips

    /// <summary>
    /// Time of the first back press; once more than one second has passed since it, Update resets
    /// the count and hides the tip.
    /// </summary>
    public float i1;
    /// <summary>
    /// Back-press count, capped at 2: reaching 1 shows the tip, and reaching 2 within the second
    /// opens the quit message box.
    /// </summary>
    public int CiShu;

    /// <summary>
    /// Makes the first tutorial check in this instance rewind the saved progress to a resume step;
    /// it is cleared after that one check.
    /// </summary>
    bool bNeedCheckFTUEBackup = true;
    /// <summary>
    /// Separates the first OnEnable, which pops the sign-in panel, from later ones, which re-run
    /// the tutorial check.
    /// </summary>
    bool bFirstEnable = true;
    bool isKeyCode = true;  //判断按键检测是否暂停
    bool isNoticePanelOpen = false;  //判断退出提示是否开启

    /// <summary>
    /// Nine menu buttons share OnClickMenu, which branches on the clicked GameObject's name, so the
    /// child names here must match the strings there.
    /// </summary>
    void Start()
    {
        //退出游戏tips图片
        tiShiTips_sp = GameObjectVisitor.FindChild(gameObject, "tuiChuYouXiTips").GetComponent<UISprite>();

        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "LevelSelectButton")).onClick = OnClickStartGame;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "PKButton")).onClick = OnClickStartPK;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "RealTimePVPButton")).onClick = OnClickRealTimePVP;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "LobbyButton")).onClick = OnClickLobby;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Main_Character_Icon")).onClick = OnClickSettingButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "SignInIcon1")).onClick = OnClickSignInButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CharacterButton")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "SkillButton")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Equipment")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Quest")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Mail")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Treasure")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "GiftPack")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "LeaderBoard")).onClick = OnClickMenu;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Inventory")).onClick = OnClickMenu;

        // Runs before the tutorial step; CheckBattleFinishLink returns early during the tutorial,
        // so the two never both open a panel.
        CheckBattleFinishLink();

        UpdateFTUEPanel();
    }

    void Update()
    {
        // Runs every frame before the key check. Example: a first press at 10.0 s sets i1 to 10.0;
        // at 11.2 s the gap of 1.2 exceeds 1, so the count drops to 0 and the tip hides.
        if (Time.time - i1 > 1)
        {
            CiShu = 0;
            tiShiTips_sp.gameObject.SetActive(false);
        }

        if (isNoticePanelOpen)
        {
            // While the quit dialog is showing, back-key handling stays paused; it resumes as soon
            // as NoticePanel is no longer active.
            isKeyCode = !MainUIManager.instance.IsPanelActive(MainUIManager.PanelName.NoticePanel);
        }

        if (isKeyCode)
        {
            // Escape going down and the NGUI back key coming up both count as a press.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
            {
                // This return also skips the menu-key check below for this frame, so the tutorial
                // ignores both keys.
                if (UserData.instance.IsInFTUE())
                {
                    return;
                }

                if (CiShu < 2)
                {
                    CiShu++;
                }

                if (CiShu == 1)
                {
                    i1 = Time.time;
                    tiShiTips_sp.gameObject.SetActive(true);

                }

                if (CiShu == 2)
                {
                    // A second press counts only within one second of the first and only while
                    // MainPanel is the active panel. Otherwise CiShu stays at 2 and further
                    // presses do nothing until the timeout above resets it.
                    if (Time.time - i1 <= 1 && MainUIManager.instance.curactivepanel.name == "MainPanel")
                    {
                        MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.GAMEOVER, null);
                        isNoticePanelOpen = true;

                        CiShu = 0;
                        tiShiTips_sp.gameObject.SetActive(false);
                    }
                }
            }

        }



        // Checked even while isKeyCode is false.
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SystemSettingPanel,true);
        }
    }

    void OnEnable()
    {
        // Subscribing before GetSimpleDataFromServer lets the refresh that request triggers reach
        // OnUpdateUserData; OnDisable removes the observer.
        NotificationCenter.AddObserver(this, "OnUpdateUserData");

        // Fills the labels right away from the cached data, before the server reply arrives.
        OnUpdateUserData();

        UserData.instance.GetSimpleDataFromServer();
        ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");

        // With no saved preference, music plays by default. A stored "true" plays it and any other
        // stored string stops it. Play is only called when the source is not already playing, so
        // the track is not restarted.
        if (!PlayerPrefs.HasKey("BackgroundMusicSwitch"))
        {
            if (!Camera.main.GetComponent<AudioSource>().isPlaying)
            {
                Camera.main.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            if (PlayerPrefs.GetString("BackgroundMusicSwitch") == "true")
            {
                if (!Camera.main.GetComponent<AudioSource>().isPlaying)
                {
                    Camera.main.GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                Camera.main.GetComponent<AudioSource>().Stop();
            }
        }

        //Management of popup panels that appear at the start of the game.
        if (bFirstEnable)
        {
            bFirstEnable = false;
            //Popup Sign-in Panel
            if (!UserData.instance.IsInFTUE())
            {
                // Start runs after this first OnEnable and shows the tutorial step itself, so here
                // only the sign-in popup is needed, and only outside the tutorial.
                PopUpSignInPanel();
            }
        }
        else
        {
            // Start does not run again on a re-enable, such as returning from another panel, so
            // the tutorial step is re-checked here.
            UpdateFTUEPanel();
        }
    }

    void PopUpSignInPanel()
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SignInPanel);
    }

    /// <summary>
    /// Does nothing during the tutorial. After a 0.1 s delay it shows the sale pack when
    /// purchasecount lacks the "mainPopupPack" key; otherwise it shows the current pack with the
    /// progress saved in PlayerPrefs.
    /// </summary>
    void PopUpGiftPack()
    {
        if (UserData.instance.IsInFTUE())
        {
            return;
        }

        DelayExecute.Perform(0.1f, delegate()
        {
            bool a = (UserData.instance.purchasecount.ContainsKey("mainPopupPack"));

            if (!a)
            {
                GameObject bgp = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel);
                bgp.SetActive(true);
                bgp.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Sale, ConfigManager.instance.GetMessageByKey("GIFTPACK_SALE"), ispconfig.firstpay, delegate()
                {
                    // The purchase is refused, with a tooltip, while energy is 500 or more.
                    if (UserData.instance.energy >= 500)
                    {
                        MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ENERGY_MAX"));
                        return;
                    }
                    UnicomBehavior.Pay(UnicomBehavior.PaySMSType.SaleGiftPack, delegate(string result)
                    {
                        // Only a result of "0" goes on to the server grant; any other result does
                        // nothing.
                        if (result =="0")
                        {
                            ActionParamPurchaseResourceByMoney param = new ActionParamPurchaseResourceByMoney();
                            param.money = 1f;
                            param.coin = 120000;
                            param.skillpoint = 12000;
                            param.gem = 60;
                            param.energy = 60;
                            // Matches the key looked up in purchasecount above, which decides
                            // whether the sale pack is offered.
                            param.purchaselimit = "mainPopupPack";
                            MainUIManager.instance.ShowIndicatorPanel();
                            NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int arg1, PELVELIAUserBlob arg2)
                            {
                                MainUIManager.instance.ShowIndicatorPanel(false);

                                // A nonzero code grants nothing locally; the indicator has already
                                // been hidden above.
                                if (arg1 != 0)
                                {
                                    return;
                                }
                                
                                bgp.GetComponent<BuyGiftPackPanel>().UpdatePackProgress(1);
                                UserData.instance.viplevel = arg2.viplevel;
                                UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, arg2.purchasecount);
                                UserData.instance.UpdateData(UserData.UpdateType.Coin, arg2.coin, true);
                                UserData.instance.UpdateData(UserData.UpdateType.SkillPoint, arg2.skillpoint, true);
                                UserData.instance.UpdateData(UserData.UpdateType.Gem, arg2.gem, true);
                                UserData.instance.UpdateData(UserData.UpdateType.Energy, arg2.energy, true);

                                // The reward panel lists the requested amounts from param as
                                // name/value pairs, not the totals the server returned.
                                MainUIManager.instance.ShowItemRewardPanel(new string[]{
                                "coin", param.coin.ToString(),
                                "skillpoint", param.skillpoint.ToString(),
                                "gem", param.gem.ToString(),
                                "energy", param.energy.ToString()});

                            });

                        }
                    });
                });

            }
            else
            {
                GameObject bgp = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyGiftPackPanel);
                bgp.SetActive(true);
                // GetInt returns 0 when "packProgress" has never been saved.
                bgp.GetComponent<BuyGiftPackPanel>().UpdatePackProgress(PlayerPrefs.GetInt("packProgress"));
                bgp.SetActive(true);
                bgp.GetComponent<BuyGiftPackPanel>().ShowCurrentGiftPack(delegate()
                {

                    // The displayed progress goes one past the stored value; the PlayerPrefs value
                    // itself is not written here.
                    bgp.GetComponent<BuyGiftPackPanel>().UpdatePackProgress(PlayerPrefs.GetInt("packProgress") + 1);
                });
            }

        });
    }

    /// <summary>
    /// Opens ConversationPanel with the step for UserData.ftueprogress. It returns early when the
    /// player is outside the tutorial, when the player's level is below the step's levelprogress,
    /// or, on later calls, when a "CheckMainPanel" step comes up while this panel is inactive.
    /// </summary>
    public void UpdateFTUEPanel()
    {


        if (!UserData.instance.IsInFTUE())
        {
            return;
        }

        if (ftueconfigdict == null)
        {
            ftueconfigdict = new  Dictionary<int, JSCFTUEConfig>();

            JSCFTUEConfig[] configs = ReadFileTool.AddressToClasses<JSCFTUEConfig>("Data/ftue");
            foreach (JSCFTUEConfig ftueconfig in configs)
            {
                ftueconfigdict.Add(ftueconfig.id, ftueconfig);
            }
        }

        // The indexer throws KeyNotFoundException if the progress id is not in the loaded data.
        JSCFTUEConfig config = ftueconfigdict[UserData.instance.ftueprogress];


        // Example: a "CheckPVE" step with button "5" and a levelprogress length of 3 jumps to the
        // step id in subbutton. Any other step jumps to backupstep. int.Parse throws if those
        // strings are not numeric.
        if (bNeedCheckFTUEBackup)
        {
            if (config.panel == "CheckPVE" && UserData.instance.levelprogress.Length < int.Parse(config.button))
            {
                Debug.Log("CheckPVE: " + config.subbutton);
                UserData.instance.ftueprogress = int.Parse(config.subbutton);
                config = ftueconfigdict[UserData.instance.ftueprogress];
            }
            else
            {
                UserData.instance.ftueprogress = config.backupstep;
                config = ftueconfigdict[UserData.instance.ftueprogress];
            }

            bNeedCheckFTUEBackup = false;
        }
        else if (config.panel == "CheckMainPanel" && !this.gameObject.activeSelf)
        {
            return;
        }

        // Any progress rewind made above stays saved even when this returns.
        if (UserData.instance.level < config.levelprogress)
        {
            Debug.Log("UserData Level < FTUE LEVEL");
            return;
        }

        // ShowPanel returns the panel's GameObject, which is used to reach its ConversationPanel
        // component.
        GameObject g = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConversationPanel);

        ConversationPanel panel = g.GetComponent<ConversationPanel>();

        panel.SetFTUEConfig(config);
    }

    void OnDisable()
    {
        // Removal is skipped while NotificationCenter.IsDestroy() is true.
        if (!NotificationCenter.IsDestroy())
        {
            NotificationCenter.RemoveObserver(this, "OnUpdateUserData");
        }

    }

    /// <summary>
    /// Opens the panel named by battlefinishlink; None and PKPanel open nothing. The link value is
    /// not cleared here, so each Start follows it again.
    /// </summary>
    void CheckBattleFinishLink()
    {
        // Skipped during the tutorial, and whenever ConversationPanel is already loaded.
        if (UserData.instance.IsInFTUE() || MainUIManager.instance.IsPanelLoaded(MainUIManager.PanelName.ConversationPanel))
        {
            return;
        }

        switch (UserData.instance.battlefinishlink)
        {
            case UserData.BattleFinishHyperLink.None:
                break;
            case UserData.BattleFinishHyperLink.LevelSelect:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectPanel);
                break;
            case UserData.BattleFinishHyperLink.PKPanel:
                break;
            case UserData.BattleFinishHyperLink.UpgradeEquip:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SmithyPanel);
                break;
            case UserData.BattleFinishHyperLink.UpgradeSkill:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SkillPanel);
                break;
            case UserData.BattleFinishHyperLink.ShopPanel:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.ShopPanel);
                break;
            case UserData.BattleFinishHyperLink.PVPRoomInfo:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPRoomInfoPanel, false);
                break;
            case UserData.BattleFinishHyperLink.PVPHall:
                MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel, false);
                break;
        }
    }
    void OnClickStartGame(GameObject button)
    {
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectPanel);

        UIAudioManagement.Instance.PlayFX_mainbutton();
    }

    void OnClickStartPK(GameObject button)
    {
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LadderPanel, false);

        UIAudioManagement.Instance.PlayFX_mainbutton();
    }

    void OnClickSettingButton(GameObject button)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.CharacterSettingPanel);
        UIAudioManagement.Instance.PlayFX_setting();
    }

    void OnClickSignInButton(GameObject button)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.SignInPanel);
    }

    public void OnClickChat(GameObject button)
    {

        // Chat unlocks at level 13; below that, the number is formatted into the UNLOCK_LEVEL
        // message instead.
        if (UserData.instance.level < 13)
        {
            MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 13));
            return;
        }
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ChatPanel);
        ChatPanel panel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.ChatPanel).GetComponent<ChatPanel>();
        panel.PlayAnimation();
        // Slides the side groups forward while chat is shown; TweenToLeft plays the same tweens in
        // reverse.
        TweenToRight();
    }

    public void OnClickLobby(GameObject button)
    {
        // Loads the "Lobby" scene, which replaces the current one.
        Application.LoadLevel("Lobby");
    }

    public void OnClickRealTimePVP(GameObject button)
    {
        // Cleared before the hall opens.
        UserData.instance.needAutoUpdateRoomInfo = false;
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.PVPHallPanel, false);
    }

    /// <summary>
    /// Called directly by OnEnable and through NotificationCenter. Every child is found by name
    /// again on each call, so renaming a child breaks the refresh.
    /// </summary>
    public void OnUpdateUserData()
    {
        UserData data = UserData.instance;

        GameObjectVisitor.FindChild(gameObject, "Main_Str_CharacterName").GetComponent<UILabel>().text = data.nickname;
        GameObjectVisitor.FindChild(gameObject, "vip_sprite_level").GetComponent<UISprite>().spriteName = "vip" + data.viplevel;
        GameObjectVisitor.FindChild(gameObject, "Main_Str_Lv").GetComponent<UILabel>().text = data.level.ToString();
        GameObjectVisitor.FindChild(gameObject, "Main_Str_exp").GetComponent<UILabel>().text = data.runnerdata.ToString();
        if (data.levelprogress != null)
        {
            // Chapters hold ten entries. Example: a length of 23 gives chapter 23/10+1 = 3 and
            // position 23-20+1 = 4, shown as "4/10". A length of 10 gives chapter 2, position 1.
            int chapter = data.levelprogress.Length / 10 + 1;
            int levelInChapter = data.levelprogress.Length - (chapter - 1) * 10 + 1;
            GameObjectVisitor.FindChild(gameObject, "Main_Str_Chapter").GetComponent<UILabel>().text = string.Format(ConfigManager.instance.GetMessageByKey("CHAPTER"), chapter);
            GameObjectVisitor.FindChild(gameObject, "Main_Str_ChapterProgress").GetComponent<UILabel>().text = levelInChapter.ToString() + "/10";
        }

        // Throws if curcardindex is outside cardlist or the card id has no config.
        PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID(data.cardlist[data.curcardindex]);

        GameObjectVisitor.FindChild(gameObject, "Main_Character_Icon").GetComponent<UISprite>().spriteName = cardconfig.headicon;


        // indicator
        UserDataIndicator.IndicatorType type = data.udataindicator.indicator;

        // noticetype bit 1 lights the Mail dot, and bit 2 or bit 16 lights the Quest dot. The
        // other dots come from indicator flags; either skill flag lights the Skill dot.
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Mail"), "indicator").gameObject.SetActive((data.noticetype & 1) != 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Quest"), "indicator").gameObject.SetActive((data.noticetype & 2) != 0 || (data.noticetype & 16) != 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "CharacterButton"), "indicator").gameObject.SetActive((type & UserDataIndicator.IndicatorType.CharacterEquip) != 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillButton"), "indicator").gameObject.SetActive((type & (UserDataIndicator.IndicatorType.PassiveSkill | UserDataIndicator.IndicatorType.InitiveSkill)) != 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Equipment"), "indicator").gameObject.SetActive((type & UserDataIndicator.IndicatorType.EquipExchange) != 0);
        GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "Treasure"), "indicator").gameObject.SetActive((type & UserDataIndicator.IndicatorType.FreeTreasure) != 0);

        // The portrait animation is loaded again on every refresh, using the current card's
        // frontanimation.
        AssetManager.instance.LoadLWFCharacterAssets(cardconfig.frontanimation, GameObjectVisitor.FindChild(gameObject, "Character_Portrait"));

    }

    /// <summary>
    /// Dispatches on the button's name, and names with no branch do nothing. The "Guild" branch
    /// requires level 18, but no "Guild" child is bound in Start.
    /// </summary>
    public void OnClickMenu(GameObject button)
    {
        if (button.name == "CharacterButton")
        {
            GameObject panel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.CharacterPanel);
            // Tells CharacterPanel which card is current, so it opens on that card.
            panel.GetComponentInChildren<CharacterListHandler>().SetCard(UserData.instance.cardlist[UserData.instance.curcardindex]);
        }
        else if (button.name == "Equipment")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SmithyPanel);
        }
        else if (button.name == "SkillButton")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SkillPanel);
        }
        else if (button.name == "Inventory")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.InventoryPanel);
        }
        else if (button.name == "Mail")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MailBoxPanel);
        }
        else if (button.name == "Quest")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MissionPanel);
        }
        else if (button.name == "Treasure")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.ShopPanel);
        }
        else if (button.name == "LeaderBoard")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.RankingPanel);
        }
        else if (button.name == "Guild")
        {
            if (UserData.instance.level < 18)
            {
                MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 18));
                return;
            }
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.GuildPanel);
        }
        else if (button.name == "GiftPack")
        {
            MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.GiftPackPanel);
        }


    }

    /// <summary>
    /// Plays both side-group position tweens forward.
    /// </summary>
    public void TweenToRight()
    {
        GameObjectVisitor.FindChild(gameObject, "LeftGroup").GetComponent<TweenPosition>().PlayForward();
        GameObjectVisitor.FindChild(gameObject, "RightGroup").GetComponent<TweenPosition>().PlayForward();
    }

    public void TweenToLeft()
    {
        GameObjectVisitor.FindChild(gameObject, "LeftGroup").GetComponent<TweenPosition>().PlayReverse();
        GameObjectVisitor.FindChild(gameObject, "RightGroup").GetComponent<TweenPosition>().PlayReverse();
    }
}
