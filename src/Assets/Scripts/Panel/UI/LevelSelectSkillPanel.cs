/*
 * Runs the pre-level skill selection panel. Awake binds the active and passive grids, the five
 * selection slots and the buttons. Each OnEnable copies the player's saved skill lists into
 * working lists, rebuilds both grids (adding skill-ticket items only in some battle types) and
 * restores the slot icons and auto-slot markers. Clicks on grid items, slots and check icons
 * change only the working lists and the displayed runner value. UserData is written only by
 * OnClickStartButton, so leaving with the back button discards every change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Uses grid1 and grid2 (active and passive grids) and activeItems and deactiveItems (lists of
/// upgrade ids) from SkillActiveHandler; refresh fills those two lists.
/// </summary>
public class LevelSelectSkillPanel : SkillActiveHandler
{
	private enum SlotType
	{
		Active,
		Passive
	}

	/// <summary>
	/// Sprite name that marks an empty selection slot; code compares slot sprites against it to
	/// tell filled slots from empty ones.
	/// </summary>
	private string			defaultstr = "btn_select";

	private GameObject passivegrid;
	private GameObject activegrid;
	private UIScrollView scrollview;

	// slot
	private List<UISprite> selspritelist = new List<UISprite>();

	// label
	private UILabel countLabel;
	private UILabel maxpassive;
	private UILabel autonumlabel;

	// button reference
	private GameObject startgo;

	private bool bCanStartGame = false;
	private int  unlockCount = 0;
	private UILabel runnervalue;

	/// <summary>
	/// Working copies edited while the panel is open; tickets never enter initiativeskills, so they
	/// don't count toward the runner value.
	/// </summary>
	private List<int> passiveskills = new List<int>();
	private List<int> initiativeskills = new List<int>();

	/// <summary>
	/// Minimum player level at which LongTapSelButton lets a slot be marked as auto.
	/// </summary>
	private int autoslotlocklevel = 14;
	/// <summary>
	/// The active/passive tab being shown; it starts as Active, the enum's default value.
	/// </summary>
	private SlotType slot;

	private System.Action closecallback;

	/// <summary>
	/// autonum is how many auto markers can still be placed; maxautonum is min(viplevel / 2, 5),
	/// e.g. VIP 7 gives 3 and VIP 12 gives 5.
	/// </summary>
	private int autonum;
	private int maxautonum;	
	/// <summary>
	/// Time.time of the last press on a selection slot, used by OnPressSelSkill to tell a short tap
	/// from a long hold.
	/// </summary>
	private float pressdowntime;

	void Awake()
	{
		activegrid = GameObjectVisitor.FindChild(gameObject, "activeskillgrid");
		passivegrid = GameObjectVisitor.FindChild(gameObject, "passiveskillgrid");

		grid1 = activegrid.GetComponent<UIGrid>();
		grid2 = passivegrid.GetComponent<UIGrid>();
		scrollview = GameObjectVisitor.FindChild(gameObject, "scrollview").GetComponent<UIScrollView>();
		countLabel = GameObjectVisitor.FindChild(gameObject, "CountLabel").GetComponent<UILabel>();
		maxpassive = GameObjectVisitor.FindChild(gameObject, "MaxPassive").GetComponent<UILabel>();
		autonumlabel = GameObjectVisitor.FindChild(gameObject, "AutoNum").GetComponent<UILabel>();

		// Slots SelSkill1 to SelSkill5 land at list indexes 0 to 4; later code relies on this
		// order to count unlocked slots and to index the auto-slot list.
		for (int i = 1; i <= 5; ++i)
		{
			GameObject obj = GameObjectVisitor.FindChild(gameObject, "SelSkill" + i);
			UISprite sprite = obj.GetComponent<UISprite>();
			selspritelist.Add(sprite);

			UIEventListener.Get(obj).onPress = OnPressSelSkill;
		}

		startgo = GameObjectVisitor.FindChild(gameObject, "StartButton");
		UIEventListener.Get(startgo).onClick = OnClickStartButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "AutoButton")).onClick = OnClickAutoButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ActiveTab")).onClick = OnClickActiveTab;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PassiveTab")).onClick = OnClickPassiveTab;
		// This only clears the flag; the start button stays clickable, and OnClickStartButton
		// shows a tooltip while the flag is false.
		SetStartButtonState(false);

		runnervalue = GameObjectVisitor.FindChild(gameObject, "RunnerValue").GetComponent<UILabel>();

		maxautonum = Mathf.Min(UserData.instance.viplevel / 2, 5);
		autonum = maxautonum;

	}

	void Start()
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "BackButton")).onClick = OnClickBackButton;
		UpdateAutoNumber();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
		{
			// The hardware back key is ignored while the player is in FTUE.
			if( ! UserData.instance.IsInFTUE() )
				OnClickBackButton(null);
		}
	}

	void OnEnable()
	{
		ResetItemShadow();

		// 创建备份，取消的时候还原
		initiativeskills.Clear();
		passiveskills.Clear();
		foreach(int item in UserData.instance.initiativeskill)
		{
			initiativeskills.Add(item);
		}
		foreach (int item in UserData.instance.passiveskill)
		{
			passiveskills.Add(item);
		}
		// Order matters: updateItem runs refresh, which fills activeItems, before updateCountLabel
		// reads it. updateSkillUnlock sets unlockCount before updateActiveSkills uses it to show
		// or hide slots.
		updateItem();
		runnervalue.text = UserData.instance.runnerdata.ToString();
		maxpassive.gameObject.SetActive(false);
		maxautonum = Mathf.Min(UserData.instance.viplevel / 2, 5);
		UpdateAutoNumber();
		updateCountLabel();
		updateSkillUnlock();

		updateActiveSkills();

		// Passes the start button's world position to SimulatedMouse.
		SimulatedMouse.instance.setZuoBiao( GameObjectVisitor.FindChild(gameObject, "StartButton").transform.position );
	}

	/// <summary>
	/// Must be set before the panel closes in an RTPVP battle, because both the back and start
	/// handlers call closecallback in that mode.
	/// </summary>
	public void SetCloseCallback(System.Action callback)
	{
		closecallback = callback;
	}

	protected override void refresh()
	{
		UserData userdata = UserData.instance;

		activeItems		= userdata.skill.GetActiveByType( SkillFactory.SkillType.Active, 0 );
		deactiveItems	= userdata.skill.GetActiveByType(SkillFactory.SkillType.Passive, 0);
	}

	/// <summary>
	/// Rebuilds the slot row from the saved UserData list, not from the working copy. The saved
	/// list must have at most five entries, one per slot. An entry of 0 (how a ticket is saved)
	/// shows as an empty slot with its number badge. Unlocked slots past the list get the empty
	/// look, and slots from unlockCount to 4 are hidden.
	/// </summary>
	private void updateActiveSkills()
	{
		UserData userdata = UserData.instance;

		int index = 0;
		int SelectedNumber = 0;
		foreach (int skill in userdata.initiativeskill)
		{
			if(skill == 0)
			{
				selspritelist[index].spriteName = defaultstr;
				selspritelist[index].name = defaultstr;

				GameObject go = GameObjectVisitor.FindChild(selspritelist[index].gameObject, "Skill_Number");
				go.SetActive(true);
			}
			else
			{
				PELVELIASkillConfig info = ConfigManager.instance.GetSkillConfigBySkillID(skill);
				selspritelist[index].spriteName = info.iconname + "_circle";
				selspritelist[index].name = info.id.ToString();
				SelectedNumber++;
			}

			selspritelist[index].gameObject.SetActive(true);
			++index;
		}

		// 设置已解锁但还没选择的
		for ( ; index < unlockCount; ++index)
		{
			selspritelist[index].spriteName = defaultstr;
			selspritelist[index].name = defaultstr;
			GameObject go = GameObjectVisitor.FindChild(selspritelist[index].gameObject, "Skill_Number");
			go.SetActive(true);
			selspritelist[index].gameObject.SetActive(true);
		}

		// 设置未解锁的
		for ( ; index < 5; ++ index)
		{
			selspritelist[index].gameObject.SetActive(false);
		}

		// For example, 3 saved skills, 4 items in the active grid and 4 unlocked slots give a
		// total of 4, so start stays disabled.
		SetStartButtonState(SelectedNumber == GetTotalCount());
	}

	/// <summary>
	/// Returns min(items in the active grid, unlocked slots), with ticket items counted. For
	/// example, 2 grid items with 4 unlocked slots gives 2, so filling two slots is enough to
	/// start.
	/// </summary>
	private int GetTotalCount()		// 获取总共可选择的技能数量
	{
		int count = grid1.GetChildList().size;
		return count > unlockCount ? unlockCount : count;
	}

	private void updateCountLabel()
	{
		int maxcount, curcount;
		if (slot == SlotType.Active)
		{
			maxcount = ConfigManager.instance.GetSkillActiveNumber();
			curcount = activeItems.Count;
		}
		else
		{
			// The passive maximum is the configured total skill count minus the active count. With
			// values 8 and 5 the label reads "( n/3 )".
			maxcount = ConfigManager.instance.GetSkillNumber() - ConfigManager.instance.GetSkillActiveNumber();
			curcount = deactiveItems.Count;
		}

		countLabel.text = "( " + curcount.ToString() + "/" + maxcount.ToString() + " )";
	}

	private void updateSkillUnlock()
	{
		unlockCount = ConfigManager.instance.GetSkillUnlockCount(UserData.instance.level);

		int i = 0;
		foreach (UISprite spirte in selspritelist)
		{
			// Each slot's parent holds an "unlock" and a "lock" child. Slot i (counting from 0)
			// counts as unlocked when i < unlockCount.
			spirte.gameObject.transform.parent.gameObject.FindChild("unlock").SetActive(unlockCount > i);
			spirte.gameObject.transform.parent.gameObject.FindChild("lock").SetActive(unlockCount <= i);
			++i;
		}
	}

	/// <summary>
	/// Custom grid order. Ticket items (names with "#") go last; tickets sort by higher quality,
	/// then by lower skill id. Owned skills sort by higher level, then higher quality, then lower
	/// id. The level comes from the "Lv" label with its first two characters dropped, so "Lv12"
	/// gives 12. If x has Lv5 and y has Lv8, 8.CompareTo(5) returns 1 and x sorts after y.
	/// </summary>
	private int SortSkillItem(Transform x, Transform y)
	{

		string stringLv = x.gameObject.FindChild("Lv").GetComponent<UILabel>().text;
		int Lv_x = int.Parse(stringLv.Substring(2));
		stringLv = y.gameObject.FindChild("Lv").GetComponent<UILabel>().text;
		int Lv_y = int.Parse(stringLv.Substring(2));

		// 体验卷放最后
		if (x.name.Contains("#") && !y.name.Contains("#"))
			return 1;
		else if (!x.name.Contains("#") && y.name.Contains("#"))
			return -1;
		else if (x.name.Contains("#") && y.name.Contains("#"))
		{
			int index = x.name.IndexOf('#');
			int index2 = y.name.IndexOf('#');
			string realname = x.name.Substring(0, index);
			string realname2 = y.name.Substring(0, index2);

			int quality_1 = ConfigManager.instance.GetSkillConfigBySkillID(int.Parse(realname)).skillquality;
			int quality_2 = ConfigManager.instance.GetSkillConfigBySkillID(int.Parse(realname2)).skillquality;
			if (quality_1 != quality_2)
				return quality_2.CompareTo(quality_1);
			else
				return int.Parse(realname).CompareTo(int.Parse(realname2));
		}
		else if (Lv_x != Lv_y)
			return Lv_y.CompareTo(Lv_x);
		else
		{
			//品质类型比较
			int quality_1 = ConfigManager.instance.GetSkillConfigBySkillID(int.Parse(x.name)).skillquality;
			int quality_2 = ConfigManager.instance.GetSkillConfigBySkillID(int.Parse(y.name)).skillquality;
			if (quality_1 != quality_2)
				return quality_2.CompareTo(quality_1);
			else
				return int.Parse(x.name).CompareTo(int.Parse(y.name));
		}
	}
	/// <summary>
	/// Items already in a grid are updated in place rather than rebuilt; ShowItemShadow at the end
	/// marks the working selections again after addToGrid has cleared their markers.
	/// </summary>
	protected override void updateItem()
	{
		activegrid.SetActive(slot == SlotType.Active);
		passivegrid.SetActive(slot == SlotType.Passive);

		refresh();
		foreach (int skill in activeItems)
		{
			addToGrid(skill, grid1);
		}

		// 战役、世界锦标赛、淘汰赛、僵尸关增加技能原件
		if(UserData.instance.battletype ==UserData.BattleType.PVE 
		   || UserData.instance.battletype == UserData.BattleType.TimeTrail
		   || UserData.instance.battletype == UserData.BattleType.KnockOut
		   || UserData.instance.battletype == UserData.BattleType.Zombie)
		{
			addSkillTicketToGrid();
		}
		else		
			emptyTicket();
		
		foreach (int skill in deactiveItems)
		{
			addToGrid(skill, grid2);
		}

		// The comparator is set before Reposition so both grids lay out in SortSkillItem order.
		grid1.sorting = UIGrid.Sorting.Custom;
		grid1.onCustomSort = SortSkillItem;

		grid2.sorting = UIGrid.Sorting.Custom;
		grid2.onCustomSort = SortSkillItem;

		grid1.Reposition();
		grid2.Reposition();
		scrollview.ResetPosition();
		ShowItemShadow();
	}

	/// <summary>
	/// Takes an upgrade id and maps it to a skill id; the grid item is named by that skill id. If
	/// the item already exists, only its level label is updated and its selection markers are
	/// hidden.
	/// </summary>
	private void addToGrid(int upgradeid, UIGrid grid)
	{
		// 添加到背包
		PELVELIASkillUpgradeConfig upgradeinfo = ConfigManager.instance.GetSkillupConfigByID(upgradeid);
		int skillid = upgradeinfo.skillId;

		GameObject go = grid.FindChild(skillid.ToString());
		if (go)
		{
			go.FindChild("Lv").GetComponent<UILabel>().text = "Lv" + upgradeinfo.level;
			go.FindChild("Icon_Shadow" + skillid).SetActive(false);
			go.FindChild("Icon_Right" + skillid).SetActive(false);
			return;
		}


		// 创建技能按钮
		PELVELIASkillConfig info = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
		GameObject item = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LevelSelectSkillItem")) as GameObject;

		string iconname = info.iconname;
		UISprite sprite = item.transform.GetChild(0).GetComponent<UISprite>();

		// The marker children get the skill id appended to their names so the panel-wide FindChild
		// lookups in the click handlers can find them.
		GameObjectVisitor.FindChild(item, "Icon_Shadow").GetComponent<UISprite>().name = "Icon_Shadow" + skillid;
		GameObjectVisitor.FindChild(item, "Icon_Right").GetComponent<UISprite>().name = "Icon_Right" + skillid;

		// Attack-type badge: a nonzero defensetype picks "hit_<type>"; otherwise a positive
		// preparetime picks "hit_prepare"; otherwise the badge is hidden.
		if( 0 != (int)info.defensetype )
			GameObjectVisitor.FindChild(item, "HitType").GetComponent<UISprite>().spriteName = "hit_" + (int)info.defensetype ;
		else if(info.preparetime > 0)
			GameObjectVisitor.FindChild(item, "HitType").GetComponent<UISprite>().spriteName = "hit_prepare" ;
		else
			GameObjectVisitor.FindChild(item, "HitType").SetActive(false);

		sprite.spriteName = iconname;

		grid.AddChild(item.transform);
		item.transform.localScale = Vector3.one;

		item.name = skillid.ToString();
		GameObjectVisitor.FindChild(item, "Label").GetComponent<UILabel>().text = info.name;
		GameObjectVisitor.FindChild(item, "Lv").GetComponent<UILabel>().text = "Lv" + upgradeinfo.level;

		if (grid == grid1)
		{
			UIEventListener.Get(item).onClick = OnClickActiveItem;
			// This searches the whole panel, so it has to run after AddChild has put the item
			// under the panel; otherwise no object named Icon_Right<id> would be found.
			UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Icon_Right" + skillid)).onClick = OnClickRightIcon;
		}
		else
		{
			UIEventListener.Get(item).onClick = OnClickPassiveItem;
			UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Icon_Right" + skillid)).onClick = OnClickPassiveRightIcon;
		}

	}


	//体验券
	private void addSkillTicketToGrid()
	{

		// Maps ticket item ids (as string keys) to the number held. Each ticket becomes an
		// active-grid item named "<skillid>#", showing the player's level and the ticket count in
		// "tic/ticnum".
		Dictionary<string, int> allTicket = UserData.instance.inventory.GetItemsByType(PELVELIAItemConfig.Type.SkillTicket);
		foreach (KeyValuePair<string, int> ticket in allTicket)
		{

			// The "#" suffix keeps a ticket item apart from an owned item of the same skill, since
			// both sit in grid1 and share the skill's icon.
			int skillid = Skill.GetSkillIDByItemID(int.Parse(ticket.Key));
				
			GameObject go = grid1.FindChild(skillid.ToString()+"#");
			if (go)
			{
				go.FindChild("Lv").GetComponent<UILabel>().text = "Lv" + UserData.instance.level;
				go.FindChild("Icon_Shadow" + skillid + "#").SetActive(false);
				go.FindChild("Icon_Right" + skillid + "#").SetActive(false);
				continue;
			}
			
			// 创建技能按钮
			PELVELIASkillConfig info = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
			GameObject item = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LevelSelectSkillItem")) as GameObject;
			
			string iconname = info.iconname;
			UISprite sprite = item.transform.GetChild(0).GetComponent<UISprite>();

			GameObjectVisitor.FindChild(item, "Icon_Shadow").GetComponent<UISprite>().name = "Icon_Shadow" + skillid + "#";
			GameObjectVisitor.FindChild(item, "Icon_Right").GetComponent<UISprite>().name = "Icon_Right" + skillid + "#";

			if( 0 != (int)info.defensetype )
				GameObjectVisitor.FindChild(item, "HitType").GetComponent<UISprite>().spriteName = "hit_" + (int)info.defensetype ;
			else if(info.preparetime > 0)
				GameObjectVisitor.FindChild(item, "HitType").GetComponent<UISprite>().spriteName = "hit_prepare" ;
			else
				GameObjectVisitor.FindChild(item, "HitType").SetActive(false);

			sprite.spriteName = iconname;
			
			grid1.AddChild(item.transform);
			item.transform.localScale = Vector3.one;
			
			item.name = skillid + "#";
			GameObjectVisitor.FindChild(item, "Label").GetComponent<UILabel>().text = (info.name) ;
			GameObjectVisitor.FindChild(item, "Lv").GetComponent<UILabel>().text = "Lv" + UserData.instance.level;
			GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(item, "tic"), "ticnum").GetComponent<UILabel>().text = ticket.Value.ToString();
			GameObjectVisitor.FindChild(item, "tic").SetActive(true);
				
			UIEventListener.Get(item).onClick = OnClickActiveItem;
			// Ticket items use the same handlers as owned active skills; those handlers check for
			// "#" to keep tickets out of initiativeskills.
			UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Icon_Right" + skillid + "#")).onClick = OnClickRightIcon;
			
			
		}

	}

	/// <summary>
	/// Removes ticket items left from an earlier opening in a battle type that doesn't offer
	/// tickets. It looks each one up by the same "&lt;skillid&gt;#" name and flags grid1 to lay out
	/// again.
	/// </summary>
	private void emptyTicket()
	{
	
		Dictionary<string, int> allTicket = UserData.instance.inventory.GetItemsByType(PELVELIAItemConfig.Type.SkillTicket);
		foreach (KeyValuePair<string, int> ticket in allTicket)
		{
			
			int skillid = Skill.GetSkillIDByItemID(int.Parse(ticket.Key));
			
			GameObject go = grid1.FindChild(skillid.ToString()+"#");
			if (go != null)
			{
				Destroy(go);
			}
		}
		grid1.repositionNow = true;
	}

	private void OnClickBackButton(GameObject button)
	{
		// In RTPVP the panel hides itself and hands control to closecallback; otherwise it closes
		// LevelSelectInfoPanel. In both cases the working lists are dropped.
		if (UserData.instance.battletype == UserData.BattleType.RTPVP)
		{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LevelSelectSkillPanel, false);
			closecallback();
		}else
		{
			UIAudioManagement.Instance.PlayFX_close();
			MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectInfoPanel, false);
		}
	}

	private void OnClickStartButton(GameObject button)
	{
		if (bCanStartGame == false)
		{
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("CHOCESKILLFIRST"));
			return;
		}

		UserData userdata = UserData.instance;

		// Commits the selection. Passive skills are copied into a new list, and the three
		// active-side lists are cleared and rebuilt from the visible, filled slots in slot order.
		userdata.passiveskill = new List<int>(passiveskills);
		userdata.initiativeskill.Clear();
		userdata.skillticketlist.Clear();
		userdata.autoslotlist.Clear();

		int index = 0;
		foreach (UISprite sprite in selspritelist)
		{
			if (sprite.gameObject.activeSelf == true && sprite.spriteName != defaultstr)
			{
				// A ticket slot stores a 0 placeholder in initiativeskill and its skill id in
				// skillticketlist. That is why updateActiveSkills later shows the slot as empty.
				if (sprite.name.Contains("#"))		// 体验卷
				{
					int tagindex = sprite.name.IndexOf('#');
					string realname = sprite.name.Substring(0, tagindex);
					GameObjectVisitor.FindChild(grid1.gameObject, "Icon_Shadow" + realname + "#").SetActive(false);
					GameObjectVisitor.FindChild(grid1.gameObject, "Icon_Right" + realname + "#").SetActive(false);
					userdata.skillticketlist.Add(int.Parse(realname));
					userdata.initiativeskill.Add(0);
				}
				else
					userdata.initiativeskill.Add(int.Parse(sprite.name));

				// index counts filled slots only. If slots 1 and 3 are filled and slot 3 is lit,
				// autoslotlist gets 1.
				if (GameObjectVisitor.FindChild(sprite.gameObject, "lightani").activeSelf)
				{
					userdata.autoslotlist.Add(index);
				}
				++index;
			}
		}

		if (UserData.instance.battletype == UserData.BattleType.RTPVP)
		{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LevelSelectSkillPanel, false);
			closecallback();
		}
		else
		{
			MainUIManager.instance.LoadRunningScene();
			UIAudioManagement.Instance.PlayFX_mainbutton();
		}
	}

	private void OnClickActiveTab(GameObject button)
	{
		activegrid.SetActive(true);
		passivegrid.SetActive(false);
		scrollview.ResetPosition();
		slot = SlotType.Active;
		updateCountLabel();
		maxpassive.gameObject.SetActive(false);
	}

	private void OnClickPassiveTab(GameObject button)
	{
		activegrid.SetActive(false);
		passivegrid.SetActive(true);
		scrollview.ResetPosition();
		slot = SlotType.Passive;
		updateCountLabel();

		// Passive limit is 1 + level / 10, e.g. level 25 allows 3. OnClickPassiveItem enforces the
		// same formula.
		maxpassive.text = ( 1 + UserData.instance.level / 10 ).ToString();
		maxpassive.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fills the first empty visible slot with the clicked skill. If any slot already shows this
	/// icon, nothing changes. A tooltip appears only when one of the pair is a ticket and the other
	/// is not, i.e. the same skill offered twice. The loop counts filled slots only up to that
	/// early return.
	/// </summary>
	protected override void OnClickActiveItem(GameObject button)
	{
		string selected = button.transform.GetChild(0).GetComponent<UISprite>().spriteName;

		int activeCount = 0;
		foreach (UISprite sprite in selspritelist)
		{        
			if(sprite.spriteName == selected + "_circle")
			{
				if(  (button.name.Contains("#") && !sprite.name.Contains("#"))
				   ||(!button.name.Contains("#") && sprite.name.Contains("#"))
				   )
				{
					MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("SKILL_SELECTED_SAMESKILL"));
				}

				return;
			}
			// 如果选中了，记录数量
			else if (sprite.gameObject.activeSelf == true && sprite.spriteName != defaultstr)
			{
				++activeCount;
			}
		}

		// 检查选中数量
		if (activeCount == GetTotalCount())
		{
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("SKILL_SELECTED_FULL"));
			return;
		}

		// 以为选中空的项，将图标和名字还原
		foreach (UISprite sprite in selspritelist)
		{
			if (sprite.gameObject.activeSelf == true && sprite.spriteName == defaultstr)
			{
				sprite.spriteName = selected + "_circle";
				// The slot takes the item's name (skill id, or id plus "#"). Later lookups under
				// "SkillSelected" use that name to find the slot again.
				sprite.name = button.name;			// 这个地方比较冗余，只有体验卷的名字需要特殊处理
				++activeCount;
				break;
			}
		}

		SetStartButtonState(activeCount == GetTotalCount());
		if (!button.name.Contains("#"))
		{
			initiativeskills.Add(int.Parse(button.name));
		}

		UpdateRunnerData();
		// These lookups use the item name, so for tickets the "#" suffix matches the marker names
		// set in addSkillTicketToGrid.
		GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + button.name).SetActive(true);
		GameObjectVisitor.FindChild(gameObject, "Icon_Right" + button.name).SetActive(true);
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), button.name), "Skill_Number").SetActive(false);
	}

	private void OnClickPassiveItem(GameObject button)
	{
		UISprite sprite = button.transform.GetChild(0).GetComponent<UISprite>();
		// Only items whose icon color is white can be added; the check icon
		// (OnClickPassiveRightIcon) is the way to remove one.
		if (sprite.color == Color.white)
		{
			// Limit is level / 10 + 1, e.g. level 19 allows 2 passives.
			if(passiveskills.Count == (UserData.instance.level/10 +1))
			{
				MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("ANTISKILLNUMLIMIT"));
				return;
			}
			passiveskills.Add(int.Parse(button.name));
			GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + int.Parse(button.name)).SetActive(true);
			GameObjectVisitor.FindChild(gameObject, "Icon_Right" + int.Parse(button.name)).SetActive(true);
		}

		UpdateRunnerData();
	}

	void OnPressSelSkill(GameObject button, bool bPressed)
	{
		// On release, a press of 0.6 s or less counts as a tap and clears the slot; a longer press
		// does nothing here.
		if(bPressed)
		{
			pressdowntime = Time.time;
		}
		else if(Time.time - pressdowntime <= 0.6f)
		{
			ClickSelButton(button);
		}
	}

	/// <summary>
	/// Toggles a slot's auto marker ("lightani"). This is blocked when maxautonum is 0 or the level
	/// is below autoslotlocklevel. Turning a marker on needs autonum &gt; 0 and spends one; turning
	/// it off gives one back.
	/// </summary>
	void LongTapSelButton(GameObject button)
	{
		if (maxautonum == 0)
		{
			return;		
		}

		if(UserData.instance.level < autoslotlocklevel)
		{
			return;
		}

		GameObject light = GameObjectVisitor.FindChild(button, "lightani");
		if (light.activeSelf)
		{
			++autonum;
			light.SetActive(false);
		}
		else if(autonum > 0 )
		{
			--autonum;
			light.SetActive(true);
		}

		UpdateAutoNumber();
	}

	/// <summary>
	/// Clears a filled slot and takes its skill out of the working list. The lookups by sprite.name
	/// must run before the rename on the last line, because they find the item markers and the slot
	/// itself by the skill name.
	/// </summary>
	void ClickSelButton(GameObject button)
	{
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite.spriteName == defaultstr)
		{
			return;
		}

		sprite.spriteName = defaultstr;
		SetStartButtonState(false);
		if (!sprite.name.Contains("#"))
		{
			initiativeskills.Remove(int.Parse(sprite.name));
		}

		UpdateRunnerData();

		GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + sprite.name).SetActive(false);
		GameObjectVisitor.FindChild(gameObject, "Icon_Right" + sprite.name).SetActive(false);
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), sprite.name), "Skill_Number").SetActive(true);
		// The slot number is read from the badge's sprite name: the characters after the first
		// thirteen are parsed as an int, and the slot gets back its name "SelSkill<n>".
		int number = int.Parse( GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), sprite.name), "Skill_Number").GetComponent<UISprite>().spriteName.Substring(13) );
		sprite.name = "SelSkill" + number;
	}

	private void OnClickRightIcon(GameObject button)
	{
		// The marker is named "Icon_Right<id>" with an optional "#". Its only 't' is the last
		// letter of "Right", so splitting on 't' gives ["Icon_Righ", "123"] for id 123, or "123#"
		// for a ticket.
		string[] info = button.name.Split('t');
		SetStartButtonState(false);
		if (!button.name.Contains("#"))
		{
			initiativeskills.Remove(int.Parse(info[1]));
		}
		UpdateRunnerData();

		GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + info[1]).SetActive(false);
		GameObjectVisitor.FindChild(gameObject, "Icon_Right" + info[1]).SetActive(false);
		// The slot under "SkillSelected" is found by the same id text the slot took in
		// OnClickActiveItem, then reset to the empty sprite, its badge and its "SelSkill<n>" name.
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), info[1]).GetComponent<UISprite>().spriteName = defaultstr;
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), info[1]), "Skill_Number").SetActive(true);
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), info[1]).name = "SelSkill" + int.Parse( GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject, "SkillSelected"), info[1]), "Skill_Number").GetComponent<UISprite>().spriteName.Substring(13) );
	}

	private void OnClickPassiveRightIcon(GameObject button)
	{
		string[] info = button.name.Split('t');
		// Passive items never carry "#", so info[1] always parses as an int here.
		passiveskills.Remove(int.Parse(info[1]));
		UpdateRunnerData();

		GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + info[1]).SetActive(false);
		GameObjectVisitor.FindChild(gameObject, "Icon_Right" + info[1]).SetActive(false);
	}

	private void UpdateRunnerData()
	{
		// Computed from the working lists, so the shown value follows the current selection before
		// anything is saved.
		runnervalue.text = UserData.instance.CaculateRunnerData(initiativeskills, passiveskills).ToString();
	}

	private void ShowItemShadow(int skill)
	{
		GameObject shadow = GameObjectVisitor.FindChild(gameObject, "Icon_Shadow" + skill);
		GameObject rights = GameObjectVisitor.FindChild(gameObject, "Icon_Right" + skill);
		// The Unity object's bool conversion skips markers that don't exist, e.g. a saved skill
		// that is not in either grid.
		if (shadow)
		{
			shadow.SetActive(true);
		}

		if (rights)
		{
			rights.SetActive(true);
		}		
	}

	private void ShowItemShadow()
	{
		foreach (int skill in initiativeskills)
		{
			// Skips the 0 placeholders that tickets leave in the saved active list.
			if (skill == 0)
				continue;

			ShowItemShadow(skill);
		}

		foreach (int skill in passiveskills)
		{
			ShowItemShadow(skill);
		}

		List<int> slotlist = UserData.instance.autoslotlist;
		int index = 0;
		foreach (UISprite sprite in selspritelist)
		{
			GameObjectVisitor.FindChild(sprite.gameObject, "lightani").SetActive(slotlist.Contains(index));
			++index;
		}
		// Markers are restored from the saved autoslotlist, and the remaining count comes from it:
		// maxautonum 3 with one saved slot leaves 2.
		autonum = maxautonum - slotlist.Count;
	}

	private void ResetItemShadow()
	{
		foreach (UISprite sprite in selspritelist)
		{
			GameObjectVisitor.FindChild(sprite.gameObject, "lightani").SetActive(false);
		}
	}

	private void OnClickAutoButton(GameObject button)
	{
		string message = string.Format(ConfigManager.instance.GetMessageByKey("LEVEL_SKILL_AUTO_DESCRIPTION"), autonum);
		// The message text holds literal "\n" sequences, which are turned into blank-line breaks
		// before display.
		message = message.Replace("\\n", "\n\n");
		MainUIManager.instance.ShowCustomMessageBox(message, () =>
		{
			MainUIManager.instance.ShowPanel(MainUIManager.PanelName.NoticePanel, false);
		}, "LEVEL_SKILL_AUTO_BUY", true);
	}

	private void UpdateAutoNumber()
	{
		autonumlabel.text = autonum.ToString();
	}

	/// <summary>
	/// Stores whether the start button may begin the level; nothing visual changes.
	/// </summary>
	private void SetStartButtonState(bool bEnable)
	{
		bCanStartGame = bEnable;
	}
}
