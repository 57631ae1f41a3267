/*
 * Lists the skill items in the inventory whose skill id matches a top-level skill derived from the
 * player's active skills, and lets the player decompose them. UpdateItemDict fills itemDict,
 * refreshItem fills each grid entry from it by position and counts the entries in ciShu, and
 * clicking an entry sets currentItem and opens the recycle sub-panel through updateItemInfo. The
 * plus and minus buttons change iDecomposeAmount while held, keeping it between 1 and the owned
 * count, and UpdateDecomposeInfo shows that amount times the configured decompose count. Decompose
 * and DecomposeAll each take a callback that refreshes the sub-panel and then rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SkillDecomposeHandler:InventoryPanel {
    private GameObject skillRecyclePanel;
    private GameObject plsButton;
    private GameObject minsButton;
    private GameObject exchangeButton;
    private GameObject exchangeShopButton;


    private UISprite icon;
    private UILabel lName;
    private UILabel amount;
    private UILabel decomposeAmount;
    private UILabel getAmount;
    private PELVELIAEquipConfig equip;
    /// <summary>
    /// Number of the current item chosen to decompose; updateItemInfo resets it to the owned count,
    /// and the buttons keep it between 1 and that count.
    /// </summary>
    private int iDecomposeAmount;

    /// <summary>
    /// Incremented once per entry in refreshItem and reset in OnDisable; the scroll-down button
    /// divides it by 5 to bound how far it can page.
    /// </summary>
    private int ciShu;
    /// <summary>
    /// Page offset of the scroll view: 0 at the top and negative as it pages down, each step moving
    /// the target by 400 units.
    /// </summary>
    private int index;


    // Use this for initialization
    void Awake() {
        prefabName = "UI/SkillItem";
        this.scrollView = GameObjectVisitor.FindChild(this.gameObject, "ScrollView").GetComponent<UIScrollView>();
        this.grid = MonoBehaviourVisitor.FindChild(this.scrollView, "Grid").GetComponent<UIGrid>();
        this.icon = GameObjectVisitor.FindChild(this.gameObject, "segmentBack").GetComponent<UISprite>();
        this.lName = GameObjectVisitor.FindChild(this.gameObject, "Name").GetComponent<UILabel>();
        this.amount = GameObjectVisitor.FindChild(this.gameObject, "Amount").GetComponent<UILabel>();
        this.decomposeAmount = GameObjectVisitor.FindChild(this.gameObject, "DecomposeAmount").GetComponent<UILabel>();
        this.getAmount = GameObjectVisitor.FindChild(this.gameObject, "GetAmount").GetComponent<UILabel>();
        this.skillRecyclePanel = GameObjectVisitor.FindChild(this.gameObject, "SKRPanel");
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
    }
    /// <summary>
    /// Pages up one step unless already at the top; the spring target y is -index*400 - 157, so
    /// index -1 gives 243 and index 0 gives -157.
    /// </summary>
    void scrollviewShang(GameObject go) {
        if (index >= 0)
            return;
        index++;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -index * 400 + -157, 0), 5);
    }
    void scrollviewXia(GameObject go) {
        // Stops at index -(ciShu/5), and never pages when ciShu/5 is 2 or less; with 17 entries
        // ciShu/5 is 3 by integer division, so index can go down to -3.
        if (index <= -(ciShu / 5) || ciShu / 5 <= 2)
            return;
        index--;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(0, -index * 400 + -157, 0), 5);
    }
    // Use this for initialization
    void Start() {
        Debug.Log("SkillDecompose Handler------------------");
        plsButton = GameObjectVisitor.FindChild(skillRecyclePanel, "plusBtn");
        UIEventListener.Get(plsButton).onPress = new UIEventListener.BoolDelegate(onPlusPressed);
        minsButton = GameObjectVisitor.FindChild(skillRecyclePanel, "minusBtn");
        UIEventListener.Get(minsButton).onPress = new UIEventListener.BoolDelegate(onMinusPressed);

        exchangeButton = GameObjectVisitor.FindChild(skillRecyclePanel, "ExchangeBtn");
        UIEventListener.Get(exchangeButton).onClick = onExchangeClicked;
        exchangeShopButton = GameObjectVisitor.FindChild(gameObject, "ExchangeShopBtn");
        UIEventListener.Get(exchangeShopButton).onClick = onExchangeShopClicked;
        UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "DecomposeAllBtn")).onClick = onDecomposeAll;    /// added for batch decompose.
        UIEventListener.Get(GameObjectVisitor.FindChild(skillRecyclePanel, "SKRShallow")).onClick = onSKRShallowClicked;

    }
    void Update() {
        // Refreshes the soul stone label from UserData every frame, finding the child by name each
        // time.
        GameObjectVisitor.FindChild(gameObject, "soulStoneAmount").GetComponent<UILabel>().text = UserData.instance.soulstone.ToString();
    }

    void OnEnable() {
        // Rebuilds the list and hides the main menu each time the panel is shown; OnDisable brings
        // the menu back and closes the sub-panel.
        UpdateItem();
        MainUIManager.instance.ShowMenu(false);

    }
    void OnDisable() {
        skillRecyclePanel.SetActive(false);
        MainUIManager.instance.ShowMenu(true);
        // refreshItem only ever increments this, so it must be cleared here for the next rebuild
        // to count from zero.
        ciShu = 0;
    }
    void UpdateDecomposeAmountAdd() {
        // Called repeatedly while plus is held, and stops growing at the owned count.
        iDecomposeAmount = Mathf.Min(iDecomposeAmount + 1, UserData.instance.inventory.GetItemCount(currentItem));
        UpdateDecomposeInfo();
    }
    void UpdateDecomposeAmountMinus() {
        // A held minus never goes below 1; at 1 it only refreshes the labels.
        if (iDecomposeAmount == 1) {
            UpdateDecomposeInfo();
            return;
        }
        iDecomposeAmount = Mathf.Min(iDecomposeAmount - 1, UserData.instance.inventory.GetItemCount(currentItem));
        UpdateDecomposeInfo();
    }
   
    void onPlusPressed(GameObject go, bool isPress) {
        // The repeat interval is 1/count seconds with a floor of 0.03, so 10 owned gives 0.1 s and
        // 50 owned gives 0.03 s instead of 0.02.
        float r = Mathf.Max(((float)1 / UserData.instance.inventory.GetItemCount(currentItem)), 0.03f);
        if (isPress) {
            // The first repeat fires after 0.2 s, so a quick tap is counted only by the release
            // branch below.
            InvokeRepeating("UpdateDecomposeAmountAdd", 0.2f, r);
            startTime = Time.time;
        }
        else {
            CancelInvoke("UpdateDecomposeAmountAdd");
            float time = Time.time - startTime;
            // A hold longer than 2 seconds jumps to the full owned count; a shorter one adds one
            // more step on release, still capped at the count.
            if (time > 2) {
                iDecomposeAmount = UserData.instance.inventory.GetItemCount(currentItem);
            }
            else {
                iDecomposeAmount = Mathf.Min(UserData.instance.inventory.GetItemCount(currentItem), iDecomposeAmount + 1);
            }
            UpdateDecomposeInfo();
        }
    }

    void onMinusPressed(GameObject go, bool isPress) {
        float r = Mathf.Max(((float)1 / UserData.instance.inventory.GetItemCount(currentItem)), 0.03f);
        if (isPress) {
            InvokeRepeating("UpdateDecomposeAmountMinus", 0.2f, r);
            startTime = Time.time;
        }
        else {
            CancelInvoke("UpdateDecomposeAmountMinus");
            float time = Time.time - startTime;
            // A hold longer than 2 seconds drops straight to 1; a shorter one takes one more step
            // down, never below 1.
            if (time > 2) {
                iDecomposeAmount = 1;
            }
            else {
                iDecomposeAmount = Mathf.Max(1, iDecomposeAmount - 1);
            }
            UpdateDecomposeInfo();
        }
    }
    void UpdateDecomposeInfo() {
        decomposeAmount.text = iDecomposeAmount.ToString();
        // The inventory key in currentItem is parsed as the exchange config id; with
        // decomposecount 5 and 3 selected, the label shows 15.
        PELVELIASkillExchangeConfig skillexconfig = ConfigManager.instance.GetSkillexConfigByID(int.Parse(currentItem));
        int num = iDecomposeAmount * skillexconfig.decomposecount;
        getAmount.text = num.ToString();
    }
    void onExchangeClicked(GameObject go) {
        
        // The callback refreshes the sub-panel first, which hides it if none of the item remain,
        // and then rebuilds the list.
        SkillManager.instance.Decompose(int.Parse(currentItem), iDecomposeAmount, () => {
            updateItemInfo();
            UpdateItem();
        });
        
    }
    void onDecomposeAll(GameObject go) {    // batch decompose.
        
        // With no eligible items, shows the failure message from config instead of calling
        // DecomposeAll.
        if (itemDict.Count == 0) {
            MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("SKILL_DECOMPOSE_FAIL"));
            return;
        }
        
        SkillManager.instance.DecomposeAll(itemDict,() => {
            updateItemInfo();
            UpdateItem();
        });
        
    }
    void onExchangeShopClicked(GameObject go) {
        MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.SkillRecycleShop, 1);
    }
    protected override void UpdateItemDict() {
        // Keeps only skill items whose skill id is one of the ids mapped from the active skills'
        // upgrade ids; every other skill item is left out.
        itemDict.Clear();
        ConfigManager configManager = ConfigManager.instance;
        List<int> topLevelSkills = new List<int>();
        List<int> activeSkills = UserData.instance.skill.activeSkills;
        for (int i = 0; i < activeSkills.Count; i++) {           //attention:get all active skill in inventory,then get id and add follow items.
            topLevelSkills.Add((int)configManager.GetSkillIdByUpgradeId(activeSkills[i]));
        }
        var skillItemsDict = UserData.instance.inventory.GetItemsByType(PELVELIAItemConfig.Type.Skill);    // skills
        foreach(var pair in skillItemsDict) {
            // Inventory keys are strings, so each is parsed to int to look up its skill id.
            var skillId = configManager.GetSkillIdFromItemId(int.Parse(pair.Key));
            if (topLevelSkills.Contains(skillId)) {
                itemDict.Add(pair.Key, pair.Value);
            }
            
        }
    }
    protected override void updateItemInfo() {
        // Does nothing until an item has been chosen.
        if (currentItem == null)
            return;
        PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
        icon.spriteName = config.icon;
        lName.text = config.name;


        int num = UserData.instance.inventory.GetItemCount(currentItem);
        // When the item has run out, for example after decomposing all of it, closes the sub-panel
        // and leaves the count labels as they were.
        if (num == 0) {
            skillRecyclePanel.SetActive(false);
            return;
        }
        amount.text = num.ToString();

        // The selection defaults to the whole owned stack, so 7 owned gives 7 to decompose.
        iDecomposeAmount = num;
        decomposeAmount.text = iDecomposeAmount.ToString();
        
        PELVELIASkillExchangeConfig skillexconfig = ConfigManager.instance.GetSkillexConfigByID(int.Parse(currentItem));
        int num2 = iDecomposeAmount * skillexconfig.decomposecount;
        getAmount.text = num2.ToString();
    }
    protected override void refreshItem(GameObject go, int index) {        // handle each item      
        // The GameObject name stores the itemDict key so that onItemClick can read the selection
        // back from the clicked entry.
        string key = itemDict.ElementAt(index).Key;
        go.name = key.ToString();
        ciShu++;
        PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(key);
        GameObjectVisitor.FindChild(go, "Icon").GetComponent<UISprite>().spriteName = config.icon;
        GameObjectVisitor.FindChild(go, "Label").GetComponent<UILabel>().text = config.name;
        int num = UserData.instance.inventory.GetItemCount(key);
        GameObjectVisitor.FindChild(go, "Lv").GetComponent<UILabel>().text = num.ToString();
        GameObjectVisitor.FindChild(go, "fragmentAmount").SetActive(false);
        int skillid = ConfigManager.instance.GetSkillIdFromItemId(config.id);

        PELVELIASkillConfig skillconfig = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
        // A nonzero defensetype picks the sprite named hit_ followed by that number; otherwise a
        // positive preparetime picks hit_prepare; otherwise the badge is hidden.
        if (skillconfig.defensetype != 0) {
            GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_" + (int)skillconfig.defensetype;
        }
        else if (skillconfig.preparetime > 0) {
            GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_prepare";
        }
        else
            GameObjectVisitor.FindChild(go, "HitType").SetActive(false);
        
        UIEventListener.Get(go).onClick = onItemClick;
    }

    protected override void onItemClick(GameObject go) {
        // Opens the sub-panel before filling it, because updateItemInfo closes it again when the
        // count is zero.
        skillRecyclePanel.SetActive(true);
        currentItem = go.name;
        updateItemInfo();
    }
    /// <summary>
    /// Builds an entry directly from the skill config, names it by the skill config id rather than
    /// an inventory key, and inserts it at the given index in the grid.
    /// </summary>
    void addToGrid(SkillFactory.SkillID skillid, UIGrid grid, int index)    // temporary,add skill to the scrollview manually.
    {
        GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SkillItem")) as GameObject;
        PELVELIASkillConfig skillconfig = ConfigManager.instance.GetSkillConfigBySkillID((int)skillid);
        GameObjectVisitor.FindChild(go, "Icon").GetComponent<UISprite>().spriteName = skillconfig.iconname;
        GameObjectVisitor.FindChild(go, "Label").GetComponent<UILabel>().text = skillconfig.name;
        if (skillconfig.defensetype != 0) {
            Debug.Log("skill name" + skillconfig.name + "hittype: " + skillconfig.hittype);
            GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_" + (int)skillconfig.defensetype;
        }
        else if (skillconfig.preparetime>0) {
            GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_prepare";
        }
        else
            GameObjectVisitor.FindChild(go, "HitType").SetActive(false);
        grid.AddChild(go.transform, index);
        // Resets the scale of the new entry to one after it is added to the grid.
        go.transform.localScale = Vector3.one;
        go.name = skillconfig.id.ToString();
      
        UIEventListener.Get(go).onClick = onItemClick;
    }
    protected override void setDefaultSelectItem() {
        // Picks the first itemDict entry only when nothing is selected yet, so a previous choice
        // survives rebuilds.
        if (itemDict.Count > 0 && currentItem == null) {
            currentItem = itemDict.ElementAt(0).Key;
            updateItemInfo();
        }
    }
    void onSKRShallowClicked(GameObject go) {
        // Clicking the SKRShallow object closes the sub-panel.
        skillRecyclePanel.SetActive(false);
    }

}
