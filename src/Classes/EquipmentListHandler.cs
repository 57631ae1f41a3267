/*
 * Lists equipment for one slot type set through SetData, with one row per candidate. The rows are
 * the currently equipped item, other owned items of that type, and recommended items picked by the
 * best quality the player has. refreshItem names each row "key_Equip", "key_Exchange" or "key_Get"
 * according to ownership and fragment count. onItemClick and OnPressIcon split that name to decide
 * what a button or icon press does. Equipping reports the id through the stored callback, and
 * composing rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EquipmentListHandler : InventoryPanel {

	enum ButtonType
	{
		Equip,
		Exchange,
		Get
	}
	
	/// <summary>
	/// Slot type cast to Equipment.EquipType. It filters owned items and picks recommendations.
	/// </summary>
	int equipType;
	/// <summary>
	/// Called with the equip id once EquipManager finishes equipping from this list.
	/// </summary>
	System.Action<int> callback;

	/// <summary>
	/// Tracks whether the panel is active, so SetData refreshes immediately only when the list is
	/// visible; otherwise OnEnable does it.
	/// </summary>
	bool bEnabled = false;

	/// <summary>
	/// One shared tooltip object created in Awake, moved next to whichever row's icon is pressed.
	/// </summary>
	GameObject recommendEquipTip = null;

    /// <summary>
    /// Counts refreshItem calls since the last disable and bounds scrolling in scrollviewXia.
    /// </summary>
    public int ciShu = 0;

    /// <summary>
    /// Scroll step counter: 0 at the top, negative further down. Each step is 220 units on y.
    /// </summary>
    int _index = 0;


	void Awake()
	{
		scrollView = GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>();
		grid = scrollView.FindChild("Grid").GetComponent<UIGrid>();

		// Rows for this list are built from the EquipmentItem prefab instead of the base panel's
		// default.
		prefabName = "UI/EquipmentItem";

		if(recommendEquipTip == null){
			recommendEquipTip = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/RecommendEquipTip"));
			recommendEquipTip.ChangeParent(gameObject, false);
			recommendEquipTip.transform.localPosition = Vector3.zero;
			recommendEquipTip.transform.localScale = Vector3.one;	
			recommendEquipTip.SetActive(false);
		}

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;

	}

    void scrollviewShang(GameObject go)
    {
        // _index stops at 0, so the view cannot scroll past its starting position.
        if (_index >= 0)
        {
            return;
        }
        _index++;
        // Target y is -_index*220 - 617: _index 0 gives -617 and _index -2 gives -177.
        SpringPanel.Begin(scrollView.gameObject, new Vector3(419, -_index * 220 - 617, 0), 5);
    }
    void scrollviewXia(GameObject go)
    {
        // Scrolling further is allowed only with more than 4 rows, and _index may drop to minus
        // the row count.
        if (_index <= -ciShu || ciShu <= 4)
        {
            return;
        }
        _index--;
        SpringPanel.Begin(scrollView.gameObject, new Vector3(419, -_index * 220 - 617, 0), 5);
    }


	void OnEnable()
	{
		bEnabled = true;

		UpdateItem();
	}

	void OnDisable()
	{
        ciShu = 0;

		bEnabled = false;
	}

	protected override void UpdateItemDict()
	{
		Dictionary<string, int> newDict = new Dictionary<string, int>();
		UserData userData = UserData.instance;
		PELVELIAEquipConfig equippedEquip = null;

		// A value above -1 means something is equipped in this slot.
		int equipID = userData.equipment.GetEquippedByType((Equipment.EquipType)equipType);
		if(equipID > -1)
		{
			equippedEquip = ConfigManager.instance.GetEquipConfigByEquipID(equipID);
			// The equipped item is keyed in the same inventory-key format used by the owned items,
			// so the duplicate check below matches it.
			string key = ConfigManager.instance.GetFormatInventoryKey(equippedEquip.equipid, equippedEquip.id);

			newDict.Add(key, 1);
		}

		//padding equipments
		itemDict = userData.inventory.GetItemsByType(PELVELIAItemConfig.Type.Equip);
		foreach(KeyValuePair<string, int> pair in itemDict)
		{
			string key = pair.Key;

			int index = ConfigManager.instance.GetIndexOfInventorySplitKey(key);
			// The equip id is the part of the key after the split index.
			int equipId = int.Parse(key.Substring(index + 1));

			if(Equipment.GetEquipType(equipId) == (Equipment.EquipType)(equipType) && 
			   newDict.ContainsKey(pair.Key) == false)
			{
				newDict.Add(pair.Key, pair.Value);
			}
		}

		Dictionary<string, int> inDict = userData.inventory.GetItemsByType(PELVELIAItemConfig.Type.Equip);
		// Ends as the highest item quality among owned items of this type and the equipped item,
		// or 0 if there are none.
		int max_quality = 0;
		foreach(KeyValuePair<string, int> pair in inDict)
		{
			var equip = ConfigManager.instance.GetEquipConfigByInventoryKey(pair.Key);
			Equipment.EquipType et = Equipment.GetEquipType(equip.id);
			if(et == (Equipment.EquipType)(equipType))
			{
				int eqquality = ConfigManager.instance.GetItemConfigByItemID(equip.equipid).quality;
				max_quality = eqquality > max_quality ? eqquality : max_quality;
			}
		}

		if(equipID > -1)
		{
			int id = equippedEquip.equipid;
			var eqquality = ConfigManager.instance.GetItemConfigByItemID(id).quality;
			max_quality = eqquality > max_quality ? eqquality : max_quality;
		}

		// Recommendations depend on the best quality found, so they are fetched only after both
		// quality passes.
		Dictionary<string, int> recommendDict = ConfigManager.instance.GetRecommendEquip(max_quality, equipType);
		
		foreach(KeyValuePair<string, int> pair in recommendDict)
		{
			if(newDict.ContainsKey(pair.Key) == false)
			{
				newDict.Add(pair.Key, pair.Value);
			}
		}
		
		itemDict = newDict;
	}

	protected override void onItemClick(GameObject go)
	{
		// The button's parent row is named "key_Action". LastIndexOf keeps any underscores inside
		// the key, so "abc_1_Get" gives key "abc_1" and action "Get".
		int index = go.transform.parent.name.LastIndexOf("_");
		string buttonName = go.transform.parent.name.Substring(index + 1);
		string key = go.transform.parent.name.Substring(0, index);

		int inventoryIndex = ConfigManager.instance.GetIndexOfInventorySplitKey(key);
		int id = int.Parse(key.Substring(inventoryIndex + 1));
		
		if(buttonName == ButtonType.Equip.ToString())
		{
			EquipManager.instance.Equip(id, () => {
				callback(id);
			});
		}
		else if(buttonName == ButtonType.Get.ToString())
		{
			GameObject panel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GetFromPanel, true);				
			PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(key);
			panel.GetComponent<GetFromPanel>().GetEquipment(config);
		}
		else
		{
			PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(key);
			EquipManager.instance.Composite(config.id, () => {
			    UpdateItem();
			});
		}
	}

	protected override void setDefaultSelectItem() {
		// Hides any open recommendation tip whenever the list is refreshed.
		recommendEquipTip.SetActive(false);
	}
	
	protected override void refreshItem(GameObject go, int index)
	{
		// Any scroll offset is reset to the top before rows are filled, matching the -617 start
		// position.
		if(_index != 0)
		{
			_index = 0;
            SpringPanel.Begin(scrollView.gameObject, new Vector3(419, -_index * 220 - 617, 0), 5);
		}

        ciShu++;

		string key = itemDict.ElementAt(index).Key;

		Dictionary<string, int> inDict = UserData.instance.inventory.GetItemsByType(PELVELIAItemConfig.Type.Equip);
		
		PELVELIAEquipConfig eConfig = ConfigManager.instance.GetEquipConfigByInventoryKey(key);
		UserData userData = UserData.instance;

		// Owned rows are those in the inventory or currently equipped. Every other row is treated
		// as a recommendation that needs fragments.
		if(inDict.ContainsKey(key) || userData.equipment.items.Contains(eConfig.id))
		{
			go.name = key.ToString() + '_' + ButtonType.Equip.ToString();

			GameObjectVisitor.FindChild(go, "Sprite").SetActive(true);
			GameObjectVisitor.FindChild(go, "Fragment_SliderBar").SetActive(false);
			GameObjectVisitor.FindChild(go, "RecommendTip").SetActive(false);

			//check if this equipment is being equipped
			bool isEquiped = userData.equipment.items.Contains(eConfig.id);			
			// The equip button is shown only for owned items that are not equipped, and the
			// Equipped marker only for the equipped one.
			GameObjectVisitor.FindChild(go, "EquipBtn").SetActive(!isEquiped);

			//if not equipped
			if(isEquiped == false)
			{
				GameObjectVisitor.FindChild(go, "EquipBtn").GetComponentInChildren<UILabel>().text = ConfigManager.instance.GetMessageByKey("ITEM_EQUIPIT");
				GameObjectVisitor.FindChild(go, "EquipBtn").GetComponent<UISprite>().spriteName = "btn_yellow1";
			}

			
			GameObjectVisitor.FindChild(go, "Equipped").SetActive(isEquiped);

			GameObjectVisitor.FindChild(go, "Lv").GetComponent<UILabel>().text = "lv "+ ConfigManager.instance.GetEquipConfigByInventoryKey(key).level.ToString();
			GameObjectVisitor.FindChild(go, "GetsOnBtn").GetComponent<UISprite>().spriteName = "back_itemCommon";
		}
		else
		{
			// The fragment is looked up as the item whose id is one below the equipment's item id.
			PELVELIAItemConfig fragment = ConfigManager.instance.GetItemConfigByItemID(eConfig.equipid - 1);			
			int haveFragmentNum = userData.inventory.GetItemCount(fragment.id.ToString());
			// A fragnum of 0 is treated as 1, so the slider division below never divides by zero.
			int needFragmentNum = Mathf.Max(fragment.fragnum, 1);

			GameObjectVisitor.FindChild(go, "Sprite").SetActive(false);
			GameObjectVisitor.FindChild(go, "RecommendTip").SetActive(true);
			GameObjectVisitor.FindChild(go, "EquipBtn").SetActive(true);
			GameObjectVisitor.FindChild(go, "Fragment_SliderBar").SetActive(true);
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "Fragment_SliderBar"), "Fragment_Txt").GetComponent<UILabel>().text = haveFragmentNum.ToString() + '/'  + needFragmentNum.ToString();
			// Fill ratio is capped at 1: 3 of 10 gives 0.3, and 12 of 10 gives 1.
			GameObjectVisitor.FindChild(go, "Fragment_SliderBar").GetComponent<UISlider>().value = Mathf.Min(((float)haveFragmentNum)/((float)needFragmentNum), 1);
            
			GameObjectVisitor.FindChild(go, "Equipped").SetActive(false);
			// Enough fragments turns the button into a compose action, and too few turns it into a
			// source-lookup action.
			if(haveFragmentNum >= needFragmentNum)
			{
				go.name = key.ToString() + '_' + ButtonType.Exchange.ToString();

				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "Fragment_SliderBar"), "Overlay").GetComponent<UISprite>().spriteName = "slider_green_line";
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "EquipBtn"), "Label").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("ITEM_COMPOSE");
				GameObjectVisitor.FindChild(go, "EquipBtn").GetComponent<UISprite>().spriteName = "btn_yellow1";
				GameObjectVisitor.FindChild(go, "GetsOnBtn").GetComponent<UISprite>().spriteName = "back_itemCommon3";
			}
			else
			{
				go.name = key.ToString() + '_' + ButtonType.Get.ToString();

				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "Fragment_SliderBar"), "Overlay").GetComponent<UISprite>().spriteName = "slider_line";
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(go, "EquipBtn"), "Label").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("ITEM_GET");
				GameObjectVisitor.FindChild(go, "EquipBtn").GetComponent<UISprite>().spriteName = "btn_blue1";
				GameObjectVisitor.FindChild(go, "GetsOnBtn").GetComponent<UISprite>().spriteName = "back_itemCommon2";

				if(needFragmentNum == 1)
				{
					GameObjectVisitor.FindChild(go, "Fragment_Icon").SetActive(false);
				}
			}
		}
		
		PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(key);
		GameObjectVisitor.FindChild(go, "EquipName").GetComponent<UILabel>().text = config.name;
		UIHelper.UpdateIconPrefab(GameObjectVisitor.FindChild(go, "Icon"), config.icon, false, false, config.quality);
		// Every row's button routes through onItemClick, which reads the action from the row name
		// set above.
		UIEventListener.Get(GameObjectVisitor.FindChild(go, "EquipBtn").gameObject).onClick = onItemClick;
		// The press handler is attached to the icon so holding it shows stats and releasing hides
		// them.
		UIEventListener.Get(GameObjectVisitor.FindChild(go, "Icon").gameObject).onPress = OnPressIcon;
	}

	void OnPressIcon(GameObject go, bool bPressed)
	{
		if(bPressed)
		{
			//checking if button is a compose button
			int index = go.transform.parent.name.LastIndexOf("_");
			string buttonName = go.transform.parent.name.Substring(index + 1);
			// Owned rows show no tip; only rows needing fragments do.
			if(buttonName == ButtonType.Equip.ToString())
			{
				return;
			}

			recommendEquipTip.SetActive(true);
			// The tip is briefly parented to the pressed row and offset there, then returned under
			// this panel.
			recommendEquipTip.ChangeParent(go.transform.parent.gameObject, false);
			recommendEquipTip.transform.localPosition = new Vector3(-700, 0, 0);
			recommendEquipTip.ChangeParent(gameObject, false);
			
			string key = go.transform.parent.name.Substring(0, index);
			PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByInventoryKey(key);

			UILabel defenseLabel = GameObjectVisitor.FindChild(recommendEquipTip, "DefenseLabel").GetComponent<UILabel>();
			UILabel defenseValue = GameObjectVisitor.FindChild(recommendEquipTip, "Equip_Str_ItemDefense").GetComponent<UILabel>();
			UILabel effectLabel = GameObjectVisitor.FindChild(recommendEquipTip, "EffectLabel").GetComponent<UILabel>();
			UILabel effectValue = GameObjectVisitor.FindChild(recommendEquipTip, "Equip_Str_ItemEffect").GetComponent<UILabel>();

			defenseLabel.text = ConfigManager.instance.GetMessageByKey(EQUIP_DEFENSE_TYPE + (int)equip.defensetype) + ": ";
			defenseValue.text = equip.defensevalue.ToString();
			effectLabel.text = ConfigManager.instance.GetMessageByKey(EQUIP_EFFECT_TYPE + (int)equip.effecttype) + ": ";
			// Unlike the recycle panel, the effect value is shown raw, without conversion to a
			// percentage.
			effectValue.text = equip.effectvalue.ToString();
		}
		else
		{
			recommendEquipTip.SetActive(false);
		}
	}

	void LongTapSelButton(GameObject button) {
		recommendEquipTip.SetActive(true);

	}
	
	/// <summary>
	/// Stores the slot type and equip callback. It rebuilds right away only if the panel is already
	/// enabled, since OnEnable handles the other case.
	/// </summary>
	public void SetData(int equipType, System.Action<int> callback)
	{
		this.equipType = equipType;
		this.callback = callback;

		if(bEnabled)
		{
			UpdateItem();
		}
	}
}
