/*
 * Shows a grid of items that can be bought with soul stones, filtered by quality, along with a
 * countdown to the next daily refresh. Enabling the panel fetches a map of item id to cost from
 * the server, and UpdateItems rebuilds the grid from it. Clicking an item checks the price on its
 * Cost label against the balance, keeps the id in currentitem and opens a confirm panel. That
 * panel's callback posts the exchange, refreshes user data and fetches the list again. Two buttons
 * step the scroll view, limited by the item count from the last rebuild.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ShopSkillRecycle : MonoBehaviour
{
    /// <summary>
    /// Item id as key; the value is either a cost or "cost@count".
    /// </summary>
    private Dictionary<string, string> itemdict = new Dictionary<string, string>();
    /// <summary>
    /// Id of the item picked in OnClickItem, read later by OnConfirmBuy.
    /// </summary>
    private string currentitem;
    private ItemQuality curentquality;
    private DateTime refreshtime;
    private UILabel refreshtimelabel;
    private GameObject scrollView;
    /// <summary>
    /// Number of items placed by the last UpdateItems; it bounds scrolling and is reset to 0 when
    /// the panel is disabled.
    /// </summary>
    private int ciShu;
    /// <summary>
    /// Scroll step: 0 is the top and each step down subtracts one, so it is never positive.
    /// </summary>
    private int _index;

    enum ItemQuality
    {
        All = 0,
        Green = 1,
        Blue = 2,
        Purple = 3,
        Gold = 4,
    }

    void Awake()
    {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "All")).onClick = OnClickAll;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Green")).onClick = OnClickGreen;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Blue")).onClick = OnClickBlue;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Purple")).onClick = OnClickPurple;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Gold")).onClick = OnClickGold;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_GetSoulStone")).onClick = OnClickGotoSkillRecycle;
        scrollView = GameObjectVisitor.FindChild(gameObject, "ScrollView");
        DateTime now = DateTime.Now;
        // The deadline starts at 23:59:59 today in local time; UpdateTimeCounter moves it forward
        // once it passes.
        refreshtime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
    }

    void scrollviewShang(GameObject go)
    {
        if (_index >= 0)
            return;
        _index++;
        // The target y is -_index*390-65, so step -1 gives y 325 and step -3 gives y 1105.
        SpringPanel.Begin(scrollView.gameObject, new Vector3(240, -_index * 390 - 65, 0), 5);
    }
    void scrollviewXia(GameObject go)
    {
        // Scrolling down stops once _index reaches -(ciShu/4) and is blocked entirely when ciShu/4
        // is 2 or less. With 14 items, 14/4 is 3, so _index can go to 0, -1, -2 and -3 but no
        // further; with 11 items, 11/4 is 2, so there is no scrolling down.
        if (_index <= -(ciShu / 4) || ciShu/4 <= 2)
            return;
        _index--;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(240, -_index * 390 - 65, 0), 5);
    }


	void Start()
	{
	}

	void Update()
	{
	}

    void OnEnable()
    {
        ActionParamGetExchangeSkillItems actionParam = new ActionParamGetExchangeSkillItems();
        MainUIManager.instance.ShowIndicatorPanel(true);
        NetClient.instance.Post<string>(actionParam, (success, ret) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            // On a failed request the previous list and grid stay as they are.
            if (success != 0)
            {
                return;
            }
            itemdict = JsonReader.Deserialize<Dictionary<string, string>>(ret);
            UpdateItems();
        });
        MainUIManager.instance.ShowMenu(false);
        GameObjectVisitor.FindChild(gameObject, "CurrencyCount").GetComponent<UILabel>().text = UserData.instance.soulstone.ToString();
        // The countdown is drawn at once and then every second.
        InvokeRepeating("UpdateTimeCounter", 0, 1);
    }

    void OnDisable()
    {
        ciShu = 0;
        MainUIManager.instance.ShowMenu(true);
    }

    /// <summary>
    /// Clears the grid and adds one ShopItem for each entry whose configured quality matches the
    /// filter; All (0) skips the check and shows every entry.
    /// </summary>
    void UpdateItems()
    {
        UIGrid grid = GameObjectVisitor.FindChild(gameObject, "Grid").GetComponent<UIGrid>();
        GameObjectVisitor.RemoveAllChildren(grid.gameObject);
        var configManager = ConfigManager.instance;
        int count = 0;
        ciShu = 0;
        foreach (KeyValuePair<string, string> item in itemdict)
        {
            var config = configManager.GetItemConfigByItemID(int.Parse(item.Key));
            if (curentquality != 0 && config.quality != (int)curentquality)
                continue;
            GameObject obj = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/ShopItem"));
            grid.AddChild(obj.transform);
            count++;
            ciShu++;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            UIEventListener.Get(obj).onClick = OnClickItem;
            // The name "quality@id" drives both the sort below and the id lookup in OnClickItem.
            obj.name = string.Join("@", new string[] { config.quality.ToString(), item.Key });
            GameObjectVisitor.FindChild(obj, "Name").GetComponent<UILabel>().text = config.name;
            GameObject icon = GameObjectVisitor.FindChild(obj, "Icon");
            if (icon.transform.childCount == 0)
            {
                UIHelper.AddIconPrefab(icon, true);
            }
            UIHelper.UpdateIconPrefab(icon, config.icon, true, false, config.quality);
            // Items already bought show the already-bought message in place of a cost, which
            // OnClickItem later checks for; their Count label keeps whatever the prefab holds.
            if (UserData.instance.purchasecount.ContainsKey("skillexchange-" + item.Key))
            {
                GameObjectVisitor.FindChild(obj, "Cost").GetComponent<UILabel>().text = configManager.GetMessageByKey("PURCHASE_ALREADY_BUY");
            }
            else if (item.Value.Contains("@"))
            {
                // For "200@3" the cost label shows 200 and the count label shows 3.
                string[] costs = item.Value.Split('@');
                GameObjectVisitor.FindChild(obj, "Cost").GetComponent<UILabel>().text = costs[0];
                GameObjectVisitor.FindChild(obj, "Count").GetComponent<UILabel>().text = costs[1];
            }
            else
            {
                GameObjectVisitor.FindChild(obj, "Cost").GetComponent<UILabel>().text = item.Value;
                GameObjectVisitor.FindChild(obj, "Count").GetComponent<UILabel>().text = "1";
            }
        }
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = delegate(Transform x, Transform y)
        {
            // Sorts names in descending string order, so higher quality prefixes come first; ids
            // within one quality compare as text, so "3@90" comes before "3@1205".
            return y.name.CompareTo(x.name);
        };
        grid.repositionNow = true;
        GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>().ResetPosition();
    }

    void OnClickItem(GameObject button)
    {
        string cost = GameObjectVisitor.FindChild(button, "Cost").GetComponent<UILabel>().text;
        // Both the price and the bought state come from the Cost label, not from itemdict.
        if (cost == ConfigManager.instance.GetMessageByKey("PURCHASE_ALREADY_BUY"))
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("BUYCHANCE_LIMIT"));
            return;
        }
        // With a cost label of 200 and a balance of 150 soul stones, the click stops here with a
        // tooltip.
        if (UserData.instance.soulstone < int.Parse(cost))
        {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOT_ENOUGH_SOULSTONE"));
            return;
        }
        this.currentitem = button.name.Split('@')[1];
        int id = int.Parse(this.currentitem);
        GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.ConfirmExchangePanel, true);
        string count = GameObjectVisitor.FindChild(button, "Count").GetComponent<UILabel>().text;
        panel.GetComponent<ConfirmExchangePanel>().UpdateData("icon_soulstone", cost, id, count, this.OnConfirmBuy);
    }

    void OnConfirmBuy()
    {
        ActionParamExchangeSkillItem actionParam = new ActionParamExchangeSkillItem();
        actionParam.itemid = this.currentitem;
        MainUIManager.instance.ShowIndicatorPanel(true);
        // The busy indicator stays shown across the exchange and the follow-up list request. It is
        // hidden on either failure, or after the grid is rebuilt.
        NetClient.instance.Post<PELVELIAExchangeResult>(actionParam, delegate(int success, PELVELIAExchangeResult ret)
        {
            if (success != 0)
            {
                MainUIManager.instance.ShowIndicatorPanel(false);
                return;
            }
            // Purchase counts are updated before the rebuild so that UpdateItems marks the item
            // just bought.
            UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount, ret.purchasecount);
            UserData.instance.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            UserData.instance.UpdateData(UserData.UpdateType.SoulStone, ret.soulstone, true);
            GameObjectVisitor.FindChild(gameObject, "CurrencyCount").GetComponent<UILabel>().text = ret.soulstone.ToString();
            ActionParamGetExchangeSkillItems actionParam2 = new ActionParamGetExchangeSkillItems();
            NetClient.instance.Post<string>(actionParam2, delegate(int status, string rret)
            {
                if (status != 0)
                {
                    MainUIManager.instance.ShowIndicatorPanel(false);
                    return;
                }
                itemdict = JsonReader.Deserialize<Dictionary<string, string>>(rret);
                UpdateItems();
                MainUIManager.instance.ShowIndicatorPanel(false);
            });
        });
    }

    void OnClickAll(GameObject go)
    {
        curentquality = ItemQuality.All;
        // OnEnable is called directly, so changing the filter fetches the list from the server
        // again instead of filtering the current grid.
        OnEnable();
    }

    void OnClickGreen(GameObject go)
    {
        curentquality = ItemQuality.Green;
        OnEnable();
    }

    void OnClickBlue(GameObject go)
    {
        curentquality = ItemQuality.Blue;
        OnEnable();
    }

    void OnClickPurple(GameObject go)
    {
        curentquality = ItemQuality.Purple;
        OnEnable();
    }

    void OnClickGold(GameObject go)
    {
        curentquality = ItemQuality.Gold;
        OnEnable();
    }

    void UpdateTimeCounter()
    {
        if (refreshtimelabel == null)
        { 
            refreshtimelabel = GameObjectVisitor.FindChild(gameObject, "RefreshTimeCount").GetComponent<UILabel>();
        }
        // If the panel stays open past the deadline, even for several days, the deadline moves
        // forward whole days until it lies in the future again.
        while (refreshtime < DateTime.Now)
        {
            refreshtime = refreshtime.AddDays(1);
        }
        // The remaining time plus serverclientdaltatime ticks becomes a DateTime printed as a
        // clock, so 3 h 5 min 10 s left shows as 03:05:10.
        refreshtimelabel.text = new DateTime((refreshtime - DateTime.Now).Ticks + UserData.instance.serverclientdaltatime).ToString("HH:mm:ss");
    }

    void OnClickGotoSkillRecycle(GameObject go)
    {
        GameObject panel = MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.SkillPanel, true);
        panel.GetComponent<SkillPanelHandler>().SetSlotType(SkillPanelHandler.SlotType.Decompose);
    }
}
