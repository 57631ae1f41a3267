/*
 * Lists the player's equipment in a scrollable grid and lets the player upgrade the selected piece
 * by one level, or by as many levels as EquipManager allows. The selection is kept in currentItem,
 * an inventory key. OnEnable, row clicks and SetCurrentItem set it, then UpdateItem rebuilds the
 * grid from itemDict, updateItemInfo fills the preview from the current and next-level equip
 * configs, and LocateToCurrentItem moves the scroll panel to that row. Init caches every child
 * reference and must run before these steps; Awake and updateItemInfo both call it. The upgrade
 * buttons call EquipManager.Reinforce, and its callback rebuilds the list, selects the upgraded
 * key and plays the level-up effects.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;
using System;

public class ReinforcementPanel : InventoryPanel
{
	UILabel equipTitle;
	UILabel equipLv;
	GameObject icon;
	
	UILabel defenseLabel;
	UILabel defenseLabelnext;
	UILabel curDefense;
	UILabel nextDefense;
	
	UILabel effectLabel;
	UILabel effectLabelnext;
	UILabel cureffect;
	UILabel nexteffect;
	UILabel requireLv;
	UILabel reuireCost;
	
	GameObject reinforcementBtn;
	GameObject reinforcementMaxBtn;
	
	
	/// <summary>
	/// Config of the selected item and of the same equipid one level higher, both set by
	/// updateItemInfo; a null nextEquip is shown as the maximum level.
	/// </summary>
	PELVELIAEquipConfig equip;
	PELVELIAEquipConfig nextEquip;
	
	bool bInit=false;
	/// <summary>
	/// Goes up by one on each refreshItem call and is reset to zero in OnDisable; scrollviewXia
	/// uses it as its lower scroll bound.
	/// </summary>
	int ciShu=0;
	/// <summary>
	/// Arrow-scroll step, zero or negative; each step moves the panel 250 units from yoffset.
	/// </summary>
	private int _index=0;
	/// <summary>
	/// Base panel position set by LocateToCurrentItem and added to every arrow-scroll target.
	/// </summary>
	private float yoffset;
	
	public ReinforcementPanel (): base () { }
	
	void Awake()
	{
		Debug.Log("Awake Reinforcement!");
		Init();
	}
	
	void Init()
	{
		// Guard so the second call, from updateItemInfo, does not repeat the lookups.
		if(bInit)
			return;
		scrollView = GameObjectVisitor.FindChild(gameObject, "ScrollView").GetComponent<UIScrollView>();
		grid = MonoBehaviourVisitor.FindChild(scrollView, "Grid").GetComponent<UIGrid>();
		
		GameObject EquipInfo = GameObjectVisitor.FindChild(gameObject, "EquipInfo");
		equipLv = GameObjectVisitor.FindChild(EquipInfo, "Lv").GetComponent<UILabel>();
		icon = GameObjectVisitor.FindChild(EquipInfo, "Sprite");
		UIHelper.AddIconPrefab(icon,true);
		
		
		GameObject UpgradePreview = GameObjectVisitor.FindChild(gameObject, "UpgradePreview");
		defenseLabel = GameObjectVisitor.FindChild(UpgradePreview, "DefenseLabel").GetComponent<UILabel>();
		defenseLabelnext = GameObjectVisitor.FindChild(UpgradePreview, "DefenseLabel1").GetComponent<UILabel>();
		curDefense = GameObjectVisitor.FindChild(UpgradePreview, "Equip_Str_ItemDefense").GetComponent<UILabel>();
		nextDefense = GameObjectVisitor.FindChild(UpgradePreview, "Equip_Str_ItemDefenseNext").GetComponent<UILabel>();
		effectLabel = GameObjectVisitor.FindChild(UpgradePreview, "EffectLabel").GetComponent<UILabel>();
		effectLabelnext = GameObjectVisitor.FindChild(UpgradePreview, "EffectLabel1").GetComponent<UILabel>();
		cureffect = GameObjectVisitor.FindChild(UpgradePreview, "Equip_Str_ItemEffect").GetComponent<UILabel>();
		nexteffect = GameObjectVisitor.FindChild(UpgradePreview, "Equip_Str_ItemEffectNext").GetComponent<UILabel>();
		requireLv = GameObjectVisitor.FindChild(gameObject, "Equip_Str_ItemRequireLv").GetComponent<UILabel>();
		reuireCost = GameObjectVisitor.FindChild(gameObject, "Equip_Str_ItemReuireCost").GetComponent<UILabel>();
		
		reinforcementBtn = GameObjectVisitor.FindChild(gameObject, "SpriteUpdateBtn");
		reinforcementMaxBtn = GameObjectVisitor.FindChild(gameObject, "SpriteUpdateMaxBtn");
		
		prefabName = "UI/SmithyItem";
		
		bInit=true;
	}
	
	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(reinforcementBtn).onClick = OnClickReinforcement;
		UIEventListener.Get(reinforcementMaxBtn).onClick = OnClickReinforcementMax;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = this.scrollviewShang;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = this.scrollviewXia;
	}

	
	void scrollviewShang(GameObject go)
	{
		// _index never rises above zero. For example, from -2 it becomes -1 and the panel springs
		// to y = 250 + yoffset.
		if(_index >= 0)
		{
			return;
		}
		_index = _index + 1;
		SpringPanel.Begin(scrollView.gameObject, new Vector3(0, - _index * 250 + yoffset,0), 5f);
	}
	
	void scrollviewXia(GameObject go)
	{
		// The floor is -(ciShu - 3). With ciShu 7 the limit is -4, so the panel can move at most
		// four steps down, to y = 1000 + yoffset.
		if( _index <= -(ciShu - 3))
		{
			return;
		}
		_index = _index - 1;
		SpringPanel.Begin(scrollView.gameObject, new Vector3(0, - _index * 250 + yoffset, 0), 5f);
	}
	
	void OnDisable()
	{
		ciShu = 0;
	}
	
	void OnEnable()
	{
		// A stored selection survives re-enabling only if GetEquipped for its id returns that same
		// id; otherwise it is cleared.
		if(currentItem != null)
		{
			PELVELIAEquipConfig currentEquip = ConfigManager.instance.GetEquipConfigByInventoryKey(currentItem);
			int equipped = UserData.instance.equipment.GetEquipped(currentEquip.id);
			if(equipped != currentEquip.id)
			{
				currentItem = null;
			}
		}
		
		// Order matters: the grid and itemDict are rebuilt first, then the preview reads
		// currentItem, then the scroll is placed using the rebuilt dictionary.
		UpdateItem();
		updateItemInfo();
		LocateToCurrentItem();
	}
	
	protected override void updateItemInfo ()
	{
		// Makes sure the cached labels exist even when this runs before Awake.
		Init();
		
		// With nothing selected, the detail group and both upgrade buttons are hidden and the
		// NoEquip hint is shown.
		if(currentItem == null)
		{
			GameObjectVisitor.FindChild(gameObject, "update_L").SetActive(false);
			reuireCost.text = string.Empty;
			GameObjectVisitor.FindChild(gameObject, "NoEquip").SetActive(true);
			reinforcementBtn.SetActive(false);
			reinforcementMaxBtn.SetActive(false);
			return;
		}
		GameObjectVisitor.FindChild(gameObject, "NoEquip").SetActive(false);
		GameObjectVisitor.FindChild(gameObject, "update_L").SetActive(true);
		reinforcementBtn.SetActive(true);
		reinforcementMaxBtn.SetActive(true);
		
		PELVELIAItemConfig item = ConfigManager.instance.GetItemConfigByInventoryKey(currentItem);
		
		equip = ConfigManager.instance.GetEquipConfigByInventoryKey(currentItem);
		
		equipLv.text = equip.level+ "/" + equip.maxlevel;
		UIHelper.UpdateIconPrefab(icon,item.icon,false,false,item.quality);

		// A null result here means there is no next level, and each "next" label below then shows
		// the MAX_LEVEL message.
		int nextlevel = equip.level+1;
		nextEquip = ConfigManager.instance.GetEquipConfigByEquipLevel(equip.equipid, nextlevel);
		
		string messageMaxLevel = ConfigManager.instance.GetMessageByKey("MAX_LEVEL");
		
		// The defense group is shown only when the item has a defense type other than None.
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "UpgradePreview"), "defensegroup").SetActive(equip.defensetype!=SkillFactory.HitType.None);
		if(equip.defensetype!=SkillFactory.HitType.None)
		{
			// The message key is the EQUIP_DEFENSE_TYPE prefix followed by the enum's integer
			// value.
			defenseLabel.text =  ConfigManager.instance.GetMessageByKey(EQUIP_DEFENSE_TYPE+((int)equip.defensetype)) + ":";
			defenseLabelnext.text = defenseLabel.text;
			curDefense.text = equip.defensevalue.ToString();
			nextDefense.text = (nextEquip!=null ? nextEquip.defensevalue.ToString() : messageMaxLevel);
		}
		
		effectLabel.text = ConfigManager.instance.GetMessageByKey(EQUIP_EFFECT_TYPE+((int)equip.effecttype)) + ":";
		effectLabelnext.text = effectLabel.text;
		// The current value alone decides the format. 0.15 is shown as "15%". If the next value is
		// 1.2, it is still shown as "120%". A current value of 3 is shown as "3".
		if (equip.effectvalue < 1f) {
			cureffect.text = (equip.effectvalue*100f).ToString()+"%";
			nexteffect.text = (nextEquip!=null ? (nextEquip.effectvalue*100f).ToString()+"%" : messageMaxLevel);
		} else {
			cureffect.text = equip.effectvalue.ToString();
			nexteffect.text = (nextEquip!=null ? nextEquip.effectvalue.ToString() : messageMaxLevel);
		}
	
		
		// Green only when a next level exists and the player's level has reached it; red
		// otherwise, including at maximum level.
		requireLv.text = (nextEquip!=null ? nextEquip.level.ToString() : messageMaxLevel);
		if(nextEquip!=null && UserData.instance.level>=nextEquip.level)
			requireLv.color = Color.green;
		else
			requireLv.color = Color.red;
		
		reuireCost.text = (nextEquip!=null ? nextEquip.cost.ToString() : messageMaxLevel);
	}
	
	/// <summary>
	/// Rows are named after their inventory key in refreshItem, so the clicked object's name is the
	/// new selection; the grid itself is not rebuilt.
	/// </summary>
	protected override void onItemClick(GameObject go)
	{
		currentItem = go.name;
		updateItemInfo();
	}

	protected override void UpdateItemDict()
	{
		itemDict = UserData.instance.equipment.GetConvertToDictItems();
	}
	
	/// <summary>
	/// Fills row index from the index-th entry in itemDict's enumeration order. The row's name is
	/// set to that key so clicks and FindChild(grid, currentItem) can locate it. Only the row
	/// matching currentItem is toggled on.
	/// </summary>
	protected override void refreshItem(GameObject go, int index)
	{
		ciShu = ciShu +1;
		string formateKey = itemDict.ElementAt(index).Key;
		

		go.name = formateKey.ToString();
		go.GetComponent<UIToggle>().value = (go.name==currentItem);

		PELVELIAItemConfig item = ConfigManager.instance.GetItemConfigByInventoryKey(formateKey);
		PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByInventoryKey(formateKey);
		GameObjectVisitor.FindChild(go, "Name").GetComponent<UILabel>().text = item.name;
		UIHelper.UpdateIconPrefab(GameObjectVisitor.FindChild(go, "EquipIcon"), item.icon,false,false,item.quality);
		
		GameObject lvgo = GameObjectVisitor.FindChild(go, "Lv");
		lvgo.SetActive(true);
		lvgo.GetComponent<UILabel>().text = "Lv : "+equip.level;
		
		// Hides the fragment marker on every equipment row.
		GameObjectVisitor.FindChild(go, "fragment").SetActive(false);

		UIEventListener.Get(go).onClick = this.onItemClick;
	}

		
	/// <summary>
	/// Selects the first key in itemDict's enumeration order that contains questtarget as a
	/// substring; if none match, nothing changes.
	/// </summary>
	public void SetCurrentEquipItem(string questtarget)
	{
		foreach(KeyValuePair<string,int> itemKey in itemDict)
		{
			if(itemKey.Key.Contains(questtarget))
			{
				SetCurrentItem(itemKey.Key);
				break;
			}
		}
	}
	
	public void SetCurrentItem(string item)
	{
		// The previous row's toggle is switched off with optionCanBeNone briefly enabled, so that
		// the toggle accepts being turned off, and the option is then restored.
		if(currentItem != null)
		{
			
			GameObject toggle = MonoBehaviourVisitor.FindChild(grid, currentItem);
			
			if(toggle!=null)
			{
				UIToggle toggleComponent = toggle.GetComponent<UIToggle>();
				toggleComponent.optionCanBeNone = true;
				toggleComponent.value = false;
				toggleComponent.optionCanBeNone = false;
			}
		}
		
		currentItem = item;
		
		// Same equipped check as OnEnable. On failure the selection is cleared and the panel is
		// not refreshed, although the old toggle has already been turned off.
		PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByInventoryKey(currentItem);
		int equipped = UserData.instance.equipment.GetEquipped(equip.id);
		if(equipped != equip.id)
		{
			currentItem = null;
			return;
		}
		
		
		UpdateItem();
		updateItemInfo();
		LocateToCurrentItem();
	}
	/// <summary>
	/// Rebuilds itemDict and clears the selection when it is empty, then asks the base class for a
	/// default selection. isloadprefab is computed from the child count captured before the loop,
	/// so it is the same for every row. For example, with 5 children and 3 items, rows 3 and 4 are
	/// deactivated.
	/// </summary>
	protected override void UpdateItem()
	{
		UpdateItemDict();
		
		if(itemDict.Count == 0)
		{
			currentItem = null;
		}
		
		setDefaultSelectItem();
		
		int childCount = grid.transform.childCount;
		for(int index = 0; index < itemDict.Count; index++)
		{
			bool isloadprefab = (childCount < itemDict.Count);
			activeItem(index, true, isloadprefab);
		}
		
		for(int index = itemDict.Count; index < childCount; index++)
		{
			activeItem(index, false, false);
		}
		
		grid.Reposition();
	}
	
	/// <summary>
	/// Does nothing with no selection or fewer than 4 items. The row position is the key's place in
	/// itemDict order, or Count if the key is not found. For example, index 2 with 6 items gives
	/// min(820, 1212) = 820. The clip offset's y is set to -yoffset - 20 so the visible window
	/// follows the moved panel.
	/// </summary>
	void LocateToCurrentItem()
	{
		if(currentItem==null || itemDict.Count<4)
			return;
		
		int index=0;
		foreach(KeyValuePair<string, int> item in itemDict)
		{
			if(item.Key==currentItem)
				break;
			++index;
		}
			
		GameObject panel = grid.transform.parent.gameObject;
		var lPos = panel.transform.localPosition;
		UIPanel up = panel.GetComponent<UIPanel>();
		Vector3 clipOffset = up.clipOffset;
			yoffset = Mathf.Min(320+index*250, itemDict.Count*202);
			panel.transform.localPosition = new Vector3(lPos.x, yoffset, lPos.z);
			up.clipOffset = new Vector2(clipOffset.x, -yoffset-20f);
	}
	
	/// <summary>
	/// Checks run in order: already at maxlevel, item level at or above the player's level, then
	/// coins below the next level's cost, which opens the coin purchase box. All of them use equip
	/// and nextEquip from the last updateItemInfo.
	/// </summary>
	void OnClickReinforcement(GameObject go)
	{
		if(equip.level==equip.maxlevel)
		{
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("LEVEL_FULL"));
			return;
		}
		
		if(equip.level>=UserData.instance.level)
		{
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("LEVEL_LIMIT_REINFORCE"));
			return;
		}
		
		if(UserData.instance.coin < nextEquip.cost)
		{
			MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
			return;
		}
		
		// The grid is rebuilt before currentItem is changed to the key of the upgraded config, so
		// updateItemInfo and playReinforceEffect find the new row by that key.
		EquipManager.instance.Reinforce(equip.id, nextEquip.id, ()=>{
			UIAudioManagement.Instance.PlayFX_weaponup();
			UpdateItem();

			currentItem = ConfigManager.instance.GetFormatInventoryKey(nextEquip.equipid, nextEquip.id);
			updateItemInfo();
			
			playUpgradeEffect();
			playReinforceEffect(1);
		});
		
	}
	
	void OnClickReinforcementMax(GameObject go)
	{
		if (equip.level == equip.maxlevel) {
			MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("LEVEL_FULL"));
			return;
		}
		
		if (equip.level >= UserData.instance.level) {
			MainUIManager.instance.ShowToolTip (ConfigManager.instance.GetMessageByKey ("LEVEL_LIMIT_REINFORCE"));
			return;
		}
		
		int maxLevel = EquipManager.instance.GetReinforcementMaxLevel(equip);
		Debug.Log("maxLevel: "+maxLevel);
		PELVELIAEquipConfig maxEquip = ConfigManager.instance.GetEquipConfigByEquipLevel(equip.equipid, maxLevel);
		// If no level above the current one is reachable, the coin purchase box is shown instead.
		if (maxEquip.level == equip.level) {
			MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuyCoin);
			return;
		}
		
		// Levels gained, shown by playReinforceEffect; for example, going from level 3 to 7 shows
		// "U4".
		int changeLevel = maxLevel - equip.level;
		EquipManager.instance.Reinforce(equip.id, maxEquip.id, ()=>{
			UIAudioManagement.Instance.PlayFX_weaponup();
			UpdateItem();
			
			currentItem = ConfigManager.instance.GetFormatInventoryKey(maxEquip.equipid, maxEquip.id);
			updateItemInfo();
			
			playUpgradeEffect();
			playReinforceEffect(changeLevel);
		});
	}
	
	/// <summary>
	/// CancelInvoke drops any pending hide, so a second upgrade within 8 seconds restarts the timer
	/// instead of cutting its effect short. Stop followed by Play restarts particles that are
	/// already running.
	/// </summary>
	void playUpgradeEffect()
	{
		GameObject EquipInfo = GameObjectVisitor.FindChild(gameObject, "EquipInfo");
		GameObject levelupgroup = GameObjectVisitor.FindChild(EquipInfo, "levelupgroup");
		levelupgroup.SetActive(true);
		
		CancelInvoke("HideParticleEffect");
		foreach(var effect in levelupgroup.GetComponentsInChildren<ParticleSystem>(true))
		{
			effect.Stop();
			effect.Play();
		}
		
		Invoke("HideParticleEffect", 8);
	}

	/// <summary>
	/// Deactivates the level-up particle group shown by playUpgradeEffect; it runs 8 seconds after
	/// the last upgrade effect.
	/// </summary>
	void HideParticleEffect()
	{
				GameObject EquipInfo = GameObjectVisitor.FindChild(gameObject, "EquipInfo");
		GameObject levelupgroup = GameObjectVisitor.FindChild(EquipInfo, "levelupgroup");
		levelupgroup.SetActive(false);
		return;
		
	}
	
	/// <summary>
	/// Shows "U" plus the level count above the current row, at x -500, tweening from row y + 80 to
	/// y + 130 while fading. The label is hidden after 1.5 seconds. The row lookup needs
	/// currentItem to name a row in the grid.
	/// </summary>
	void playReinforceEffect(int level=1)
	{	
		GameObject effectLabel = GameObjectVisitor.FindChild(gameObject, "EffectLabel");
		
		effectLabel.GetComponent<UILabel>().text = "U"+level;
		effectLabel.SetActive(true);
		
		float posY = MonoBehaviourVisitor.FindChild(grid, currentItem).transform.localPosition.y;
		effectLabel.GetComponent<TweenPosition>().from = new Vector3(-500, posY+80, 0);
		effectLabel.GetComponent<TweenPosition>().to = new Vector3(-500, posY+130, 0);
		effectLabel.GetComponent<TweenPosition>().ResetToBeginning();
		effectLabel.GetComponent<TweenAlpha>().ResetToBeginning();
		effectLabel.GetComponent<TweenPosition>().PlayForward();
		effectLabel.GetComponent<TweenAlpha>().PlayForward();
		
		DelayExecute.Perform (1.5f, ()=>{
			effectLabel.SetActive(false);
		});
	}
}
