/*
 * Runs the shop window: it wires the tab toggles, the bronze, silver and gold treasure box buttons
 * and the reward item icons to their handlers, and it ticks the free draw countdowns once per
 * second. Each purchase posts a request through NetClient, then copies the returned coin, gem,
 * inventory and quest data into UserData and passes the decoded reward map to LuckyPanel. The
 * bronze free draw state is shared between UpdateBronzeBoxFreeCount, which sets bNoFreeBronze and
 * starts the timer, and UpdateTimeCounter, which switches labels on that flag; the purchase
 * handlers then read those labels to decide whether to check the player's balance. OnEnable and
 * OnDisable bracket the panel's life: OnEnable restores the chosen tab and starts the timer, and
 * OnDisable clears the toggles, resets the tab to Treasure and cancels the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class ShopPanel : BasePanel
{
    /// <summary>
    /// OnEnable and OnClickTabExchange look up tab objects by "Tab" plus the enum name, so each
    /// name here must match a child object such as "TabTreasure".
    /// </summary>
    public enum ShopType
    {
        Treasure,
        Character,
        Exchange,
        SkillRecycle
    }
    /// <summary>
    /// Holds the tab to select when the panel is next enabled. SetShopType and the tab handlers set
    /// it, and OnDisable resets it to Treasure.
    /// </summary>
    private ShopPanel.ShopType curshoptype = ShopPanel.ShopType.Treasure;

    /// <summary>
    /// Set by UpdateBronzeBoxFreeCount when all five daily bronze free draws are used. While it is
    /// true, UpdateTimeCounter stops counting down and keeps the cost label showing.
    /// </summary>
    private bool bNoFreeBronze = false;

    private UILabel bronzefreetime;
    private UILabel silverfreetime;
    //初始不显示文字，时间到显示文字
    private GameObject bronzecostlabel;
    private GameObject bronzefreelabel;
    private GameObject silvercostlabel;
    private GameObject silverfreelabel;

    /// <summary>
    /// Highlight objects under the silver and bronze single draw buttons, turned on only while a
    /// free draw is ready.
    /// </summary>
    private GameObject silveronceindicator;
    private GameObject bronzeonceindicator;

    /// <summary>
    /// Maps each tab to its toggle so SetShopType, OnEnable and OnDisable can drive all tabs at
    /// once.
    /// </summary>
    private Dictionary<ShopType, UIToggle> toggledict = new Dictionary<ShopType, UIToggle>();

    /// <summary>
    /// Loaded again on every OnEnable. Its payopentreasure value both turns the paid golden box
    /// prompt on (any nonzero value) and sets the amount sent with that purchase.
    /// </summary>
    private JSCISPConfig ispconfig;

    /// <summary>
    /// Golden box item ids from the server: index 0 is the weekly item and 1 to 3 are the daily
    /// items. It stays null until OnGetGoldenBoxItems succeeds.
    /// </summary>
    private int[] itemidlist = null;

    /// <summary>
    /// All lookups here go by child object name, so renaming an object in the scene breaks the
    /// binding. The gold button gets a click handler but no indicator or free labels, because it
    /// has no free draw.
    /// </summary>
    private void Awake()
    {      
        //宝箱界面的几个按键绑定
        GameObject silveronce_button = GameObjectVisitor.FindChild(this.gameObject, "SilverOnceButton");
        GameObject bronzeonce_button = GameObjectVisitor.FindChild(this.gameObject, "BronzeOnceButton");

        UIEventListener.Get(silveronce_button).onClick = this.OnClickTreasureBoxOnce;
        UIEventListener.Get(bronzeonce_button).onClick = this.OnClickTreasureBoxOnce;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "GoldOnceButton")).onClick = this.OnClickTreasureBoxOnce;
        silveronceindicator = GameObjectVisitor.FindChild(silveronce_button, "indicator");
        bronzeonceindicator = GameObjectVisitor.FindChild(bronzeonce_button, "indicator");
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "SilverTenButton")).onClick = this.OnClickTreasureBoxTentimes;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BronzeTenButton")).onClick = this.OnClickTreasureBoxTentimes;


        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CloseBtn")).onClick = this.OnClickCloseButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "TabExchange")).onClick = this.OnClickTabExchange;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "TabCharacter")).onClick = this.OnClickTabCharacter;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "TabTreasure")).onClick = this.OnClickTabTreasure;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "TabSkillRecycle")).onClick = this.OnClickTabSkillRecycle;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "weekly_item")).onPress = this.OnPressItemButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "daily_item1")).onPress = this.OnPressItemButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "daily_item2")).onPress = this.OnPressItemButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "daily_item3")).onPress = this.OnPressItemButton;


        // One dictionary entry per ShopType; Add would throw if Awake ran a second time on the
        // same instance.
        this.toggledict.Add(ShopType.Treasure, GameObjectVisitor.FindChild(this.gameObject, "TabTreasure").GetComponent<UIToggle>());
        this.toggledict.Add(ShopType.Character, GameObjectVisitor.FindChild(this.gameObject, "TabCharacter").GetComponent<UIToggle>());
        this.toggledict.Add(ShopType.Exchange, GameObjectVisitor.FindChild(this.gameObject, "TabExchange").GetComponent<UIToggle>());
        this.toggledict.Add(ShopType.SkillRecycle, GameObjectVisitor.FindChild(this.gameObject, "TabSkillRecycle").GetComponent<UIToggle>());
        this.bronzefreetime = GameObjectVisitor.FindChild(this.gameObject, "bronzefreetime").GetComponent<UILabel>();
        this.silverfreetime = GameObjectVisitor.FindChild(this.gameObject, "silverfreetime").GetComponent<UILabel>();
        this.bronzecostlabel = GameObjectVisitor.FindChild(bronzeonce_button, "bronzecostlabel");
        this.bronzefreelabel = GameObjectVisitor.FindChild(bronzeonce_button, "freebronzelabel");
        this.silvercostlabel = GameObjectVisitor.FindChild(silveronce_button, "silvercostlabel");
        this.silverfreelabel = GameObjectVisitor.FindChild(silveronce_button, "freesilverlabel");
    }

    /// <summary>
    /// The Escape or back key closes the shop the same way the close button does, except while
    /// UserData reports the first-time tutorial.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) ||
            Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            if (UserData.instance.IsInFTUE())
            {
                return;
            }
            OnClickCloseButton(null);
        }
    }

    /// <summary>
    /// Runs each time the panel is shown. It reselects the stored tab, then locks the toggles so
    /// that one tab always stays selected while the panel is open.
    /// </summary>
    void OnEnable()
    {
        ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
        GameObjectVisitor.FindChild(this.gameObject, "Tab" + curshoptype.ToString()).GetComponent<UIToggle>().value = true;
        foreach (UIToggle toggle in toggledict.Values)
        {
            toggle.optionCanBeNone = false;
        }

        // The item list is fetched once and then cached across enables; a failed reply leaves it
        // null, so the next enable asks again.
        if (itemidlist == null)
        {
            ActionParamPurchaseGetGoldenboxItems param = new ActionParamPurchaseGetGoldenboxItems();
            NetClient.instance.Post<string>(param, OnGetGoldenBoxItems);
        }
        UpdateBronzeBoxFreeCount();
        // The pay prompt is deferred by 0.1 seconds and does nothing when payopentreasure is 0.
        DelayExecute.Perform(0.1f, PromptPayToOpenTreasure);
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject, "TabTreasure").transform.position);
    }
    /// <summary>
    /// Buys a golden box with a real money SMS payment. Only the result "0" goes on to post the
    /// purchase; "-1" and every other result leave state unchanged.
    /// </summary>
    void OnBuyGlodOnceByMoney()
    {
        UnicomBehavior.Pay(UnicomBehavior.PaySMSType.OpenTreasureBox, (result) =>
        {
            if (result == "0")
            {
                ActionParamPurchaseGoldenBoxByMoney param = new ActionParamPurchaseGoldenBoxByMoney();
                // The amount sent to the server is the configured pay amount read in OnEnable.
                param.money = ispconfig.payopentreasure;
                MainUIManager.instance.ShowIndicatorPanel(true);
                NetClient.instance.Post<PELVELIAUserBlob>(param, (status, ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                    {
                        return;
                    }
                    UserData data = UserData.instance;
                    data.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
                    data.viplevel = ret.viplevel;
                    data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

                    // Quest and notice data are copied only when the server flags a notice type
                    // other than 0.
                    if (ret.noticetype != 0)
                    {
                        data.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                        data.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                    }

                    // additionalvalue is a JSON object mapping reward keys to counts, passed
                    // unchanged to the result panel.
                    Dictionary<string, int> itemlist = JsonReader.Deserialize<Dictionary<string, int>>(ret.additionalvalue);
                    ShowTreasureBoxResult(itemlist, ActionParamPurchaseTreasureBox.Field.golden);
                });
            }
            else if (result == "-1")
            {
                return;
            }
        });
        
    }

    /// <summary>
    /// Counts the remaining daily bronze free draws as 5 minus the server's "bronzebox" purchase
    /// count. If there is no entry, all 5 remain; a count of 3 leaves 2, and 5 or more leaves none.
    /// </summary>
    void UpdateBronzeBoxFreeCount()
    {
        UserData userdata = UserData.instance;
        int nFreeTime = 5;
        if (userdata.purchasecount.ContainsKey("bronzebox"))
            nFreeTime = 5 - UserData.instance.purchasecount["bronzebox"];

        //当次数小于1的时候，说明免费次数已经用完了
        if (nFreeTime <= 0)
        {
            bNoFreeBronze = true;
            GameObjectVisitor.FindChild(this.gameObject, "nofreetime").SetActive(true);
            bronzefreetime.gameObject.SetActive(false);
            bronzefreelabel.SetActive(false);
        }
        else
        {
            bNoFreeBronze = false;
            GameObjectVisitor.FindChild(this.gameObject, "nofreetime").SetActive(false);
            bronzefreetime.gameObject.SetActive(true);
            // The FREE_TREASURE message template gets the remaining count, for example 2.
            string str = string.Format(ConfigManager.instance.GetMessageByKey("FREE_TREASURE"), nFreeTime);
            bronzefreelabel.GetComponent<UILabel>().text = str;
        }

        // Ticks UpdateTimeCounter at once and then every second until OnDisable cancels all
        // invokes.
        InvokeRepeating("UpdateTimeCounter", 0.0f, 1.0f);
    }

    /// <summary>
    /// Refreshes both countdowns. The bronze box is free 10 minutes after bronzetime and the silver
    /// box 48 hours after silvertime; both server times are converted to local time and compared
    /// with the current time.
    /// </summary>
    private void UpdateTimeCounter()
    {
        UserData userdata = UserData.instance;
        //更新下次免费抽卡的剩余时间,判断是否达到了免费次数
        if (!bNoFreeBronze)
        {
            System.TimeSpan leftspan = NetClient.instance.GetLocalTime(UserData.instance.bronzetime + 10 * 60).Subtract(userdata.GetCurrentTime());
            //免费领取时间到了
            if (leftspan.TotalSeconds < 0)
            {
                bronzefreetime.text = "00:00:00";
                bronzecostlabel.SetActive(false);
                bronzefreelabel.SetActive(true);
                bronzeonceindicator.SetActive(true);
            }
            else
            {
                // Hours come from Floor(TotalHours), so they do not wrap at 24. A wait of 1 day 2
                // hours 3 minutes 4 seconds (TotalHours about 26.05) shows as "26:03:04".
                bronzefreetime.text = string.Format("{0:00}:{1:00}:{2:00}", System.Math.Floor(leftspan.TotalHours), leftspan.Minutes, leftspan.Seconds);
                bronzecostlabel.SetActive(true);
                bronzefreelabel.SetActive(false);
                bronzeonceindicator.SetActive(false);
            }
        }
        else
        {
            // With no free draws left the cost label stays on; the free label was already hidden
            // by UpdateBronzeBoxFreeCount.
            bronzecostlabel.SetActive(true);
            bronzeonceindicator.SetActive(false);
        }

        // The silver timer only appears from level 4, the same level the silver buttons require.
        silverfreetime.gameObject.SetActive(UserData.instance.level >= 4);

        //未达到开启等级，则不显示白银宝箱的时间
        if (silverfreetime.gameObject.activeSelf)
        {
            // 48 * 60 * 60 is 172800 seconds added to the silver timestamp before conversion.
            System.TimeSpan leftspan = NetClient.instance.GetLocalTime(UserData.instance.silvertime + 48 * 60 * 60).Subtract(userdata.GetCurrentTime());
            if (leftspan.TotalSeconds < 0)
            {
                silverfreetime.text = "00:00:00";
                silvercostlabel.SetActive(false);
                silverfreelabel.SetActive(true);
                silveronceindicator.SetActive(true);
            }
            else
            {
                silverfreetime.text = string.Format("{0:00}:{1:00}:{2:00}", System.Math.Floor(leftspan.TotalHours), leftspan.Minutes, leftspan.Seconds);
                silvercostlabel.SetActive(true);
                silverfreelabel.SetActive(false);
                silveronceindicator.SetActive(false);
            }

        }

    }

    /// <summary>
    /// The tab is always stored. When the panel is inactive, the toggles are left alone and
    /// OnEnable selects the stored tab later.
    /// </summary>
    public void SetShopType(ShopType shoptype)
    {
        this.curshoptype = shoptype;
        if (!gameObject.activeSelf)
        {
            return;
        }
        foreach (KeyValuePair<ShopType, UIToggle> kv in toggledict)
        {
            if (kv.Key == shoptype)
            {
                kv.Value.value = true;
            }
            else
            {
                kv.Value.value = false;
            }
        }
    }

    /// <summary>
    /// GetComponentInChildren skips inactive objects, so if the exchange view is not active yet the
    /// call is retried once after 0.1 seconds.
    /// </summary>
    public void SetExchangeType(ShopExchange.ExchangeType type)
    {
        if (this.gameObject.GetComponentInChildren<ShopExchange>() != null)
        {
            this.gameObject.GetComponentInChildren<ShopExchange>().SetCurrentExchangeType(type);
        }
        else
        {
            DelayExecute.Perform(0.1f, () => {
                this.gameObject.GetComponentInChildren<ShopExchange>().SetCurrentExchangeType(type);
            });
        }
    }

    /// <summary>
    /// Allowing no selection before clearing every toggle means no tab stays selected while the
    /// panel is hidden. CancelInvoke also stops the countdown started by UpdateBronzeBoxFreeCount.
    /// </summary>
    void OnDisable()
    {
        foreach (UIToggle toggle in toggledict.Values)
        {
            toggle.optionCanBeNone = true;
            toggle.value = false;
        }
        this.curshoptype = ShopType.Treasure;
        CancelInvoke();
    }

    //处理宝箱的一次刷新按钮
    void OnClickTreasureBoxOnce(GameObject button)
    {
        UserData userdata = UserData.instance;
        // Branches on the button's object name, so each button name must match the string compared
        // here.
        if (button.name == "BronzeOnceButton")
        {
            ActionParamPurchaseTreasureBox param = new ActionParamPurchaseTreasureBox();
            param.field = ActionParamPurchaseTreasureBox.Field.bronze;
            //如果没有免费次数，判断消耗
            if (!bronzefreelabel.activeSelf)
            {
                if (userdata.coin < 10000)
                {
                    MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
                    return;
                }
            }

            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(param,
            (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }
                userdata.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                // The purchase count is stored before UpdateBronzeBoxFreeCount reads it, so the
                // remaining free count shown includes this draw.
                userdata.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
                UpdateBronzeBoxFreeCount();
                userdata.UpdateData(UserData.UpdateType.TreasureTimeStamp, ret.treasuretimestamp);

                Dictionary<string, int> itemlist = JsonReader.Deserialize<Dictionary<string, int>>(ret.additionalvalue);
                ShowTreasureBoxResult(itemlist, param.field);
            });

        }
        else if (button.name == "SilverOnceButton")
        {
            // The level check comes before the cost check; below level 4 the player sees the
            // unlock tooltip with level 4 filled in.
            if (userdata.level < 4)
            {
                MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 4));
                return;
            }

            //如果没有免费次数，判断消耗
            if (!silverfreelabel.activeSelf)
            {
                // A paid silver draw needs at least 268 gems.
                if (userdata.gem < 268)
                {
                    MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
                    return;
                }
            }
            MainUIManager.instance.ShowIndicatorPanel(true);
            ActionParamPurchaseTreasureBox param = new ActionParamPurchaseTreasureBox();
            param.field = ActionParamPurchaseTreasureBox.Field.silver;
            NetClient.instance.Post<PELVELIAUserBlob>(param,
            (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }
                userdata.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                userdata.UpdateData(UserData.UpdateType.TreasureTimeStamp, ret.treasuretimestamp);

                Dictionary<string, int> itemlist = JsonReader.Deserialize<Dictionary<string, int>>(ret.additionalvalue);
                ShowTreasureBoxResult(itemlist, param.field);
            });
        }
        else if (button.name == "GoldOnceButton")
        {
            ActionParamPurchaseGoldenBox param = new ActionParamPurchaseGoldenBox();

            // The gold box has no free draw and always needs at least 300 gems.
            if (userdata.gem < 300)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
                return;
            }
            MainUIManager.instance.ShowIndicatorPanel(true);
            NetClient.instance.Post<PELVELIAUserBlob>(param,
            (status, ret) =>
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                if (status != 0)
                {
                    return;
                }
                userdata.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
                userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

                if (ret.noticetype != 0)
                {
                    userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                    userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
                }

                Dictionary<string, int> itemlist = JsonReader.Deserialize<Dictionary<string, int>>(ret.additionalvalue);
                ShowTreasureBoxResult(itemlist, ActionParamPurchaseTreasureBox.Field.golden);
            });

        }

        // Plays on every path that did not return early, right after the request is sent and
        // before any reply.
        UIAudioManagement.Instance.PlayFX_opentreasurebox();

    }

    /// <summary>
    /// Ten draw purchase for bronze or silver. A bronze ten draw needs 90000 coins; a silver ten
    /// draw needs 2488 gems and level 4, with gems checked first.
    /// </summary>
    void OnClickTreasureBoxTentimes(GameObject button)
    {
        UserData userdata = UserData.instance;
        ActionParamPurchaseTreasureBoxTentimes param = new ActionParamPurchaseTreasureBoxTentimes();

        if (button.name == "BronzeTenButton")
        {
            param.field = ActionParamPurchaseTreasureBox.Field.bronze;
            if (userdata.coin < 90000)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
                return;
            }
        }
        else if (button.name == "SilverTenButton")
        {
            param.field = ActionParamPurchaseTreasureBox.Field.silver;
            if (userdata.gem < 2488)
            {
                MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyGem);
                return;
            }

            if (userdata.level < 4)
            {
                MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 4));
                return;
            }
        }

        UIAudioManagement.Instance.PlayFX_opentreasurebox();
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (status, ret) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
            {
                return;
            }

            // Bronze draws cost coins and silver draws cost gems, so only the matching currency is
            // refreshed from the reply.
            if (param.field == ActionParamPurchaseTreasureBox.Field.bronze)
            {
                userdata.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
            }
            else
            {
                userdata.UpdateData(UserData.UpdateType.Gem, ret.gem, true);
            }

            userdata.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

            if (ret.noticetype != 0)
            {
                userdata.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                userdata.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
            }

            Dictionary<string, int> itemlist = JsonReader.Deserialize<Dictionary<string, int>>(ret.additionalvalue);
            ShowTreasureBoxResult(itemlist, param.field);
        });
    }

    /// <summary>
    /// Opens LuckyPanel and passes it the reward map and the box kind, which it uses to display the
    /// rewards.
    /// </summary>
    void ShowTreasureBoxResult(Dictionary<string, int> itemlist, ActionParamPurchaseTreasureBox.Field field)
    {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LuckyPanel);
        GameObject luckypanel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.LuckyPanel);
        luckypanel.GetComponent<LuckyPanel>().ShowTreasureItem(itemlist, field);
    }

    void OnClickCloseButton(GameObject go)
    {
        MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel);
        UIAudioManagement.Instance.PlayFX_close();
    }

    /// <summary>
    /// Below level 10 the previous tab's toggle is set back on, which undoes the click, and an
    /// unlock tooltip appears. From level 10 the exchange view is activated, but curshoptype is not
    /// changed.
    /// </summary>
    void OnClickTabExchange(GameObject go)
    {

        if (UserData.instance.level < 10)
        {
            GameObjectVisitor.FindChild(this.gameObject, "Tab" + curshoptype.ToString()).GetComponent<UIToggle>().value = true;
            MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 10));
        }
        else
        {
            GameObjectVisitor.FindChild(this.gameObject, "ShopExchange").SetActive(true);
        }
    }

    void OnClickTabCharacter(GameObject go)
    {
        this.curshoptype = ShopType.Character;
    }

    /// <summary>
    /// Choosing the treasure tab also shows the pay-to-open offer whenever payopentreasure is
    /// nonzero.
    /// </summary>
    void OnClickTabTreasure(GameObject go)
    {
        curshoptype = ShopType.Treasure;
        if (ispconfig.payopentreasure == 0)
        {
            return;
        }
        GameObject panel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyAndGetPanel);
        panel.GetComponent<BuyAndGetPanel>().ShowPayToOpenTreasure(() =>
        {
            OnBuyGlodOnceByMoney();
        });
    }

    void OnClickTabSkillRecycle(GameObject go)
    {
        this.curshoptype = ShopType.SkillRecycle;
    }

    //长按按钮显示道具信息
    void OnPressItemButton(GameObject button, bool ispress)
    {
        if (ispress)
        {
            int index = 0;
            if (button.name == "daily_item1")
            {
                index = 1;
            }

            if (button.name == "daily_item2")
            {
                index = 2;
            }
            else if (button.name == "daily_item3")
            {
                index = 3;
            }
            ShowItemInfoPanel(index);
        }
        else if (!ispress)
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemInfoPanel, false);
        }
    }

    /// <summary>
    /// Looks up the item id at the given itemidlist position and shows its config in ItemInfoPanel.
    /// </summary>
    void ShowItemInfoPanel(int index)
    {
        GameObject itemInfo = MainUIManager.instance.GetPanel(MainUIManager.PanelName.ItemInfoPanel);
        Transform content = GameObjectVisitor.FindChild(itemInfo, "Content").transform;
        float x = content.localPosition.x;
        // Sets the content's local y and z to 0 and keeps its x, so each showing starts from the
        // same vertical position.
        content.localPosition = new Vector3(x, 0, 0);

        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ItemInfoPanel);
        ItemInfoPanel panelScript = itemInfo.GetComponent<ItemInfoPanel>();

        // Index 0 (the weekly item) is the default; the switch replaces it for daily indexes 1 to
        // 3.
        PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[0]);
        switch (index)
        {
            case 1:
                config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[1]);
                break;
            case 2:
                config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[2]);
                break;
            case 3:
                config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[3]);
                break;
        }

        panelScript.UpdateInfo(config);

    }

    /// <summary>
    /// Receives the golden box item list. The reply must hold at least four ids, since indexes 0 to
    /// 3 are read into the weekly and daily item icons.
    /// </summary>
    private void OnGetGoldenBoxItems(int status, string ret)
    {
        if (status != 0)
        {
            return;
        }

        itemidlist = JsonReader.Deserialize<int[]>(ret);

        PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[0]);
        GameObjectVisitor.FindChild(this.gameObject, "weekly_item").GetComponent<UISprite>().spriteName = config.icon;

        // Child names daily_item1 to daily_item3 line up with ids 1 to 3.
        for (int i = 1; i <= 3; ++i)
        {
            config = ConfigManager.instance.GetItemConfigByItemID(itemidlist[i]);
            GameObjectVisitor.FindChild(this.gameObject, "daily_item" + i.ToString()).GetComponent<UISprite>().spriteName = config.icon;
        }
    }
    /// <summary>
    /// Runs 0.1 seconds after OnEnable. When a pay amount is configured, it shows the pay-to-open
    /// prompt, and confirming it leads to OnBuyGlodOnceByMoney.
    /// </summary>
    private void PromptPayToOpenTreasure()
    {
        if (ispconfig.payopentreasure == 0)
        {
            return;
        }
        GameObject panel = MainUIManager.instance.GetPanel(MainUIManager.PanelName.BuyAndGetPanel);
        panel.GetComponent<BuyAndGetPanel>().ShowPay(BuyAndGetPanel.PayType.PayToOpenTreasure, () =>
        {
            OnBuyGlodOnceByMoney();
        });
    }
}
