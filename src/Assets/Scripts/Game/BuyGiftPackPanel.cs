/*
 * Shows a gift pack offer and runs its purchase. It fills up to four icon slots from a JSON reward
 * string, points the buy button at the handler for the chosen pack kind, and stores a completion
 * callback. A static progress value, also saved in PlayerPrefs, picks which of four packs
 * ShowCurrentGiftPack offers, and each paid purchase with result "0" advances it. Paid handlers
 * call UnicomBehavior.Pay; on result "0" they post an ActionParamPurchaseResourceByMoney to the
 * server and copy the returned blob into UserData. Skill pack contents are drawn at random from
 * the skillgift table on first enable and drawn again after each skill purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BuyGiftPackPanel : UnityEngine.MonoBehaviour
{
    public enum GiftPackType
    {
        Sale = 0,
        Skill = 1,
        Character = 2,
        Resource = 3,
    }

    private GiftPackType giftpacktype;

    /// <summary>
    /// Reward definitions as JSON objects mapping an icon key or an item id to an amount.
    /// UpdateItems reads them as string values. skillContent is replaced by a random draw, and
    /// characterContent by the config's characterpackcontent, on the first enable.
    /// </summary>
    string saleContent = " {\"coin\":120000,\"skillpoint\":12000,\"gem\":60,\"energy\":60 } ";
    string skillContent = " {\"20291\":5,\"20311\":5,\"20761\":5,\"20651\":3 } ";
    string resourceContent = " {\"coin\":100000,\"skillpoint\":10000,\"energy\":50 } ";
    string characterContent = " {\"warriorcoin\":3500,\"2001\":150 } ";
    public UIAtlas uiAtlas;
    public UIAtlas iconAtlas;

    /// <summary>
    /// Reloaded from Data/ISPConfig on every enable. The buy handlers read their money values from
    /// it inside the payment callbacks.
    /// </summary>
    JSCISPConfig ispconfig;
    Dictionary<string, int> characterpackdict;

    void Awake()
    {
        // packProgress is static, so this start value of 1 is shared by every instance.
        if (UserData.instance.purchasecount.ContainsKey("mainPopupPack"))
        {
            packProgress = 1;
        }
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CloseBtn")).onClick = OnClickClose;
    }

    void OnEnable()
    {
        ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");
        // bFirstOpen stops later enables from rebuilding skillContent and characterContent, so the
        // panel keeps showing the same contents until a skill purchase redraws them.
        if (bFirstOpen)
        {
            UpdateSkillGift();
            characterContent = ispconfig.characterpackcontent;
            bFirstOpen = false;
        }
        SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject , "BuyButton").transform.localPosition);
    }

    void Update()
    {
        // Escape or the back key closes the panel the same way the close button does, except while
        // UserData reports FTUE, when the key is ignored.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
        {
            if (UserData.instance.IsInFTUE()) {
                return;
            }
            OnClickClose(null);
        }
    }

    /// <summary>
    /// Closes through MainUIManager when one exists, and otherwise only deactivates this
    /// GameObject.
    /// </summary>
    void OnClickClose(GameObject go){
        if (MainUIManager.instance) {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.BuyGiftPackPanel,false);
        } else {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the title and the PAYCOST-formatted cost, and shows OncePerDay only for the sale pack.
    /// Per type it then fills the slots and rebinds the buy button. Because onClick is overwritten
    /// on each call, the button runs the handler for the most recent type shown. The callback is
    /// stored last and is run by the buy handlers after they close the panel.
    /// </summary>
    public void ShowGiftPack(GiftPackType type , string title , float cost , Action cb)
    {
        GameObjectVisitor.FindChild(this.gameObject,"Title").GetComponent<UILabel>().text = title;

        GameObjectVisitor.FindChild(this.gameObject,"Cost").GetComponent<UILabel>().text = string.Format(ConfigManager.instance.GetMessageByKey("PAYCOST") , cost);
        GameObjectVisitor.FindChild(this.gameObject, "OncePerDay").SetActive(type == GiftPackType.Sale);

        int titleGroupX = 30;
        giftpacktype = type;
                switch(giftpacktype){
                case GiftPackType.Sale:
                    // Only the sale pack shifts TitleGroup 30 units on x; every other type resets
                    // it to zero.
                    GameObjectVisitor.FindChild(this.gameObject, "TitleGroup").transform.localPosition = new Vector3(titleGroupX, 0f, 0f);
                    UpdateItems(saleContent);
                    UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"BuyButton")).onClick = OnClickBuySalePack;
                    break;
                case GiftPackType.Skill:
                    GameObjectVisitor.FindChild(this.gameObject, "TitleGroup").transform.localPosition = Vector3.zero;
                    UpdateItems(skillContent);
                    UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"BuyButton")).onClick = OnClickBuySkillPack;

                    break;
                case GiftPackType.Character:
                    GameObjectVisitor.FindChild(this.gameObject, "TitleGroup").transform.localPosition = Vector3.zero;
                    UpdateItems(characterContent);
                    UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"BuyButton")).onClick = OnClickBuyCharacterPack;
                    break;
                case GiftPackType.Resource:
                    GameObjectVisitor.FindChild(this.gameObject, "TitleGroup").transform.localPosition = Vector3.zero;
                    UpdateItems(resourceContent);
                    UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject,"BuyButton")).onClick = OnClickBuyResourcePack;
                    break;
                }

        callback = cb;
    }

    /// <summary>
    /// Fills slots icon1..icon4 in dictionary order. Keys found in ConfigManager.icondict use
    /// uiAtlas with the mapped sprite and hide "decorate". Any other key goes through int.Parse as
    /// an item id, uses iconAtlas and the item's icon, and shows "decorate" when the item is a
    /// fragment. A non-numeric key missing from icondict makes int.Parse throw.
    /// </summary>
    void UpdateItems(string content)
    {
        Dictionary<string, string> dict = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, string>>(content);
        int index = 1;

        foreach (KeyValuePair<string, string> item in dict)
        {
            // Entries past the fourth are dropped. This return skips hiding slots and
            // repositioning the group, so those steps run only when there are four or fewer
            // entries.
            if (index > 4)
            {
                return;
            }

            GameObject itemGO = GameObjectVisitor.FindChild(this.gameObject, "icon" + index.ToString());
            itemGO.SetActive(true);
            UISprite sp = itemGO.GetComponent<UISprite>();
            if (ConfigManager.instance.icondict.ContainsKey(item.Key))
            {
                sp.atlas = uiAtlas;
                sp.spriteName = ConfigManager.instance.icondict[item.Key];
                GameObjectVisitor.FindChild(itemGO, "decorate").SetActive(false);

            }
            else
            {
                sp.atlas = iconAtlas;

                PELVELIAItemConfig pelveliaItemConfig = ConfigManager.instance.GetItemConfigByItemID(int.Parse(item.Key));
                GameObjectVisitor.FindChild(itemGO, "decorate").SetActive(pelveliaItemConfig.IsFragment());

                sp.spriteName = pelveliaItemConfig.icon;
            }

            GameObjectVisitor.FindChild(itemGO, "value" + index).GetComponent<UILabel>().text = item.Value;

            index++;
        }

        // Hides the slots that were not filled: with two entries, index ends at 3, so icon3 and
        // icon4 are hidden.
        for (; index <= 4; index++)
        {
            GameObjectVisitor.FindChild(this.gameObject, "icon" + index.ToString()).SetActive(false);
        }

        // Shifts the row by entry count: 340 - 85 * count gives 170 for two entries, 85 for three
        // and 0 for four.
        GameObjectVisitor.FindChild(this.gameObject, "iconGroup").transform.localPosition = new Vector3(340 - 85 * dict.Count, 0f, 0f);
    }

    //可以自己调用这个函数显示礼包
    public void ShowCurrentGiftPack(Action cb)
    {
        //经过累充以后就不再弹出礼包
        if (packProgress == 4)
        {
            // Progress 4 hides the panel and returns without storing or calling cb.
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.BuyGiftPackPanel, false);
            return;
        }

        float cost = 0;
        string title = string.Empty;

        // Progress values 0 to 3 equal the GiftPackType values, so the cast below selects the pack
        // of the same kind. Costs 1, 18, 30 and 6 go into the PAYCOST text. Any other value leaves
        // the title empty and the cost at 0.
        switch (packProgress)
        {
            case 0:
                title = ConfigManager.instance.GetMessageByKey("GIFTPACK_SALE");
                UpdateItems(saleContent);
                cost = 1;
                break;
            case 1:
                title = ConfigManager.instance.GetMessageByKey("GIFTPACK_SKILL");
                UpdateItems(skillContent);
                cost = 18;
                break;
            case 2:
                title = ConfigManager.instance.GetMessageByKey("GIFTPACK_CHARACTER");
                UpdateItems(characterContent);
                cost = 30;
                break;
            case 3:
                title = ConfigManager.instance.GetMessageByKey("GIFTPACK_RESOURCE");
                UpdateItems(resourceContent);
                cost = 6;
                break;
        }

        ShowGiftPack((GiftPackType)packProgress, title, cost, cb);
    }

    /// <summary>
    /// The sale pack makes no payment or server request here; it only closes and runs the callback.
    /// </summary>
    void OnClickBuySalePack(GameObject go)
    {
        OnClickClose(go);
        callback();
    }

    void OnClickBuySkillPack(GameObject go)
    {
        // The close and callback below run after Pay returns, whatever the payment result. Only a
        // result of "0" advances progress and posts the purchase.
        UnicomBehavior.Pay(UnicomBehavior.PaySMSType.SkillGiftPack, (string result) =>
        {
            if (result == "0")
            {
                // The next step is read from the PlayerPrefs copy rather than the static field.
                // For example, a stored 1 becomes 2, and a stored 3 becomes 4, which
                // UpdatePackProgress wraps to 1.
                UpdatePackProgress(PlayerPrefs.GetInt("packProgress") + 1);
                ActionParamPurchaseResourceByMoney param = new ActionParamPurchaseResourceByMoney();
                param.money = ispconfig.skillpack;
                param.itemlist = skillContent;
                MainUIManager.instance.ShowIndicatorPanel(true);
                // The indicator is hidden for every status, and a non-zero status applies nothing.
                // On success the reward panel shows getskills from the current draw, inventory is
                // replaced from the blob, and a new skill set is drawn for the next offer.
                NetClient.instance.Post<PELVELIAUserBlob>(param, (int status, PELVELIAUserBlob ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                    {
                        return;
                    }
                    MainUIManager.instance.ShowItemRewardPanel(getskills);
                    UserData.instance.viplevel = ret.viplevel;
                    UserData.instance.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                    UpdateSkillGift();
                });
            }
        });
        OnClickClose(go);
        callback();
    }

    void OnClickBuyCharacterPack(GameObject go)
    {
        UnicomBehavior.Pay(UnicomBehavior.PaySMSType.CharacterGiftPack, (string result) =>
        {
            if (result == "0")
            {
                UpdatePackProgress(PlayerPrefs.GetInt("packProgress") + 1);
                ActionParamPurchaseResourceByMoney param = new ActionParamPurchaseResourceByMoney();
                // Parsed again from the config at payment time. warriorcoin is sent as its own
                // field, and only item 2001 goes in itemlist.
                characterpackdict = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, int>>(ispconfig.characterpackcontent);
                param.money = ispconfig.characterpack;
                param.warriorcoin = characterpackdict["warriorcoin"];
                param.itemlist = "{\"2001\":" + characterpackdict["2001"] + "}";
                MainUIManager.instance.ShowIndicatorPanel(true);
                NetClient.instance.Post<PELVELIAUserBlob>(param, (int status, PELVELIAUserBlob ret) =>
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    if (status != 0)
                    {
                        return;
                    }
                    UserData.instance.viplevel = ret.viplevel;
                    UserData.instance.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
                    // warriorcoin is added locally from the config amount, not read from the
                    // returned blob.
                    UserData.instance.warriorcoin += characterpackdict["warriorcoin"];
                    MainUIManager.instance.ShowItemRewardPanel(new string[] { "warriorcoin", characterpackdict["warriorcoin"].ToString(), "2001", characterpackdict["2001"].ToString() });
                });
            }
        });
        OnClickClose(go);
        callback();
    }

    void OnClickBuyResourcePack(GameObject go)
    {
        // At 500 energy or more the pack is refused with the ENERGY_MAX tooltip. The panel closes
        // without running the callback.
        if (UserData.instance.energy >= 500)
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ENERGY_MAX"));
            OnClickClose(go);
            return;
        }

        UnicomBehavior.Pay(UnicomBehavior.PaySMSType.ResourceGiftPack, (string result) =>
        {
            if (result == "0")
            {
                UpdatePackProgress(PlayerPrefs.GetInt("packProgress") + 1);
                ActionParamPurchaseResourceByMoney param = new ActionParamPurchaseResourceByMoney();
                param.money = ispconfig.resourcepack;
                // These fixed amounts match resourceContent and the reward panel strings below, so
                // the amount shown and the amount granted stay equal only while all three agree.
                param.coin = 100000;
                param.skillpoint = 10000;
                param.energy = 50;
                // Unlike the skill and character packs, this request shows no indicator panel.
                NetClient.instance.Post<PELVELIAUserBlob>(param, (int status, PELVELIAUserBlob ret) =>
                {
                    if (status != 0)
                    {
                        return;
                    }
                    UserData.instance.viplevel = ret.viplevel;
                    UserData.instance.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
                    UserData.instance.UpdateData(UserData.UpdateType.SkillPoint, ret.skillpoint, true);
                    UserData.instance.UpdateData(UserData.UpdateType.Energy, ret.energy, true);
                    MainUIManager.instance.ShowItemRewardPanel(new string[] { "coin", "100000", "skillpoint", "10000", "energy", "50" });
                });
            }
        });
        OnClickClose(go);
        callback();
    }

    //玩家点击购买
    public void UpdatePackProgress(int progress)
    {
        // Values 4 and 0 both map to 1, and other values are kept. After the resource pack (3
        // becomes 4) the cycle restarts at the skill pack, so this path never returns to the sale
        // pack.
        packProgress = progress == 4 || progress == 0 ? 1 : progress;

        //本地存档
        PlayerPrefs.SetInt("packProgress", packProgress);
    }

    /// <summary>
    /// Static, so it is shared by all instances. It stays -1 unless Awake finds mainPopupPack or
    /// UpdatePackProgress runs.
    /// </summary>
    static int packProgress = -1;    //礼包档次

    bool bFirstOpen = true;

    /// <summary>
    /// Redraws skillContent and, as a side effect, getskills, so the offered items and the reward
    /// list shown after purchase come from the same draw.
    /// </summary>
    void UpdateSkillGift()
    {
        skillContent = GetSkillGiftContent();
    }

    /// <summary>
    /// Flat key/amount pairs from the latest skill draw, for ShowItemRewardPanel.
    /// </summary>
    string[] getskills;
    string GetSkillGiftContent() //统计战棋袋获得的装备技能
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        int dictNum = 0;

        // Each pass takes the num of the first row of quality 2, 3 and 4 as how many distinct item
        // ids to draw from that group, rejecting ids already chosen. The outer loop repeats only
        // while fewer than four entries exist. For example, nums of 2, 1 and 1 give four entries
        // in one pass. More than four can result, and UpdateItems shows only the first four.
        while (dictNum < 4)
        {
            List<PELVELIASkillGift> skillList = GetSkillGiftQuality(2);
            int i = skillList[0].num;
            int k = 0;
            while (k < i)
            {
                int j = Random.Range(0, skillList.Count);
                if (!dict.ContainsKey(skillList[j].itemid.ToString()))
                {
                    dict.Add(skillList[j].itemid.ToString(), skillList[j].dropNum.ToString());
                    dictNum++;
                    k++;
                }
            }
            skillList = GetSkillGiftQuality(3);
            int l = skillList[0].num;
            int m = 0;
            while (m < l)
            {
                int n = Random.Range(0, skillList.Count);
                if (!dict.ContainsKey(skillList[n].itemid.ToString()))
                {
                    dict.Add(skillList[n].itemid.ToString(), skillList[n].dropNum.ToString());
                    dictNum++;
                    m++;
                }
            }
            skillList = GetSkillGiftQuality(4);
            int o = skillList[0].num;
            int p = 0;
            while (p < o)
            {
                int q = Random.Range(0, skillList.Count);
                if (!dict.ContainsKey(skillList[q].itemid.ToString()))
                {
                    dict.Add(skillList[q].itemid.ToString(), skillList[q].dropNum.ToString());
                    dictNum++;
                    p++;
                }
            }
        }

        // Flattens the dictionary into alternating key and value, so {"a":"5","b":"3"} becomes
        // ["a","5","b","3"].
        getskills = new string[dict.Count * 2];               
        int index = 0;
        foreach (KeyValuePair<string, string> keyValuePair in dict)
        {
            getskills[index] = keyValuePair.Key;
            getskills[index + 1] = keyValuePair.Value;
            index += 2;
        }  

        // Values were added as strings, so the JSON holds quoted amounts.
        return JsonFx.Json.JsonWriter.Serialize(dict);
    }

    PELVELIASkillGift[] skillGiftList;
    /// <summary>
    /// Loads Data/skillgift on the first call and caches it, then returns the rows whose quality
    /// equals i, in file order. An empty result makes the skillList[0] reads in GetSkillGiftContent
    /// throw.
    /// </summary>
    List<PELVELIASkillGift> GetSkillGiftQuality(int i)
    {
        List<PELVELIASkillGift> temp = new List<PELVELIASkillGift>();

        if (skillGiftList == null)
        {
            skillGiftList = ReadFileTool.AddressToClasses<PELVELIASkillGift>("Data/skillgift");
        }

        foreach (PELVELIASkillGift skillgift in skillGiftList)
        {
            if (skillgift.quality == i)
            {
                temp.Add(skillgift);
            }
        }

        return temp;
    }

    //礼包回调函数
    private Action callback;
}
