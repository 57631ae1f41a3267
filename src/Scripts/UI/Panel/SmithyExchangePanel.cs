/*
 * Lists equipment that can be built from fragments and shows details of the selected piece, on top
 * of InventoryPanel's grid filling. UpdateItemDict turns every exchangeable equipment entry into
 * an ExchangeItemInfo holding the player's fragment count, sorted so complete sets come first.
 * refreshItem draws each row and names it with its list index, and onItemClick reads that index
 * back into selectindex for updateItemInfo. The confirm button builds the selected equipment and
 * rebuilds the list; the other button opens the panel for getting fragments. Two arrow buttons
 * move the scroll view one row at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class SmithyExchangePanel : InventoryPanel
{
    /// <summary>
    /// Index into itemlist of the selected row; -1 means nothing is selected, and updateItemInfo
    /// then does nothing.
    /// </summary>
    private int selectindex = -1;
    /// <summary>
    /// Counts refreshItem calls since the panel was last disabled, and scrollviewXia uses it as the
    /// row count.
    /// </summary>
    private int ciShu = 0;
    private struct ExchangeItemInfo
    {
        public int itemid;
        public string icon;
        public string name;
        public string itemname;
        public int rate;
        public int itemcount;
        public int need;
        public int itemquality;
        public string desc;
        public int defensetype;
        public float defensevalue;
        public int effecttype;
        public float effectvalue;
    }

    List<ExchangeItemInfo> itemlist = new List<ExchangeItemInfo>();

    private GameObject icon;
    private UILabel intro;
    /// <summary>
    /// Scroll step: 0 is the top, and each press of the down arrow subtracts 1.
    /// </summary>
    int _index = 0;
    private UILabel defenseType;
    private UILabel defenseValue;
    private UILabel effectType;
    private UILabel effectValue;
    private UILabel rateValue;

    private GameObject seShallow;

    private GameObject compositebutton;
    private GameObject getfragmentbutton;

    private PELVELIAEquipConfig equip;


    void Awake()
    {
        scrollView = GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>();
        grid = MonoBehaviourVisitor.FindChild(scrollView, "Grid").GetComponent<UIGrid>();
        icon = GameObjectVisitor.FindChild(gameObject, "Icon");
        UIHelper.AddIconPrefab(icon, true);
        intro = GameObjectVisitor.FindChild(gameObject, "Intro").GetComponent<UILabel>();
        defenseType = GameObjectVisitor.FindChild(gameObject, "EC_Str_defenseType").GetComponent<UILabel>();
        defenseValue = GameObjectVisitor.FindChild(gameObject, "EC_Str_defenseValue").GetComponent<UILabel>();
        effectType = GameObjectVisitor.FindChild(gameObject, "EC_Str_effectType").GetComponent<UILabel>();
        effectValue = GameObjectVisitor.FindChild(gameObject, "EC_Str_effectValue").GetComponent<UILabel>();
        rateValue = GameObjectVisitor.FindChild(gameObject, "EC_Str_rateValue").GetComponent<UILabel>();

        compositebutton = GameObjectVisitor.FindChild(gameObject, "Btn_ConfirmExchange");
        UIEventListener.Get(compositebutton).onClick = OnConfirmCompositeButtonClicked;

        getfragmentbutton = GameObjectVisitor.FindChild(gameObject, "Btn_GetFragment");
        UIEventListener.Get(getfragmentbutton).onClick = OnGetFromClicked;

        prefabName = "UI/SmithyItem";
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
    }

    void scrollviewShang(GameObject go)
    {
        // At the top row there is nothing further to move.
        if (_index >= 0)
        {
            return;
        }
        _index++;
        // Springs the panel to y = -_index * 250 + 184, one 250-unit row per step; for example,
        // _index -2 gives 684.
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -_index * 250 + 184, 0), 5);
    }

    void scrollviewXia(GameObject go)
    {
        // The lowest index is -(ciShu - 3), which keeps the last three rows in view; with 7 rows
        // it stops at -4.
        if (_index <= -(ciShu - 3))
        {
            return;
        }
        _index--;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -_index * 250 + 184, 0), 5);
    }

    void OnDisable()
    {
        ciShu = 0;
    }

    void OnEnable()
    {
        UpdateItem();
    }

    protected override void updateItemInfo()
    {
        if (selectindex == -1)
        {
            return;
        }
        ExchangeItemInfo info = itemlist[selectindex];
        intro.text = info.desc;
        UIHelper.UpdateIconPrefab(icon, info.icon, false, false, info.itemquality);
        // The type numbers are appended to the message-key prefixes to fetch localized names.
        defenseType.text = ConfigManager.instance.GetMessageByKey(EQUIP_DEFENSE_TYPE + info.defensetype) + ": ";
        defenseValue.text = info.defensevalue.ToString();
        effectType.text = ConfigManager.instance.GetMessageByKey(EQUIP_EFFECT_TYPE + info.effecttype) + ": ";
        effectValue.text = info.effectvalue.ToString();
        rateValue.text = info.rate.ToString();
        // Exactly one of the two buttons shows: build when the owned fragments reach the need,
        // otherwise the button for getting more.
        compositebutton.SetActive(info.itemcount >= info.need);
        getfragmentbutton.SetActive(info.itemcount < info.need);
    }

    protected override void onItemClick(GameObject go)
    {
        // refreshItem set the row's name to its list index.
        selectindex = int.Parse(go.name);
        updateItemInfo();
    }

    protected override void UpdateItemDict()
    {
        itemDict = ConfigManager.instance.GetAllExchangeEquip();
        itemlist.Clear();
        foreach (KeyValuePair<string, int> kvp in itemDict)
        {
            ExchangeItemInfo itemInfo = new ExchangeItemInfo();
            string key = kvp.Key;
            itemInfo.name = key.ToString();
            PELVELIAEquipConfig equipConfig = ConfigManager.instance.GetEquipConfigByInventoryKey(key);
            // The fragment item is looked up at the equipment id minus one, and its owned count
            // and fragnum become itemcount and need.
            PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByItemID(equipConfig.equipid - 1);
            itemInfo.itemid = itemConfig.id;
            itemInfo.itemcount = UserData.instance.inventory.GetItemCount(itemConfig.id.ToString());
            itemInfo.need = itemConfig.fragnum;
            itemInfo.icon = itemConfig.icon;
            itemInfo.rate = equipConfig.rate;
            itemInfo.itemname = equipConfig.name;
            itemInfo.itemquality = itemConfig.quality;
            itemInfo.desc = itemConfig.desc;
            itemInfo.effecttype = (int)equipConfig.effecttype;
            itemInfo.effectvalue = equipConfig.effectvalue;
            itemInfo.defensetype = (int)equipConfig.defensetype;
            itemInfo.defensevalue = equipConfig.defensevalue;
            itemlist.Add(itemInfo);
        }
        // Rows with a full fragment set sort first, and ties are ordered by inventory key; for
        // example, 12/10 sorts ahead of 4/10 whatever the keys.
        itemlist.Sort((x, y) =>
        {
            //返回1交换,返回-1不交换
            if (x.itemcount >= x.need && y.itemcount < y.need)
            {
                return -1;
            }

            if (x.itemcount < x.need && y.itemcount >= y.need)
            {
                return 1;
            }
            return x.name.CompareTo(y.name);
        });
    }

    protected override void refreshItem(GameObject go, int index)
    {
        ciShu++;
        ExchangeItemInfo itemInfo = itemlist[index];
        go.name = index.ToString();
        GameObjectVisitor.FindChild(go, "Name").GetComponent<UILabel>().text = itemInfo.itemname;
        // Only the selected row's toggle is on.
        go.GetComponent<UIToggle>().value = (index == selectindex);
        int itemcount = itemInfo.itemcount;
        int need = itemInfo.need;
        GameObjectVisitor.FindChild(go, "fragment").GetComponent<UILabel>().text = itemcount.ToString() + "/" + need;
        UIHelper.UpdateIconPrefab(GameObjectVisitor.FindChild(go, "EquipIcon"), itemInfo.icon, false, false, itemInfo.itemquality); 
        GameObjectVisitor.FindChild(go, "Lv").SetActive(false); 
        GameObjectVisitor.FindChild(go, "fragment").SetActive(true);

        UIEventListener.Get(go).onClick = onItemClick;
    }

    private void OnGetFromClicked(GameObject go)
    {
        PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByItemID(itemlist[selectindex].itemid);
        GameObject getFromPanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GetFromPanel, true);
        getFromPanel.GetComponent<GetFromPanel>().GetEquipment(itemConfig);
    }

    private void OnConfirmCompositeButtonClicked(GameObject go)
    {
        PELVELIAItemConfig itemConfig = ConfigManager.instance.GetItemConfigByItemID(itemlist[selectindex].itemid);
        // Passes the fragment item id plus one. The callback rebuilds the list and refreshes the
        // indicator on SmithyPanel.
        EquipManager.instance.Composite(itemConfig.id + 1,
            () => {
                // Update Selected Equip
                UpdateItem();
                MainUIManager.instance.GetPanel(MainUIManager.PanelName.SmithyPanel, true).GetComponent<SmithyPanel>().UpdateIndicator();
            }
            );
    }

    protected override void setDefaultSelectItem()
    {
        // An existing selection is kept; only when nothing is selected and the list is non-empty
        // is the first row picked.
        if (itemlist.Count == 0 || selectindex != -1)
        {
            return;
        }
        selectindex = 0;
        updateItemInfo();
    }

}
