/*
 * Shows the player's upgraded equipment as a grid of recyclable rows and shows details and a coin
 * return for the selected one. UpdateItemDict turns every owned equipment of level above 1 into
 * separate "key@n" entries. refreshItem strips the suffix and names each row after the plain
 * inventory key. Clicks and setDefaultSelectItem store that key in currentItem and the row's level
 * text in currentRecycleLv, and UpdateRecycleIntro reads both. After a successful Recycle the
 * selection is cleared and the grid is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EquipRecyclePanel : InventoryPanel
{

	private GameObject decomposeBtn;

	private GameObject recycleIntro;
	private GameObject recycleIntroIcon;
	private UILabel recycleIntroName;
	private UILabel recycleIntroStarLv;
	private UILabel recycleIntroGetCoin;
	private UILabel recycleResistType;
	private UILabel recycleResistValue;
	private UILabel recycleEffectType;
	private UILabel recycleEffectValue;

	/// <summary>
	/// Raw text copied from the selected row's Lv label. UpdateRecycleIntro prefixes it with "Lv."
	/// and parses it back, so it must be an integer string or empty.
	/// </summary>
	private string currentRecycleLv;

    /// <summary>
    /// Counts refreshItem calls since the last disable, and scrollviewXia uses it to bound how far
    /// the grid can scroll.
    /// </summary>
    int ciShu = 0;
    /// <summary>
    /// Scroll step counter: zero at the top and negative below it. Each step moves the scroll panel
    /// by 280 units on y.
    /// </summary>
    int _index = 0;
	void Awake()
	{
		scrollView = GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>();
		grid = scrollView.FindChild("Grid").GetComponent<UIGrid>();

		decomposeBtn = GameObjectVisitor.FindChild(gameObject, "ConfrimRecycleBtn");

		recycleIntro = GameObjectVisitor.FindChild(gameObject, "RecycleIntro");
		recycleIntroIcon = GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "IntroBack"), "Sprite");
		UIHelper.AddIconPrefab(recycleIntroIcon, true);

		recycleIntroName = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_name").GetComponent<UILabel>();
		recycleIntroStarLv = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_starLv").GetComponent<UILabel>();
		recycleIntroGetCoin = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_getCoin").GetComponent<UILabel>();	
		recycleResistType = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_resistType").GetComponent<UILabel>();
		recycleResistValue = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_defenseValue").GetComponent<UILabel>();
		recycleEffectType = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_effectType").GetComponent<UILabel>();
		recycleEffectValue = GameObjectVisitor.FindChild(gameObject, "SP_RecycleIntro_Str_effectValue").GetComponent<UILabel>();

		UIEventListener.Get(decomposeBtn).onClick = onRecycleClick;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;

	}

    void scrollviewShang(GameObject go)
    {
        // _index never goes above 0, so this button stops at the starting position.
        if (_index >= 0)
        {
            return;
        }
        _index++;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(-38, -_index * 280, 0), 5);
    }
    void scrollviewXia(GameObject go)
    {
        // With 20 rows counted, 20/4 = 5, so _index can fall to -5. With 16 or fewer rows, 16/4 =
        // 4 > 3 still allows moving, while 15/4 = 3 blocks all movement.
        if (_index <= -ciShu / 4 || ciShu/4 <= 3)
        {
            return;
        }
        _index--;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(-38, -_index * 280, 0), 5);
    }

    void OnDisable() {
        // Restarts the row count so the next enable counts only freshly refreshed rows.
        ciShu = 0;
    }
	void Update()
	{

	}

	void OnEnable()
	{
		// setDefaultSelectItem acts only when currentItem is null, so clearing it here lets the
		// rebuilt grid pick its first row.
		currentItem = null;
		UpdateItem();
	}

	void onRecycleClick(GameObject go)
	{
		if (currentItem == null)
		{
			return;
		}
		// The callback runs after the recycle completes. It drops the now-gone selection and
		// rebuilds the list from the updated inventory.
		EquipManager.instance.Recycle(currentItem, () => {
            currentItem = null;
            UpdateItem();
        });
	}



	protected override void onItemClick(GameObject go)
	{
		// The previous row is found by name, which refreshItem set to the inventory key, and its
		// highlight is switched back to the plain background.
		GameObject cur = grid.FindChild(currentItem);
		GameObjectVisitor.FindChild(cur, "select").SetActive(false);
		GameObjectVisitor.FindChild(cur, "BG").GetComponent<UISprite>().spriteName = "back_board6";
		currentItem = go.name;

		currentRecycleLv = GameObjectVisitor.FindChild(go, "Lv").GetComponent<UILabel>().text;

			recycleIntro.SetActive(true);
		UpdateRecycleIntro();
	}

	void UpdateRecycleIntro()
	{
		// Null selection hides the intro and rebuilds the grid.
		if(currentItem == null)
		{
			recycleIntro.SetActive(false);
			UpdateItem();
		}

		GameObject cur = grid.FindChild(currentItem);
		if(cur)
		{
			GameObjectVisitor.FindChild(cur, "select").SetActive(true);
			GameObjectVisitor.FindChild(cur, "BG").GetComponent<UISprite>().spriteName = "back_board22";
		}

		PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		recycleIntroName.text = config.name;
		recycleIntroStarLv.text = "Lv."+ currentRecycleLv;
		UIHelper.UpdateIconPrefab(recycleIntroIcon, config.icon, false, false, config.quality);

		int lv = 1;

		// A label of just "Lv." means the row had no level text, so the stat and coin labels keep
		// their old values.
		if(recycleIntroStarLv.text.Equals("Lv.") == false)
		{
			// Substring(3) skips the "Lv." prefix: "Lv.4" gives 4.
			lv = int.Parse(recycleIntroStarLv.text.Substring(3));
			PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipLevel(config.id, lv);
			recycleResistType.text = ConfigManager.instance.GetMessageByKey(EQUIP_DEFENSE_TYPE + (int)equip.defensetype) + ": ";
			recycleResistValue.text = equip.defensevalue.ToString();
			recycleEffectType.text = ConfigManager.instance.GetMessageByKey(EQUIP_EFFECT_TYPE + (int)equip.effecttype) + ": ";

			float value = equip.effectvalue;
			// Values of 1 or more are shown as-is, and fractions as percentages: 0.15 shows "15%".
			if(value >= 1){
				recycleEffectValue.text = value.ToString();
			}else{
				recycleEffectValue.text = (value * 100).ToString() + "%";
			}

			recycleIntroGetCoin.text = GetCoinFromRecycle(equip, lv).ToString();
		}
	}

	/// <summary>
	/// Adds the cost of every level from the given one down to 2. For level 3 it adds cost(3), then
	/// cost(2), then stops at level 1. Level 1 or below returns 0.
	/// </summary>
	int GetCoinFromRecycle(PELVELIAEquipConfig equip, int level)
	{
		int cost = 0;
		PELVELIAEquipConfig config = ConfigManager.instance.GetEquipConfigByEquipLevel(equip.equipid, level);
		while(level > 1)
		{
			cost += config.cost;
			config = ConfigManager.instance.GetEquipConfigByEquipLevel(equip.equipid, level - 1);
			level--;
		}

		return cost;
	}

    protected override void refreshItem(GameObject go, int index)
	{
        // Runs once per displayed row, which is how ciShu ends up as the row count.
        ciShu++;

		string key = itemDict.ElementAt(index).Key;

		// Drops the "@n" copy suffix so the row name and config lookups use the real inventory
		// key.
		string k = key.Substring(0, key.LastIndexOf("@"));

		go.name = k;

		PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(k);
		PELVELIAEquipConfig equipConfig = ConfigManager.instance.GetEquipConfigByInventoryKey(k);

		GameObjectVisitor.FindChild(go, "Amount").SetActive(false);

		GameObjectVisitor.FindChild(go, "Lv").GetComponent<UILabel>().text = equipConfig.level.ToString();

		bool isSelected = k == currentItem;

		GameObjectVisitor.FindChild(go, "select").SetActive(isSelected);
		GameObjectVisitor.FindChild(go, "BG").GetComponent<UISprite>().spriteName = isSelected ? "back_board22" : "back_board6";
		
		UIHelper.UpdateIconPrefab(go, config.icon, config.IsFragment(), config.type == PELVELIAItemConfig.Type.SkillTicket, config.quality);
		UIEventListener.Get(go).onClick = onItemClick;

	}

	protected override void UpdateItemDict()
	{
		itemDict = UserData.instance.inventory.GetItemsByType(PELVELIAItemConfig.Type.Equip);

		Dictionary<string, int> newDict = new Dictionary<string, int>();
		foreach(KeyValuePair<string, int> pair in itemDict)
		{
			string key = pair.Key;

			int index = ConfigManager.instance.GetIndexOfInventorySplitKey(key);
			int equipId = int.Parse(key.Substring(index + 1));
			
			PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID(equipId);
			// Only equipment above level 1 can be recycled. A stack of 3 becomes key@3, key@2 and
			// key@1, each with count 1, giving one row per copy.
			if(equip.level > 1)
			{
				for(int i = pair.Value; i >= 1; --i)
				{
					string k = pair.Key + "@" + i;
					newDict.Add(k, 1);
				}
			}
		}
		itemDict = newDict;

		// The empty-state label and the intro panel are mutually exclusive, based on whether any
		// recyclable copy remains.
		GameObjectVisitor.FindChild(gameObject, "DecomposeEmptyLabel").SetActive(itemDict.Count == 0);
		recycleIntro.SetActive(itemDict.Count != 0);
	}

	protected override void setDefaultSelectItem()
	{
		if(currentItem == null && itemDict.Count > 0)
		{
			string key = itemDict.ElementAt(0).Key;
			// Selects the first entry by its plain key. The level comes from the equip config
			// rather than a row label, because no row has been clicked yet.
			currentItem = key.Substring(0, key.LastIndexOf("@"));
			
			PELVELIAEquipConfig config = ConfigManager.instance.GetEquipConfigByInventoryKey(currentItem);
			currentRecycleLv = config.level.ToString();
			
			UpdateRecycleIntro();
		}
	}
}
