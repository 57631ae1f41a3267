/*
 * Runs the character screen: it shows the owned or locked character picked in the list, the ten
 * equipment slots with their icons and upgrade hints, the stat labels, talent tips and the
 * advancement popup. Awake and Start only look up child objects and wire button, press and list
 * callbacks; after that, every change comes from a callback. OnCharacterClick stores the picked
 * card in cardSelected, picks which pane to show with SetActiveWindow, and then fills the title
 * area with UpdateCard. Equipment changes flow through refreshEquipBox, which rebuilds the slots,
 * plays a before-and-after stat animation using the old and new values of currentEquip, and
 * refreshes the stat labels. Purchase, advancement and character selection post a request through
 * NetClient, write the returned values into UserData, and then redraw by calling OnCharacterClick
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JsonFx.Json;

/// <summary>
/// 人物面板逻辑.
/// </summary>
public class CharacterPanel : BasePanel
{
	/// <summary>
	/// Child panes and containers, looked up once by name in Awake; talentTip is instead a copy
	/// instantiated from an asset.
	/// </summary>
	GameObject iteminfo;
	GameObject characterInfo;
	GameObject changeEquipList;
	GameObject characterTexture;
	GameObject detailInfoContainer;
	GameObject baseInfoContainer;
	GameObject equipmentBoxContainer;
	GameObject lockBoxContainer;
	GameObject lockCharacterInfo;
	GameObject talentTip;
	GameObject advancedCharacterInfo;

	/// <summary>
	/// Equip id of the slot currently inspected, or -1 for none; OnDisable resets it to -1, and
	/// values above zero also act as the "old" side of the stat-change animation.
	/// </summary>
	private int currentEquip = -1;
	/// <summary>
	/// Slot types for which the inventory holds something better than what is worn (or anything at
	/// all for an empty slot); rebuilt by CheckBetterEquip on each refreshEquipBox and read again
	/// by UpdateEquipItemInfo.
	/// </summary>
	private List<Equipment.EquipType> indicatorlist;
	/// <summary>
	/// Card id last picked in the character list; most stat, talent and purchase code reads it
	/// instead of taking the id as a parameter.
	/// </summary>
	private int cardSelected = 0;
	private AudioSource charactervoice;
	/// <summary>
	/// When false, the next refreshEquipBox skips the stat-change animation once and sets this back
	/// to true, so a plain data refresh does not animate.
	/// </summary>
	private bool bChangeDataAnim = true;
	/// <summary>
	/// All toggles under the panel, collected once so OnEnable and OnDisable can switch their
	/// optionCanBeNone flag together.
	/// </summary>
	UIToggle[] togglelist;

	/// <summary>
	/// Caches the child objects that later methods reach directly, registers OnCharacterClick with
	/// the character list, and creates one hidden talent tip under the panel that every talent icon
	/// reuses.
	/// </summary>
	void Awake ()
	{
		iteminfo = GameObjectVisitor.FindChild (gameObject, "ItemInfo");
		characterInfo = GameObjectVisitor.FindChild (gameObject, "CharacterInfo");
		changeEquipList = GameObjectVisitor.FindChild (gameObject, "ChangeEquipList");
		characterTexture = GameObjectVisitor.FindChild (gameObject, "Character_Protrait");
		baseInfoContainer = GameObjectVisitor.FindChild (gameObject, "BaseInfo");
		detailInfoContainer = GameObjectVisitor.FindChild (gameObject, "DetailInfo");
		equipmentBoxContainer = GameObjectVisitor.FindChild (gameObject, "EquipmentBox");
		lockBoxContainer = GameObjectVisitor.FindChild (gameObject, "LockBox");
		lockCharacterInfo = GameObjectVisitor.FindChild (gameObject, "LockCharacterInfo");
		advancedCharacterInfo = GameObjectVisitor.FindChild (gameObject, "AdvancedCharacterInfo");
		charactervoice = gameObject.GetComponent<AudioSource> ();
		
		// GetComponentsInChildren runs once here, so the panel must already contain all the
		// toggles it will ever use by the time Awake runs.
		togglelist = gameObject.GetComponentsInChildren<UIToggle> ();
		gameObject.GetComponentInChildren<CharacterListHandler> ().SetCallBack (OnCharacterClick);
		
		talentTip = GameObject.Instantiate (AssetManager.instance.LoadAsset ("UI/TalentTip"));
		GameObject_Hierarchy.ChangeParent (talentTip, gameObject, false);
		talentTip.transform.localPosition = Vector3.zero;
		talentTip.transform.localScale = Vector3.one;
		talentTip.SetActive (false);
	}

	/// <summary>
	/// Wires each button to its handler. Several buttons share one handler (close buttons, the two
	/// upgrade buttons), and those handlers tell them apart by the GameObject name, so renaming
	/// these objects in the scene changes which branch runs.
	/// </summary>
	void Start ()
	{
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "GetEqButton").gameObject).onClick = new UIEventListener.VoidDelegate (onClickGetEquipButton);
		UIEventListener.Get (GameObjectVisitor.FindChild (iteminfo, "ChangeBtn")).onClick = OnClickChangeButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (iteminfo, "UpgradeBtn")).onClick = OnClickUpgradeButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (iteminfo, "TakeOffBtn")).onClick = OnClickTakeOffButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "FastEquipButton")).onClick = OnClickFastEquipButton;
		UIEventListener.Get (characterTexture).onClick = OnClickCharacterButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "GetCharacterButton")).onClick = OnClickUpgradeCharacterButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "BuyCharacterButton")).onClick = OnClickBuyCharacterButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "SelectCharacterButton")).onClick = OnClickSelectCharacterButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (gameObject, "CloseButton")).onClick = onClickCloseButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (detailInfoContainer, "DetailCloseButton")).onClick = onClickCloseButton;

		UIEventListener.Get (GameObjectVisitor.FindChild (baseInfoContainer, "DetailButton")).onClick = onClickDetailButton;

		UIEventListener.Get (GameObjectVisitor.FindChild (baseInfoContainer, "TalentTipIcon1").gameObject).onPress = OnPressTalentTipIcon;
		UIEventListener.Get (GameObjectVisitor.FindChild (baseInfoContainer, "TalentTipIcon2").gameObject).onPress = OnPressTalentTipIcon;
		UIEventListener.Get (GameObjectVisitor.FindChild (lockCharacterInfo, "TalentTipIcon1").gameObject).onPress = OnPressTalentTipIcon;
		UIEventListener.Get (GameObjectVisitor.FindChild (lockCharacterInfo, "TalentTipIcon2").gameObject).onPress = OnPressTalentTipIcon;

		UIEventListener.Get (GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCharacterButton")).onClick = OnClickUpgradeCharacterButton;
		UIEventListener.Get (GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCloseButton")).onClick = onClickCloseButton;
	}

	/// <summary>
	/// On opening, selects the portrait toggle and stops any toggle from being cleared, so one
	/// toggle stays selected; the advancement popup always starts hidden.
	/// </summary>
	void OnEnable ()
	{
		characterTexture.GetComponent<UIToggle> ().value = true;
		foreach (UIToggle ui in togglelist) {
			ui.optionCanBeNone = false;
		}
		advancedCharacterInfo.SetActive (false);
	}

	/// <summary>
	/// Undoes OnEnable: clears the inspected slot, hides the character info pane without
	/// recomputing stats (bUpdate is false), and lets every toggle be off so all of them can be
	/// cleared.
	/// </summary>
	void OnDisable ()
	{
		currentEquip = -1;
		SetActiveWindow (characterInfo, false);
		foreach (UIToggle ui in togglelist) {
			ui.optionCanBeNone = true;
			ui.value = false;
		}
	}

	/// <summary>
	/// Chooses one of three layouts for the picked card. If it is the card in use (cardlist at
	/// curcardindex), the info pane and equipment box show the Selected mark. If it is owned but
	/// not in use, the select button shows instead. Otherwise the locked pane shows the card's
	/// price and description. UpdateCard runs last because it reads characterInfo.activeSelf to
	/// decide which talent container to fill, so the window must already be switched.
	/// </summary>
	void OnCharacterClick (int id)
	{
		cardSelected = id;
		UserData userdata = UserData.instance;
		// cardlist holds owned card ids and curcardindex indexes into it; the first branch must
		// come before the Contains test, because the card in use is also contained in the list.
		if (id == userdata.cardlist [userdata.curcardindex]) {
			UpdateData ();

			SetActiveWindow (characterInfo);
			equipmentBoxContainer.SetActive (true);
			lockBoxContainer.SetActive (false);

			GameObjectVisitor.FindChild (equipmentBoxContainer, "Selected").SetActive (true);
			GameObjectVisitor.FindChild (equipmentBoxContainer, "SelectCharacterButton").SetActive (false);
			
		} else if (userdata.cardlist.Contains (id)) {
			UpdateData ();
			
			SetActiveWindow (characterInfo);
			equipmentBoxContainer.SetActive (true);
			lockBoxContainer.SetActive (false);

			GameObjectVisitor.FindChild (equipmentBoxContainer, "Selected").SetActive (false);
			GameObjectVisitor.FindChild (equipmentBoxContainer, "SelectCharacterButton").SetActive (true);
		} else {
			SetActiveWindow (lockCharacterInfo);
			equipmentBoxContainer.SetActive (false);
			lockBoxContainer.SetActive (true);

			PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (id);

			//按钮购买
			GameObjectVisitor.FindChild(lockBoxContainer, "payvalue").GetComponent<UILabel>().text = cardconfig.price.ToString();
			GameObjectVisitor.FindChild (lockCharacterInfo, "BuyCharacterButton").GetComponentInChildren<UILabel> ().text = cardconfig.price.ToString();
			GameObjectVisitor.FindChild (lockCharacterInfo, "Desc").GetComponent<UILabel> ().text = cardconfig.description;
		}

		UpdateCard (id);
	}

	/// <summary>
	/// Turns off the animation for the following refresh, so that redrawing after a data change
	/// does not play a stat-delta animation with stale equip ids.
	/// </summary>
	public override void UpdateData ()
	{
		bChangeDataAnim = false;
		refreshEquipBox ();
	}

	/// <summary>
	/// Writes the four top-level stats of the selected card at its advancement level into the base
	/// info labels. It does nothing while the character info pane is hidden, so callers must make
	/// that pane active first, as SetActiveWindow does.
	/// </summary>
	void updateEquipRelatedData ()
	{
		UserData userdata = UserData.instance;
		if (!characterInfo.activeSelf) {
			return;
		}

		//刷新最大速度，最大血量，最大飞行满值，最大加速满值
		int advlevel = 1;
		for (int i = 0; i < userdata.cardlist.Count; i++) {
			if (cardSelected == userdata.cardlist [i]) {
				advlevel = userdata.advancedlevellist [i];
			}
		}
		float speedvalue = userdata.GetBaseRunningSpeed (cardSelected, advlevel);
		GameObjectVisitor.FindChild (baseInfoContainer, "Detail_SpeedBack").GetComponentInChildren<UILabel> ().text = string.Format ("{0:0.0}", speedvalue);
		GameObjectVisitor.FindChild (baseInfoContainer, "Detail_HPBack").GetComponentInChildren<UILabel> ().text = userdata.GetHP (cardSelected, advlevel).ToString ();
		GameObjectVisitor.FindChild (baseInfoContainer, "Detail_FlyBack").GetComponentInChildren<UILabel> ().text = userdata.GetMaxFlyBuffValue (cardSelected, advlevel).ToString ();
		GameObjectVisitor.FindChild (baseInfoContainer, "Detail_SpeedupBack").GetComponentInChildren<UILabel> ().text = userdata.GetMaxSpeedBuffValue (cardSelected, advlevel).ToString ();
	}

	/// <summary>
	/// Redraws the ten equipment slots, types 0 to 9. A slot with an item shows its icon with its
	/// quality; an empty slot shows the "equipable" mark only when a better item exists for it. It
	/// then animates the stat change from the previous currentEquip to eid, and if eid is above
	/// zero it makes eid the inspected item. eid defaults to 0, meaning no new item was chosen;
	/// this method is also handed to the equipment list as its callback.
	/// </summary>
	void refreshEquipBox (int eid = 0)
	{
		indicatorlist = CheckBetterEquip ();

		UserData data = UserData.instance;
		ConfigManager manager = ConfigManager.instance;

		for (int i = 0; i < 10; i++) {
			GameObject equipbox = GameObjectVisitor.FindChild (gameObject, "EquipmentBox" + i);
			GameObject icon = GameObjectVisitor.FindChild (equipbox, "Sprite");
			GameObject indicator = GameObjectVisitor.FindChild (equipbox, "indicator");
			GameObject equipable = GameObjectVisitor.FindChild (equipbox, "equipable");

			// The icon prefab is added only the first time, when the slot has no child yet; later
			// calls update the existing prefab.
			if (icon.transform.childCount == 0) {
				UIHelper.AddIconPrefab (icon);
			}

			indicator.SetActive (indicatorlist.Contains ((Equipment.EquipType)i));

			// GetEquippedByType returns -1 for an empty slot here; any value above -1 is an equip
			// id that is turned into its item config for the icon.
			int equipeditem = data.equipment.GetEquippedByType ((Equipment.EquipType)i);
			if (equipeditem > -1) {
				equipable.SetActive (false);
				icon.SetActive (true);

				int itemid = manager.GetEquipConfigByEquipID (equipeditem).equipid;
				PELVELIAItemConfig itemcfg = manager.GetItemConfigByItemID (itemid);

				UIHelper.UpdateIconPrefab (icon, itemcfg.icon, false, false, itemcfg.quality);
			} else {
				icon.SetActive (false);
				// An empty slot trades the "better item" indicator for the "equipable" mark, so at
				// most one of the two shows for a slot that has nothing equipped.
				if (indicator.activeSelf) {
					indicator.SetActive (false);
					equipable.SetActive (true);
				} else {
					equipable.SetActive (false);
				}
			}
		}
		// The animation must run before currentEquip is replaced below, because it compares the
		// old id in currentEquip with the new one in eid.
		if (bChangeDataAnim) {
			PlayDataChangeAnimation (currentEquip, eid);
		} else {
			bChangeDataAnim = true;
		}

		if (eid > 0) {
			currentEquip = eid;
			UpdateEquipItemInfo ();
		}

		updateEquipRelatedData ();
	}

	/// <summary>
	/// Shows two floating labels: first the change in defense value, then, one second later, the
	/// change in effect value, which hides after two seconds. Missing configs count as zero values,
	/// and the defense and effect types come from the new item when there is one, otherwise from
	/// the old one. Example: old defense 10 and new 15 give a green "+5"; a new value equal to the
	/// old one gives red "0". If neither id is above zero, nothing is shown.
	/// </summary>
	void PlayDataChangeAnimation (int oldid, int newid)
	{
		PELVELIAEquipConfig oldeqconfig = oldid > 0 ? ConfigManager.instance.GetEquipConfigByEquipID (oldid) : null;
		PELVELIAEquipConfig neweqconfig = newid > 0 ? ConfigManager.instance.GetEquipConfigByEquipID (newid) : null;

		int resisttype = 0, effecttype = 0, oldresistvalue = 0, newresistvalue = 0;
		float oldeffectvalue = 0.0f, neweffectvalue = 0.0f;

		if (oldeqconfig != null) {
			oldresistvalue = oldeqconfig.defensevalue;
			oldeffectvalue = oldeqconfig.effectvalue;
			resisttype = (int)oldeqconfig.defensetype;
			effecttype = (int)oldeqconfig.effecttype;
		}
		if (neweqconfig != null) {
			newresistvalue = neweqconfig.defensevalue;
			neweffectvalue = neweqconfig.effectvalue;
			resisttype = (int)neweqconfig.defensetype;
			effecttype = (int)neweqconfig.effecttype;
		}

		if (oldeqconfig == null && neweqconfig == null) {
			return;
		}

		GameObject resistobject = GameObjectVisitor.FindChild (gameObject, "ResistChange");
		GameObject effectobject = GameObjectVisitor.FindChild (gameObject, "EffectChange");
		// The tweens are rewound before the labels are filled so a second change during a running
		// animation starts from the beginning again.
		resistobject.GetComponent<TweenAlpha> ().ResetToBeginning ();
		resistobject.GetComponent<TweenPosition> ().ResetToBeginning ();
		effectobject.GetComponent<TweenAlpha> ().ResetToBeginning ();
		effectobject.GetComponent<TweenPosition> ().ResetToBeginning ();

		int resistmarginvalue = newresistvalue - oldresistvalue;
		UILabel resistobjectlabel = resistobject.GetComponent<UILabel> ();
		if (resistmarginvalue > 0) {
			resistobjectlabel.color = Color.green;
			resistobjectlabel.text = ConfigManager.instance.GetMessageByKey (EQUIP_DEFENSE_TYPE + resisttype) + ": +" + resistmarginvalue;
		} else {
			resistobjectlabel.color = Color.red;
			resistobjectlabel.text = ConfigManager.instance.GetMessageByKey (EQUIP_DEFENSE_TYPE + resisttype) + ": " + resistmarginvalue;
		}
		resistobject.SetActive (true);

		resistobject.GetComponent<TweenAlpha> ().PlayForward ();
		resistobject.GetComponent<TweenPosition> ().PlayForward ();

		// The effect label is filled after this delayed call is scheduled but before the delay
		// elapses, so it already shows the new text when it appears.
		DelayExecute.Perform (1.0f, delegate {
			resistobject.SetActive (false);
			effectobject.SetActive (true);
			effectobject.GetComponent<TweenAlpha> ().PlayForward ();
			effectobject.GetComponent<TweenPosition> ().PlayForward ();
		});

		float effectmarginvalue = neweffectvalue - oldeffectvalue;
		UILabel effectobjectlabel = effectobject.GetComponent<UILabel> ();
		if (effectmarginvalue > 0) {
			effectobjectlabel.color = Color.green;
			effectobjectlabel.text = ConfigManager.instance.GetMessageByKey (EQUIP_EFFECT_TYPE + effecttype) + ": +" + effectmarginvalue;
		} else {
			effectobjectlabel.color = Color.red;
			effectobjectlabel.text = ConfigManager.instance.GetMessageByKey (EQUIP_EFFECT_TYPE + effecttype) + " " + effectmarginvalue;
		}

		DelayExecute.Perform (2.0f, delegate {
			effectobject.SetActive (false);
		});
	}

	/// <summary>
	/// Builds the list of slot types worth upgrading: for each equip item in the inventory, its
	/// type is added if nothing of that type is equipped or if its rate is higher than the equipped
	/// item's rate. Each type is added at most once; the early continue skips further checks once a
	/// type is already listed. Dictionary.Add requires that no two equipped items share a type,
	/// because a duplicate key throws.
	/// </summary>
	List<Equipment.EquipType> CheckBetterEquip ()
	{
		List<Equipment.EquipType> bettereqlist = new List<Equipment.EquipType> ();
		Dictionary<Equipment.EquipType,int> equippeditems = new Dictionary<Equipment.EquipType, int> ();

		foreach (int item in UserData.instance.equipment.items) {
			equippeditems.Add (Equipment.GetEquipType (item), item);
		}

		Inventory inventory = UserData.instance.inventory;
		Dictionary<string,int> items = inventory.GetItemsByType (PELVELIAItemConfig.Type.Equip);
		foreach (var item in items) {
			PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByInventoryKey (item.Key);
			Equipment.EquipType eqtype = Equipment.GetEquipType (equip.id);
			if (bettereqlist.Contains (eqtype)) {
				continue;
			}
			if (equippeditems.ContainsKey (eqtype)) {
				PELVELIAEquipConfig equippedequip = ConfigManager.instance.GetEquipConfigByEquipID (equippeditems [eqtype]);
				if (equip.rate > equippedequip.rate) {
					bettereqlist.Add (eqtype);
				}
			} else {
				bettereqlist.Add (eqtype);
			}
		}
		return bettereqlist;
	}

	#region Button Callback

	/// <summary>
	/// Opens the shop on its Treasure tab; the name check keeps other senders from triggering it.
	/// </summary>
	void onClickGetEquipButton (GameObject button)
	{
		if (button.name == "GetEqButton") {
			MainUIManager uimgr = MainUIManager.instance;
			GameObject go = uimgr.SetActivePanel (MainUIManager.PanelName.ShopPanel);
			go.GetComponent<ShopPanel> ().SetShopType (ShopPanel.ShopType.Treasure);
		}
	}

	/// <summary>
	/// Asks EquipManager to equip automatically; once it reports back, the info pane and slots are
	/// redrawn with the normal animation rules.
	/// </summary>
	void OnClickFastEquipButton (GameObject button)
	{
		EquipManager.instance.FastEquip (delegate {
			SetActiveWindow (characterInfo);
			refreshEquipBox ();
		});
	}

	void OnClickChangeButton (GameObject button)
	{
		SetActiveWindow (changeEquipList);
	}

	/// <summary>
	/// Plays the selected card's voice when the music preference key is missing or stored as the
	/// string "true"; any other stored value keeps it silent.
	/// </summary>
	void OnClickCharacterButton (GameObject button)
	{
		PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (cardSelected);
		if (!PlayerPrefs.HasKey ("GameMusicSwitch")) {
			charactervoice.clip = (AudioClip)AssetManager.instance.LoadResource ("Sounds/" + cardconfig.sound + "_" + UnityEngine.Random.Range (1, 2));
			charactervoice.Play ();
		} else {
			if (PlayerPrefs.GetString ("GameMusicSwitch") == "true") {
				charactervoice.clip = (AudioClip)AssetManager.instance.LoadResource ("Sounds/" + cardconfig.sound + "_" + UnityEngine.Random.Range (1, 2));
				charactervoice.Play ();
			}
		}
	}

	/// <summary>
	/// Unequips the inspected item. After the callback redraws the slots, currentEquip is set to
	/// -1, so UpdateEquipItemInfo switches to the change-equipment list, and the portrait toggle is
	/// then selected again.
	/// </summary>
	void OnClickTakeOffButton (GameObject button)
	{
		if (currentEquip > -1) {
			EquipManager.instance.UnEquip (currentEquip, delegate {
				SetActiveWindow (characterInfo);
				refreshEquipBox ();

				currentEquip = -1;
				UpdateEquipItemInfo ();

				GameObjectVisitor.FindChild (gameObject, "Character_Protrait").GetComponent<UIToggle> ().value = true;
			});
		}
	}

	/// <summary>
	/// Opens the smithy's upgrade window on the inspected item, using the inventory key built from
	/// its item id and equip id. This assumes currentEquip points at a real equip config.
	/// </summary>
	void OnClickUpgradeButton (GameObject button)
	{
		PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID (currentEquip);
		string itemkey = ConfigManager.instance.GetFormatInventoryKey (equip.equipid, equip.id);

		GameObject panel = MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.SmithyPanel);
		GameObject upgradePanel = GameObjectVisitor.FindChild (panel, "UpgradeWindow");
		upgradePanel.GetComponent<ReinforcementPanel> ().SetCurrentItem (itemkey);
	}

	/// <summary>
	/// Formats the summed equipment bonus of one effect type; by default it is shown as a
	/// percentage, so 0.15 becomes "15%", while bUsePercentage false prints the raw value.
	/// </summary>
	string GetEffectTypeValue (UserData userdata, PELVELIAEquipConfig.Effecttype type, bool bUsePercentage = true)
	{
		if (bUsePercentage) {
			return (userdata.equipment.GetEffectValue (type) * 100.0f).ToString () + "%";
		} else {
			return userdata.equipment.GetEffectValue (type).ToString ();
		}
	}

	/// <summary>
	/// Runs when a slot toggle changes and only acts when it turns on. It removes the first 12
	/// characters of the toggle's name and parses the rest as the slot type, so a toggle named like
	/// EquipmentBox3 from refreshEquipBox gives type 3. It then resets and fills the change list
	/// for that type with refreshEquipBox as its callback, and shows either the worn item or, for
	/// an empty slot (-1), the change list.
	/// </summary>
	public void OnEquipSelected ()
	{
		if (UIToggle.current.value) {
			int type = Int32.Parse (UIToggle.current.name.Substring (12));
			changeEquipList.GetComponent<EquipmentListHandler> ().ciShu = 0;
			changeEquipList.GetComponent<EquipmentListHandler> ().SetData (type, refreshEquipBox);
			currentEquip = UserData.instance.equipment.GetEquippedByType ((Equipment.EquipType)type);
			UpdateEquipItemInfo ();
		}
	}

	/// <summary>
	/// Fills the advancement popup for the selected card: both talents and their next-level text,
	/// base stats with the current advancement bonus removed, the next level's bonus, and the cost
	/// with colors for whether the player can pay. A null next-level struct means the card is at
	/// its highest level, so the button is disabled and labelled MAX_QUALITY. With bPlayAnimation,
	/// the bonus labels count up from the current bonus to the next one instead of being set at
	/// once.
	/// </summary>
	private void ShowAdvancedCharacterInfo (bool bPlayAnimation = false)
	{
		advancedCharacterInfo.SetActive (true);
		UserData userdata = UserData.instance;
		int advlevel = 1;
		for (int i = 0; i < userdata.cardlist.Count; i++) {
			if (cardSelected == userdata.cardlist [i]) {
				advlevel = userdata.advancedlevellist [i];
			}
		}
		PELVELIACharacterAdvancedStruct advancedstruct = userdata.GetCharacterAdvancedStructByLevel (cardSelected, advlevel);

		GameObject talent1 = GameObjectVisitor.FindChild (advancedCharacterInfo, "Talent1");
		GameObject talent2 = GameObjectVisitor.FindChild (advancedCharacterInfo, "Talent2");
		updateTalent (advlevel, talent1, advancedstruct.talent1_icon);
		updateTalent (advlevel, talent2, advancedstruct.talent2_icon);

		PELVELIACharacterAdvancedStruct nextstruct = userdata.GetCharacterAdvancedStructByLevel (cardSelected, advlevel + 1);
		PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (cardSelected);

		GameObjectVisitor.FindChild (talent1, "TalentLabel").GetComponent<UILabel> ().text = advancedstruct.talent1_name;
		GameObjectVisitor.FindChild (talent2, "TalentLabel").GetComponent<UILabel> ().text = advancedstruct.talent2_name;
		string talent1value = getTalentValue (advancedstruct.talent1_type, advancedstruct.talent1_value);
		UILabel talent1label = GameObjectVisitor.FindChild (talent1, "TalentInfo").GetComponent<UILabel> ();
		UILabel nexttalent1label = GameObjectVisitor.FindChild (talent1, "NextTalentInfo").GetComponent<UILabel> ();
		talent1label.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + "_talent_1"), talent1value);
		if (nextstruct != null) {
			string nexttalent1value = getTalentValue (nextstruct.talent1_type, nextstruct.talent1_value);
			nexttalent1label.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + "_talent_1_next"), nexttalent1value);
		} else {
			nexttalent1label.text = ConfigManager.instance.GetMessageByKey ("MAX_QUALITY");
		}

		string talent2value = getTalentValue (advancedstruct.talent2_type, advancedstruct.talent2_value);
		UILabel talent2label = GameObjectVisitor.FindChild (talent2, "TalentInfo").GetComponent<UILabel> ();
		UILabel nexttalent2label = GameObjectVisitor.FindChild (talent2, "NextTalentInfo").GetComponent<UILabel> ();
		talent2label.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + "_talent_2"), talent2value);
		if (nextstruct != null) {
			string nexttalent2vale = getTalentValue (nextstruct.talent2_type, nextstruct.talent2_value);
			nexttalent2label.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + "_talent_2_next"), nexttalent2vale);
		} else {
			nexttalent2label.text = ConfigManager.instance.GetMessageByKey ("MAX_QUALITY");
		}

		//各种值
		float basespeed = userdata.GetBaseRunningSpeed (cardSelected, advlevel) - advancedstruct.speed;
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedBack"), "Label").GetComponent<UILabel> ().text = string.Format ("{0:0.0}", basespeed);
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_HPBack"), "Label").GetComponent<UILabel> ().text = (userdata.GetHP (cardSelected, advlevel) - advancedstruct.hp).ToString ();
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_FlyBack"), "Label").GetComponent<UILabel> ().text = (userdata.GetMaxFlyBuffValue (cardSelected, advlevel) - advancedstruct.fb).ToString ();
		GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedupBack"), "Label").GetComponent<UILabel> ().text = (userdata.GetMaxSpeedBuffValue (cardSelected, advlevel) - advancedstruct.sb).ToString ();

		//下一等级的属性
		if (bPlayAnimation && nextstruct != null) {
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedBack"), "AddLabel").GetComponent<LabelIncreaseAnimation> ().PlayAnimation (advancedstruct.speed, nextstruct.speed, 1.0f, "+{0:F1}");
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_HPBack"), "AddLabel").GetComponent<LabelIncreaseAnimation> ().PlayAnimation (advancedstruct.hp, nextstruct.hp, 1.0f, "+{0:F0}");
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_FlyBack"), "AddLabel").GetComponent<LabelIncreaseAnimation> ().PlayAnimation (advancedstruct.fb, nextstruct.fb, 1.0f, "+{0:F0}");
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedupBack"), "AddLabel").GetComponent<LabelIncreaseAnimation> ().PlayAnimation (advancedstruct.sb, nextstruct.sb, 1.0f, "+{0:F0}");
		} else {
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedBack"), "AddLabel").GetComponent<UILabel> ().text = nextstruct != null ? ("+" + nextstruct.speed) : string.Empty;
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_HPBack"), "AddLabel").GetComponent<UILabel> ().text = nextstruct != null ? ("+" + nextstruct.hp) : string.Empty;
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_FlyBack"), "AddLabel").GetComponent<UILabel> ().text = nextstruct != null ? ("+" + nextstruct.fb) : string.Empty;
			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Detail_SpeedupBack"), "AddLabel").GetComponent<UILabel> ().text = nextstruct != null ? ("+" + nextstruct.sb) : string.Empty;
		}

		GameObjectVisitor.FindChild (advancedCharacterInfo, "CharacterLabel").GetComponent<UILabel> ().text = cardconfig.name + " " + advlevel.ToString () + ConfigManager.instance.GetMessageByKey ("QUALITY_LEVEL");
		//金币钻石的显示 或者 消耗物品的显示
		string itemstr = advancedstruct.item2_id == 0 ? "NEED_GOLD" : "NEED_DIAMOND";
		GameObjectVisitor.FindChild (advancedCharacterInfo, "CoinGemLabel").GetComponent<UILabel> ().text = ConfigManager.instance.GetMessageByKey (itemstr);
		//角色头像
		GameObjectVisitor.FindChild (advancedCharacterInfo, "CharacterIcon").GetComponent<UISprite> ().spriteName = cardconfig.headicon;

		//升级按钮
		if (nextstruct == null) {
			GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCharacterButton").GetComponent<UIButton> ().isEnabled = false;
			GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCharacterButton").GetComponentInChildren<UILabel> ().text = ConfigManager.instance.GetMessageByKey ("MAX_QUALITY");
		} else {
			GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCharacterButton").GetComponent<UIButton> ().isEnabled = true;
			GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeCharacterButton").GetComponentInChildren<UILabel> ().text = ConfigManager.instance.GetMessageByKey ("CHARACTER_ADVANCED_UPGRADE");
		}

		int itemid = advancedstruct.item1_id, itemcount = advancedstruct.item1_value;
		int coinorgemid = advancedstruct.item2_id, coinorgemcount = advancedstruct.item2_value;
		int hascount = userdata.inventory.GetItemCount (itemid.ToString ());
		int hascoinorgem = coinorgemid == 0 ? userdata.coin : userdata.gem;
		// The counts use NGUI color markup: red [ff0000] when the player holds less than needed
		// and green [00ff00] otherwise, closed by [-]. For example, 3 of 5 fragments is drawn as a
		// red 3 followed by "/5".
		string itemstrvalue = hascount < itemcount ? ("[ff0000]" + hascount.ToString () + "[-]/" + advancedstruct.item1_value.ToString ()) : ("[00ff00]" + hascount.ToString () + "[-]/" + advancedstruct.item1_value.ToString ());
		string coinorgemvalue = hascoinorgem < coinorgemcount ? ("[ff0000]" + advancedstruct.item2_value.ToString () + "[-]") : ("[00ff00]" + advancedstruct.item2_value.ToString () + "[-]");
		GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeLabel1").GetComponent<UILabel> ().text = itemstrvalue;
		GameObjectVisitor.FindChild (advancedCharacterInfo, "UpgradeLabel2").GetComponent<UILabel> ().text = coinorgemvalue;

		GameObjectVisitor.FindChild (advancedCharacterInfo, "NextAdvLabel").GetComponent<UILabel> ().text = (advlevel + 1).ToString () + ConfigManager.instance.GetMessageByKey ("QUALITY_LEVEL");
	}

	/// <summary>
	/// Checks the two advancement costs in order: fragments first, which offers to open the
	/// treasure shop, and then coin or gem, which opens the matching purchase notice. Only when
	/// both are met does it post the level-up request. On success it stores the new coin, gem,
	/// inventory and level list, redraws through OnCharacterClick, and plays the star animation for
	/// advlevel + 1, which is the level read before the request.
	/// </summary>
	private void DoUpgradeCharacter ()
	{
		UserData userdata = UserData.instance;
		int advlevel = 1;
		for (int i = 0; i < userdata.cardlist.Count; i++) {
			if (cardSelected == userdata.cardlist [i]) {
				advlevel = userdata.advancedlevellist [i];
			}
		}
		PELVELIACharacterAdvancedStruct advancedstruct = userdata.GetCharacterAdvancedStructByLevel (cardSelected, advlevel);

		int itemid = advancedstruct.item1_id, itemcount = advancedstruct.item1_value;
		int coinorgemid = advancedstruct.item2_id, coinorgemcount = advancedstruct.item2_value;
		int hascount = userdata.inventory.GetItemCount (itemid.ToString ());
		int hascoinorgem = coinorgemid == 0 ? userdata.coin : userdata.gem;

		MainUIManager uimgr = MainUIManager.instance;
		if (hascount < itemcount) {
			//碎片不足 弹出提示购买碎片
			MainUIManager.instance.ShowCustomMessageBox (ConfigManager.instance.GetMessageByKey ("IF_USETHECHEST"), delegate {
				GameObject go = uimgr.SetActivePanel (MainUIManager.PanelName.ShopPanel);
				go.GetComponent<ShopPanel> ().SetShopType (ShopPanel.ShopType.Treasure);
			});
		} else {
			if (hascoinorgem < coinorgemcount) {
				//金币钻石不足
				if (coinorgemid == 0) {
					uimgr.ShowMessageBox (NoticePanel.MessageType.BuyCoin);
				} else {
					uimgr.ShowMessageBox (NoticePanel.MessageType.BuyGem);
				}
			} else {
				//行 进行升级
				ActionParamCardLevelUp cmd = new ActionParamCardLevelUp ();
				cmd.cardid = cardSelected;
				MainUIManager.instance.ShowIndicatorPanel (true);
				// A non-zero status ends the callback after hiding the loading indicator, so none
				// of the local data changes.
				NetClient.instance.Post<PELVELIAUserBlob> (cmd, delegate(int status, PELVELIAUserBlob ret) {
					MainUIManager.instance.ShowIndicatorPanel (false);
					if (status != 0) {
						return;
					}
					userdata.UpdateData (UserData.UpdateType.Coin, ret.coin);//消耗着道具或物品
					userdata.UpdateData (UserData.UpdateType.Gem, ret.gem);//消耗着道具或物品
					userdata.UpdateData (UserData.UpdateType.Inventory, ret.inventory);
					userdata.advancedlevellist = new List<int> (JsonReader.Deserialize<int[]> (ret.advancedlevellist));//等级提升
					OnCharacterClick (cardSelected);//刷新
					ShowUpgradeAnimation (advlevel + 1);
				});
			}
		}
	}

	/// <summary>
	/// Shows the level-up effect for one second, redraws the popup with counting labels, and
	/// replays the alpha and scale tweens of the GoldStar for the given level on both Talent1 and
	/// Talent2.
	/// </summary>
	private void ShowUpgradeAnimation (int level)
	{
		GameObject effect = GameObjectVisitor.FindChild (advancedCharacterInfo, "pinjietisheng");
		effect.SetActive (true);
		ShowAdvancedCharacterInfo (true);
		for (int i = 1; i <= 2; i++) {
			GameObject starobj = GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (advancedCharacterInfo, "Talent" + i), "GoldStar" + level);
			TweenAlpha ta = starobj.GetComponent<TweenAlpha> ();
			ta.enabled = true;
			ta.ResetToBeginning ();
			ta.PlayForward ();
			TweenScale ts = starobj.GetComponent<TweenScale> ();
			ts.enabled = true;
			ts.ResetToBeginning ();
			ts.PlayForward ();
		}
		DelayExecute.Perform (1.0f, delegate {
			effect.SetActive (false);
		});
	}

	/// <summary>
	/// Both buttons share this handler: the character screen's button opens the popup, and the
	/// popup's own button performs the upgrade.
	/// </summary>
	private void OnClickUpgradeCharacterButton (GameObject button)
	{
		if (button.name == "GetCharacterButton") {
			ShowAdvancedCharacterInfo ();
		} else if (button.name == "UpgradeCharacterButton") {
			DoUpgradeCharacter ();
		}
	}

	/// <summary>
	/// Formats a talent value by its type: type 1 is scaled by 0.01 and shown as a percentage (500
	/// becomes "5%"), type 2 is shown as is, and any other type gives an empty string.
	/// </summary>
	private string getTalentValue (int tt, float tv)
	{
		string talentvalue = string.Empty;
		if (tt == 1) {
			//值 + "%"
			talentvalue = (tv * 0.01f).ToString () + "%";
		} else if (tt == 2) {
			//值
			talentvalue = tv.ToString ();
		}
		return talentvalue;
	}

	/// <summary>
	/// Shows the details pane for the inspected item (name, icon, description, level, defense and
	/// effect) and its better-item indicator. When currentEquip is -1 it shows the change-equipment
	/// list instead. The defense row only shows for items whose defense type is not None.
	/// </summary>
	void UpdateEquipItemInfo ()
	{
		if (currentEquip > -1) {
			SetActiveWindow (iteminfo);

			PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID (currentEquip);
			PELVELIAItemConfig baseitem = ConfigManager.instance.GetItemConfigByItemID (equip.equipid);

			Debug.Log (baseitem.name);

			GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (iteminfo, "ItemTitle"), "ItemName").GetComponent<UILabel> ().text = baseitem.name;
			GameObject itempic = GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (iteminfo, "ItemTitle"), "Item");
			if (itempic.transform.childCount == 0) {
				UIHelper.AddIconPrefab (itempic);
			}
			UIHelper.UpdateIconPrefab (itempic, baseitem.icon, false, false, baseitem.quality);
			GameObjectVisitor.FindChild (iteminfo, "Character_Str_ItemIntro").GetComponent<UILabel> ().text = baseitem.desc;
			GameObjectVisitor.FindChild (iteminfo, "ItemLv").GetComponent<UILabel> ().text = "Lv " + equip.level;
			GameObject defense = GameObjectVisitor.FindChild (iteminfo, "Defense");
			defense.SetActive (equip.defensetype != SkillFactory.HitType.None);
			if (equip.defensetype != SkillFactory.HitType.None) {
				GameObjectVisitor.FindChild (iteminfo, "Character_Str_DefenseType").GetComponent<UILabel> ().text = ConfigManager.instance.GetMessageByKey (EQUIP_DEFENSE_TYPE + (int)equip.defensetype) + ":";
				GameObjectVisitor.FindChild (iteminfo, "Character_Str_DefenseValue").GetComponent<UILabel> ().text = equip.defensevalue.ToString ();
			}
			GameObjectVisitor.FindChild (iteminfo, "Character_Str_EffectType").GetComponent<UILabel> ().text = ConfigManager.instance.GetMessageByKey (EQUIP_EFFECT_TYPE + (int)equip.effecttype) + ":";
			float val = equip.effectvalue;
			// Effect values of 1 or more, and every HPResumeAdd value, are shown as plain numbers;
			// smaller values are fractions shown as percentages, so 0.2 becomes "20%".
			if (val >= 1 || equip.effecttype == PELVELIAEquipConfig.Effecttype.HPResumeAdd) {
				GameObjectVisitor.FindChild (iteminfo, "Character_Str_EffectValue").GetComponent<UILabel> ().text = val.ToString ();
			} else {
				GameObjectVisitor.FindChild (iteminfo, "Character_Str_EffectValue").GetComponent<UILabel> ().text = (val * 100).ToString () + "%";
			}
			// Reads indicatorlist, so refreshEquipBox or OnEquipSelected must have filled it
			// before this runs.
			GameObjectVisitor.FindChild (iteminfo, "indicator").SetActive (indicatorlist.Contains (Equipment.GetEquipType (currentEquip)));
		} else {
			SetActiveWindow (changeEquipList);
		}
	}

	/// <summary>
	/// Makes one of four panes visible and hides the other three; any other object passed in
	/// changes nothing. Showing the character info pane also selects the portrait toggle and,
	/// unless bUpdate is false, refreshes its stat labels.
	/// </summary>
	void SetActiveWindow (GameObject go, bool bUpdate = true)
	{
		if (go == characterInfo) {
			characterTexture.GetComponent<UIToggle> ().value = true;
			go.SetActive (true);
			changeEquipList.SetActive (false);
			iteminfo.SetActive (false);
			lockCharacterInfo.SetActive (false);
			if (bUpdate) {
				updateEquipRelatedData ();
			}
		} else if (go == changeEquipList) {
			go.SetActive (true);
			characterInfo.SetActive (false);
			iteminfo.SetActive (false);
			lockCharacterInfo.SetActive (false);
		} else if (go == iteminfo) {
			go.SetActive (true);
			characterInfo.SetActive (false);
			changeEquipList.SetActive (false);
			lockCharacterInfo.SetActive (false);
		} else if (go == lockCharacterInfo) {
			go.SetActive (true);
			characterInfo.SetActive (false);
			changeEquipList.SetActive (false);
			iteminfo.SetActive (false);
		}
	}

	/// <summary>
	/// Within the talent's Stars container, turns on each GoldStar child whose number, taken from
	/// the name after its 8-letter prefix, is below the advancement level, and turns off the rest.
	/// At level 3, GoldStar1 and GoldStar2 show and GoldStar3 is hidden. It also sets the talent
	/// icon.
	/// </summary>
	void updateTalent (int advancedlevel, GameObject gobj, string spritename)
	{
		GameObjectVisitor.VisitChildren (GameObjectVisitor.FindChild (gobj, "Stars"), delegate(GameObject go) {
			if (go.name.Contains ("GoldStar")) {
				if (int.Parse (go.name.Substring (8)) < advancedlevel) {
					go.SetActive (true);
				} else {
					go.SetActive (false);
				}
			}
		}, 0);
		GameObjectVisitor.FindChild (gobj, "Icon").GetComponent<UISprite> ().spriteName = spritename;
	}

	/// <summary>
	/// Fills the shared title area for a card: name, player level, star sprite and marker, voice,
	/// talents, advancement level label, character animation, and the state of the upgrade button.
	/// The talents go into the base info container when the character info pane is showing, and
	/// into the locked pane otherwise.
	/// </summary>
	void UpdateCard (int id)
	{
		UserData userdata = UserData.instance;
		PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (id);
		GameObjectVisitor.FindChild (gameObject, "Character_Str_PlayerName").GetComponent<UILabel> ().text = cardconfig.name;
		GameObjectVisitor.FindChild (gameObject, "Character_Str_Lv").GetComponent<UILabel> ().text = userdata.level.ToString ();
		GameObject starobj = GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (GameObjectVisitor.FindChild (gameObject, "Content_L_BG"), "CharacterTitle"), "star");
		UISprite staricon = starobj.GetComponentInChildren<UISprite> ();
		string spritename1 = "character_star_";
		// Cards with a star count of 1 or less use the "2" star sprite, while the loop below still
		// turns on only the star_N marker equal to the card's star count, for N from 1 to 5.
		string spritensub2 = cardconfig.star > 1 ? cardconfig.star.ToString () : "2";
		staricon.spriteName = spritename1 + spritensub2;
		for (int i = 1; i < 6; i++) {
			GameObjectVisitor.FindChild (starobj, "star_" + i).SetActive (cardconfig.star == i);
		}

		if (!PlayerPrefs.HasKey ("GameMusicSwitch")) {
			charactervoice.clip = (AudioClip)AssetManager.instance.LoadResource ("Sounds/" + cardconfig.sound + "_" + UnityEngine.Random.Range (1, 2));
			charactervoice.Play ();
		} else {
			if (PlayerPrefs.GetString ("GameMusicSwitch") == "true") {
				charactervoice.clip = (AudioClip)AssetManager.instance.LoadResource ("Sounds/" + cardconfig.sound + "_" + UnityEngine.Random.Range (1, 2));
				charactervoice.Play ();
			}
		}

		int advlevel = 1;
		for (int i = 0; i < userdata.cardlist.Count; i++) {
			if (id == userdata.cardlist [i]) {
				advlevel = userdata.advancedlevellist [i];
			}
		}
		GameObject container = lockCharacterInfo;
		if (characterInfo.activeSelf) {
			container = baseInfoContainer;
		}
		PELVELIACharacterAdvancedStruct advancedstruct = userdata.GetCharacterAdvancedStructByLevel (cardconfig.id, advlevel);
		GameObject talent1 = GameObjectVisitor.FindChild (container, "Talent1");
		GameObject talent2 = GameObjectVisitor.FindChild (container, "Talent2");
		updateTalent (advlevel, talent1, advancedstruct.talent1_icon);
		updateTalent (advlevel, talent2, advancedstruct.talent2_icon);
		GameObjectVisitor.FindChild (talent1, "Label").GetComponent<UILabel> ().text = advancedstruct.talent1_name;
		GameObjectVisitor.FindChild (talent2, "Label").GetComponent<UILabel> ().text = advancedstruct.talent2_name;

		GameObjectVisitor.FindChild (baseInfoContainer, "AdvancedLabel").GetComponent<UILabel> ().text = advlevel.ToString () + ConfigManager.instance.GetMessageByKey ("QUALITY_LEVEL");
		AssetManager.instance.LoadLWFCharacterAssets (cardconfig.frontanimation, GameObjectVisitor.FindChild (gameObject, "characterimage"));

		//升级按钮
		PELVELIACharacterAdvancedStruct nextstruct = userdata.GetCharacterAdvancedStructByLevel (cardconfig.id, advlevel + 1);
		GameObject upgradebutton = GameObjectVisitor.FindChild (gameObject, "GetCharacterButton");
		// The button and its label are checked for null here, unlike the other lookups, so a
		// layout without them is skipped instead of failing.
		if (upgradebutton != null && upgradebutton.GetComponentInChildren<UILabel> () != null) {
			if (nextstruct == null) {
				upgradebutton.GetComponent<UIButton> ().isEnabled = false;
				upgradebutton.GetComponentInChildren<UILabel> ().text = ConfigManager.instance.GetMessageByKey ("MAX_QUALITY");
			} else {
				upgradebutton.GetComponent<UIButton> ().isEnabled = true;
				upgradebutton.GetComponentInChildren<UILabel> ().text = ConfigManager.instance.GetMessageByKey ("CHARACTER_ADVANCED_UPGRADE");
			}
		}
	}

	/// <summary>
	/// One handler for three close buttons, picked by name: the main one returns to the main panel
	/// and plays the close sound, and the others only hide their own popup.
	/// </summary>
	void onClickCloseButton (GameObject button)
	{
		if (button.name == "CloseButton") {
			gameObject.GetComponentInChildren<CharacterListHandler> ().CloseToggle ();
			MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.MainPanel);
			UIAudioManagement.Instance.PlayFX_close ();
		} else if (button.name == "DetailCloseButton") {
			detailInfoContainer.SetActive (false);
		} else if (button.name == "UpgradeCloseButton") {
			advancedCharacterInfo.SetActive (false);
		}
	}

	/// <summary>
	/// Asks for confirmation with the card's price. The gem check runs only after the player
	/// confirms, and the purchase is posted only if gems cover the price. On success the gem total,
	/// owned card list and level list are replaced from the reply, and the card is shown again, now
	/// as owned.
	/// </summary>
	void OnClickBuyCharacterButton (GameObject button)
	{
		ConfigManager confmgr = ConfigManager.instance;
		PELVELIACardConfig cardconfig = confmgr.GetCardConfigByID (cardSelected);
		int curprice = cardconfig.price;
		string confirmMessage = string.Format (ConfigManager.instance.GetMessageByKey ("IFBUYCHARACTER"), curprice);
		MainUIManager.instance.ShowCustomMessageBox (confirmMessage, delegate {
			UserData userdata = UserData.instance;
			if (userdata.gem < curprice) {
				MainUIManager.instance.ShowMessageBox (NoticePanel.MessageType.BuyGem);
				return;
			}
			ActionParamPurchaseCharacter cmd = new ActionParamPurchaseCharacter ();
			cmd.character = cardSelected;
			MainUIManager.instance.ShowIndicatorPanel (true);
			NetClient.instance.Post<PELVELIAUserBlob> (cmd, delegate(int status, PELVELIAUserBlob ret) {
				MainUIManager.instance.ShowIndicatorPanel (false);
				if (status != 0) {
					return;
				}
				userdata.UpdateData (UserData.UpdateType.Gem, ret.gem);
				userdata.cardlist = new List<int> (JsonReader.Deserialize<int[]> (ret.cardlist));
				userdata.advancedlevellist = new List<int> (JsonReader.Deserialize<int[]> (ret.advancedlevellist));
				OnCharacterClick (cardSelected);
			});
		});
	}

	/// <summary>
	/// Escape or the device back key closes the topmost layer: the detail popup first, then the
	/// advancement popup, and otherwise the whole panel, in the same way as the close button.
	/// Nothing happens while UserData reports the tutorial flow.
	/// </summary>
	private void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp (UICamera.KEYCODE_BACK)) {
			if (UserData.instance.IsInFTUE ()) {
				return;
			}

			if (detailInfoContainer.activeSelf) {
				detailInfoContainer.SetActive (false);
			} else if (advancedCharacterInfo.activeSelf) {
				advancedCharacterInfo.SetActive (false);
			} else {
				gameObject.GetComponentInChildren<CharacterListHandler> ().CloseToggle ();
				MainUIManager.instance.SetActivePanel (MainUIManager.PanelName.MainPanel);
				UIAudioManagement.Instance.PlayFX_close ();
			}
		}
	}

	/// <summary>
	/// Finds the selected card's index in the owned list, falling back to 0 if it is not found, and
	/// asks the server to make it the card in use. On success the new index is stored and the
	/// character list is told, so its selection display can update.
	/// </summary>
	void OnClickSelectCharacterButton (GameObject button)
	{
		int index = 0;
		for (int i = 0; i < UserData.instance.cardlist.Count; i++) {
			if (cardSelected == UserData.instance.cardlist [i]) {
				index = i;
				break;
			}
		}
		ActionParamChangeCharacter cmd = new ActionParamChangeCharacter ();
		cmd.newindex = index;
		MainUIManager.instance.ShowIndicatorPanel (true);
		NetClient.instance.Post<PELVELIAUserBlob> (cmd, delegate(int status, PELVELIAUserBlob ret) {
			MainUIManager.instance.ShowIndicatorPanel (false);
			if (status != 0) {
				return;
			}
			UserData.instance.curcardindex = ret.curcardindex;
			gameObject.GetComponentInChildren<CharacterListHandler> ().OnClickSelectCharacter ();
		});
	}

	/// <summary>
	/// Opens the detail popup and fills it with the summed equipment bonuses. Every effect except
	/// HPResumeAdd is shown as a percentage, and the four defense values come straight from
	/// UserData.
	/// </summary>
	void onClickDetailButton (GameObject button)
	{
		UserData userdata = UserData.instance;
		detailInfoContainer.SetActive (true);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_SpeedUpAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.SpeedBuffAdd);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_FlyAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.FlyComsumeReduce);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_SprintSpeedAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.SprintSpeedAdd);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_CoinAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.CoinAdd);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DeadTimeAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.DeadTimeReduce);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DamageAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.DamageReduce);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_HPResumeAdd").GetComponentInChildren<UILabel> ().text = GetEffectTypeValue (userdata, PELVELIAEquipConfig.Effecttype.HPResumeAdd, false);
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DefenseStun").GetComponentInChildren<UILabel> ().text = userdata.GetDefenseValue (SkillFactory.HitType.Stun).ToString ();
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DefenseDisturb").GetComponentInChildren<UILabel> ().text = userdata.GetDefenseValue (SkillFactory.HitType.Disturb).ToString ();
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DefenseTransform").GetComponentInChildren<UILabel> ().text = userdata.GetDefenseValue (SkillFactory.HitType.Transform).ToString ();
		GameObjectVisitor.FindChild (detailInfoContainer, "Detail_DefenseTranslate").GetComponentInChildren<UILabel> ().text = userdata.GetDefenseValue (SkillFactory.HitType.Distance).ToString ();
	}

	/// <summary>
	/// On press, shows the shared talent tip next to the pressed icon and fills it with the current
	/// and next value of talent 1 or 2. Any icon not named TalentTipIcon1 is treated as talent 2.
	/// On release, the tip is hidden.
	/// </summary>
	void OnPressTalentTipIcon (GameObject go, bool bPressed)
	{
		if (bPressed) {
			talentTip.SetActive (true);
			// The tip is placed under the icon's parent to set its offset 100 units to the left
			// there, and is then moved back under the panel.
			GameObject_Hierarchy.ChangeParent (talentTip, go.transform.parent.gameObject, false);
			talentTip.transform.localPosition = new Vector3 (-100, 0, 0);
			GameObject_Hierarchy.ChangeParent (talentTip, gameObject, false);
			UserData userdata = UserData.instance;
			int advlevel = 1;
			for (int i = 0; i < userdata.cardlist.Count; i++) {
				if (cardSelected == userdata.cardlist [i]) {
					advlevel = userdata.advancedlevellist [i];
				}
			}
			PELVELIACharacterAdvancedStruct advancedstruct = userdata.GetCharacterAdvancedStructByLevel (cardSelected, advlevel);
			PELVELIACharacterAdvancedStruct nextstruct = userdata.GetCharacterAdvancedStructByLevel (cardSelected, advlevel + 1);
			UILabel currentlabel = GameObjectVisitor.FindChild (talentTip, "current_talent").GetComponent<UILabel> ();
			UILabel nextlabel = GameObjectVisitor.FindChild (talentTip, "next_talent").GetComponent<UILabel> ();
			string currentvalue, nextvalue, labelmsg, labelmsgnext;
			if (go.name == "TalentTipIcon1") {
				currentvalue = getTalentValue (advancedstruct.talent1_type, advancedstruct.talent1_value);
				labelmsg = "_talent_1";
				labelmsgnext = "_talent_1_next";
				nextvalue = nextstruct != null ? getTalentValue (nextstruct.talent1_type, nextstruct.talent1_value) : string.Empty;
			} else {
				currentvalue = getTalentValue (advancedstruct.talent2_type, advancedstruct.talent2_value);
				labelmsg = "_talent_2";
				labelmsgnext = "_talent_2_next";
				nextvalue = nextstruct != null ? getTalentValue (nextstruct.talent2_type, nextstruct.talent2_value) : string.Empty;
			}
			// The message for the card and talent is used as a format string, with the value
			// inserted in green markup; a card at its highest level gets MAX_QUALITY instead of a
			// next-level line.
			currentlabel.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + labelmsg), "[00ff00]" + currentvalue + "[-]");
			if (nextstruct != null) {
				nextlabel.text = string.Format (ConfigManager.instance.GetMessageByKey ("Character_" + cardSelected.ToString () + labelmsgnext), "[00ff00]" + nextvalue + "[-]");
			} else {
				nextlabel.text = ConfigManager.instance.GetMessageByKey ("MAX_QUALITY");
			}
		} else {
			talentTip.SetActive (false);
		}
	}

	#endregion
}
