/*
 * Runs the active-skill list of the skill panel. It builds one UI item for each valid skill config
 * of a given type, once, in the first Update. On each refresh it shows learned skills in one grid
 * and unlearned skills in a second grid stacked below, both sorted. Item state (level, fragments,
 * books) is kept in skillitemdict, and every item GameObject is named with its skill id so that
 * click handlers and sort comparators can parse it back into a dictionary key. Clicking an item
 * fills the effect panel owned by SkillPanelHandler and shows a preview. The panel's button then
 * either studies the skill or levels it up, and afterwards refreshes both the list and the panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class SkillActiveHandler : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake to the most recently awakened handler and read by other code as a shared
	/// reference.
	/// </summary>
	public static SkillActiveHandler instance;
	
	protected GameObject activeLableGroup;
	protected GameObject deactiveLableGroup;
	protected GameObject scrollView;
	protected UIGrid grid1;
	protected UIGrid grid2;
	/// <summary>
	/// Both lists hold skill upgrade config ids (they are passed to GetSkillupConfigByID), not
	/// skill ids; refresh replaces them on every update.
	/// </summary>
	protected List<int> activeItems = new List<int>();
	protected List<int> deactiveItems = new List<int>();

	protected GameObject upgradeBtn;
	protected GameObject closeBtn;
	
	protected GameObject plusSign;
	protected GameObject noticetooltip;
	
	protected GameObject skilleffectshow;
	
	protected SkillPanelHandler root;

	protected int index1;
	protected int index2;

	/// <summary>
	/// Set by showEffectPanel for the selected skill and read by onUpgradeClick, so a level-up only
	/// makes sense after the panel has been filled for that skill.
	/// </summary>
	protected PELVELIASkillUpgradeConfig currentCfg;
	/// <summary>
	/// Config for the level after the current one, or the current level again once the maximum is
	/// reached; its consumePoint is the skill point cost shown and checked.
	/// </summary>
	protected PELVELIASkillUpgradeConfig nextCfg;
	
	protected int currentSkill;

	/// <summary>
	/// Keyed by skill config id; because SkillItem is a struct, a value read from here is a copy
	/// and must be written back after any change.
	/// </summary>
	protected Dictionary<int, SkillItem> skillitemdict;
	/// <summary>
	/// Category filter passed to the user skill queries; OnEnable resets it to 0 and the Classify
	/// buttons set it from their names.
	/// </summary>
	private int curskillclassify;

	/// <summary>
	/// Scroll step, 0 at the top and down to -7; each step moves the panel 200 units.
	/// </summary>
	private int index;
	/// <summary>
	/// Per-skill view state that the grids and sort comparators read; level is filled for learned
	/// skills and the fragment and book counts for unlearned ones.
	/// </summary>
	public struct SkillItem {
		public GameObject go;
		public int skillid;
		public int quality;
		public int level;
		public int fragmentcount;
		public int requirecount;
		public int skillbookcount;

		/// <summary>
		/// Learnable with any skill book, or with enough fragments: 3 of 5 fragments and no book
		/// gives false, 5 of 5 gives true.
		/// </summary>
		public bool CanStudy() {
			return this.skillbookcount > 0 || this.fragmentcount >= this.requirecount;
		}
	}
	
	/// <summary>
	/// Defers building the item dictionary to the first Update after the component starts.
	/// </summary>
	private bool bFirstShow = true;
	
	void Awake() {
		instance = this;
		
		// Every part below is a child of this panel, found by name; effect panel parts are looked
		// up later in Start through SkillPanelHandler.instance.
		activeLableGroup = GameObjectVisitor.FindChild(this.gameObject, "GetsLableGroup");
		deactiveLableGroup = GameObjectVisitor.FindChild(this.gameObject, "UnGetsLableGroup");
		scrollView = GameObjectVisitor.FindChild(this.gameObject, "Panel");
		grid1 = GameObjectVisitor.FindChild(this.gameObject, "Grid1").GetComponent<UIGrid>();
		grid2 = GameObjectVisitor.FindChild(this.gameObject, "Grid2").GetComponent<UIGrid>();
		
		GameObject classify = GameObjectVisitor.FindChild(this.gameObject, "Classify");
		// Each child of Classify is a filter button whose name, after its first character, is the
		// category number.
		foreach(Transform child in classify.transform) {
			UIEventListener.Get(child.gameObject).onClick = this.OnClickClassify;
		}
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
	}
	/// <summary>
	/// Scrolls up one step and stops at the top (index 0). With index -3 it becomes -2 and the
	/// panel springs to y = 400.
	/// </summary>
	void scrollviewShang(GameObject go) {
		if (index >= 0) {
			return;
		}
		index += 1;
		
		SpringPanel.Begin(scrollView.gameObject, new Vector3(-48, -index * 200, 0), 5);
	}

	/// <summary>
	/// Scrolls down one step and stops at -7, where the panel sits at y = 1400.
	/// </summary>
	void scrollviewXia(GameObject go) {
		if (index <= -7) {
			return;
		}
		index -= 1;
		
		SpringPanel.Begin(scrollView.gameObject, new Vector3(-48, -index * 200, 0), 5);
	}
	
	void Start () {
		this.root = SkillPanelHandler.instance;
		upgradeBtn = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "UpgradeBtn");
		closeBtn = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "CloseButton");
		plusSign = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "plusSign");
		noticetooltip = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "NoticeToolTip");
		
		UIEventListener.Get(upgradeBtn).onClick = this.onUpgradeClick;
		UIEventListener.Get(closeBtn).onClick = this.onCloseClick;
		UIEventListener.Get(plusSign).onClick = this.onPlusSignClicked;
		UIEventListener.Get(noticetooltip).onClick = this.onClickNoticeToolTip;
		noticetooltip.SetActive(false);
	}
	
	void OnEnable() {
		// Every time the panel is shown, the filter goes back to category 0 and the Classify group
		// is hidden; on the first enable the dictionary is still null, so filling waits for
		// Update.
		this.curskillclassify = 0;
		this.UpdateClassifyGroup();
		GameObjectVisitor.FindChild(this.gameObject, "Classify").SetActive(false);
		
		if(this.skillitemdict != null) {
			updateItem();
		}
	}

	void OnDisable() {
		// Hides the 3D preview whenever this list is hidden.
		ShowSkillEffect(false);
	}

	void Update() {
		if (this.bFirstShow) {
			bFirstShow = false;

			this.InitSkillItemDict(1);
			this.updateItem();
		}
	}
	
	/// <summary>
	/// Returns at once if already built, so skilltype only counts on the first call. Configs of
	/// another type or with isvalid 0 get no item. Sorting and clicks look items up by the
	/// GameObject name, which is cfg.id, so the dictionary key is expected to equal that id.
	/// </summary>
	protected void InitSkillItemDict(int skilltype) {
		if(this.skillitemdict != null) {
			return;
		}
		
		ConfigManager cm = ConfigManager.instance;
		Dictionary<int, PELVELIASkillConfig> dict = cm.GetSkillConfigDict();
		this.skillitemdict = new Dictionary<int, SkillItem>();
		foreach(KeyValuePair<int, PELVELIASkillConfig> pair in dict) {
			PELVELIASkillConfig cfg = pair.Value;
			if(cfg.skilltype != skilltype || cfg.isvalid == 0) {
				continue;
			}

			GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SkillItem")) as GameObject;
			GameObjectVisitor.FindChild(go, "Icon").GetComponent<UISprite>().spriteName = cfg.iconname;
			GameObjectVisitor.FindChild(go, "Label").GetComponent<UILabel>().text = cfg.name;
			
			// Badge choice: a nonzero defense type uses "hit_" plus the type (type 2 gives
			// "hit_2"); otherwise a skill with preparation time gets "hit_prepare"; otherwise the
			// badge is hidden.
			if(cfg.defensetype != 0) {
				GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_" + (int)cfg.defensetype;
			} else if(cfg.preparetime > 0) {
				GameObjectVisitor.FindChild(go, "HitType").GetComponent<UISprite>().spriteName = "hit_prepare";
			} else {
				GameObjectVisitor.FindChild(go, "HitType").SetActive(false);
			}

			go.transform.localScale = Vector3.one;
			go.name = cfg.id.ToString();
			SkillItem item = new SkillItem();
			item.skillid = cfg.id;
			item.quality = cfg.skillquality;
			item.go = go;
			this.skillitemdict.Add(pair.Key, item);
			// Quality 3 and up gets a star animation child; its fixed name lets addToDeActiveGrid
			// find it and hide it.
			if(item.quality >= 3) {
				GameObject effect = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SkillStarAnimationGroup")) as GameObject;
				GameObject_Hierarchy.ChangeParent(effect, go, false);
				effect.transform.localScale = Vector3.one;
				effect.name = "SkillStarAnimationGroup";
			}
		}
	}

	protected virtual void refresh() {
		// Fills both lists for active-type skills in the current category; subclasses can override
		// this to list something else.
		this.activeItems = UserData.instance.skill.GetActiveByType(SkillFactory.SkillType.Active, curskillclassify);
		this.deactiveItems = UserData.instance.skill.GetDeactiveByType(SkillFactory.SkillType.Active, curskillclassify);
	}

	protected virtual void updateItem() {
		// Order matters: refresh the lists, reset the scroll, show each header only if its list is
		// non-empty, hide every item, then show and fill only the items in the current lists.
		// Items left out stay hidden, and the comparators push hidden items to the end of a grid.
		this.refresh();
		
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		
		bool bActive = this.activeItems.Count > 0 ? true : false;
		activeLableGroup.SetActive(bActive);

		bool bDeactive = this.deactiveItems.Count > 0 ? true : false;
		deactiveLableGroup.SetActive(bDeactive);

		
		foreach(KeyValuePair<int, SkillItem> pair in this.skillitemdict) {
			pair.Value.go.SetActive(false);
		}

		foreach(int skillid in this.activeItems) {
			PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(skillid);
			addToActiveGrid(cfg.skillId, this.grid1, cfg.level);
		}
		
		foreach(int skillid in this.deactiveItems) {
			PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(skillid);
			// The fragment item (argument true) gives the required count; the skill book is taken
			// to be the item whose id is one below the fragment item's id.
			PELVELIAItemConfig itemcfg = ConfigManager.instance.GetItemConfigBySkillId(cfg.skillId, true);
			int requireCount = itemcfg.fragnum;
			int fragmentcount = UserData.instance.inventory.GetItemCount(itemcfg.id.ToString());
			int skillbook = UserData.instance.inventory.GetItemCount((itemcfg.id-1).ToString());
			
			addToDeActiveGrid(cfg.skillId, this.grid2, fragmentcount, requireCount, skillbook);
		}
		
		// With no learned skills the unlearned header moves to the top; otherwise it is placed
		// below the learned grid.
		if(this.activeItems.Count == 0) {
			this.deactiveLableGroup.transform.localPosition = Vector3.zero;
			grid2.sorting = UIGrid.Sorting.Custom;
			this.grid2.onCustomSort = this.SortDeactiveSkillItems;
			this.grid2.Reposition();
		} else {
			grid1.sorting = UIGrid.Sorting.Custom;
			this.grid1.onCustomSort = this.SortActiveSkillItems;
			grid2.sorting = UIGrid.Sorting.Custom;
			this.grid2.onCustomSort = this.SortDeactiveSkillItems;
			this.grid1.Reposition();
			this.grid2.Reposition();
			
			float height = this.grid1.cellHeight;
			// Rounds up to whole rows of five: 7 learned skills give (7+4)/5 = 2 rows, and with a
			// cell height of 150 the header goes to y = -(300 + 160) = -460.
			int row = (this.activeItems.Count + 4) / 5;
			float pos = -(height*row + 160);
			this.deactiveLableGroup.transform.localPosition = new Vector3(0, pos, 0);
		}
	}
	
	/// <summary>
	/// Learned grid order: shown items before hidden ones, then higher level, then higher quality,
	/// then lower skill id.
	/// </summary>
	int SortActiveSkillItems(Transform a, Transform b) {
		SkillItem itemA = this.skillitemdict[int.Parse(a.name)];
		SkillItem itemB = this.skillitemdict[int.Parse(b.name)];
		
		if(!itemA.go.activeSelf && !itemB.go.activeSelf) {
			return -1;
		} else if(itemA.go.activeSelf && !itemB.go.activeSelf) {
			return -1;
		} else if(!itemA.go.activeSelf && itemB.go.activeSelf) {
			return 1;
		}
		
		if(itemA.level != itemB.level) {
			return itemB.level.CompareTo(itemA.level);
		}
		if(itemA.quality != itemB.quality) {
			return itemB.quality.CompareTo(itemA.quality);
		}
		return itemA.skillid.CompareTo(itemB.skillid);
	}

	/// <summary>
	/// Unlearned grid order: shown items first, then learnable before not learnable. Learnable
	/// items go by higher quality, then lower id. The rest go by more fragments, then lower
	/// quality, then lower id.
	/// </summary>
	int SortDeactiveSkillItems(Transform a, Transform b) {
		SkillItem itemA = this.skillitemdict[int.Parse(a.name)];
		SkillItem itemB = this.skillitemdict[int.Parse(b.name)];
		
		if(!itemA.go.activeSelf && !itemB.go.activeSelf) {
			return -1;
		} else if(itemA.go.activeSelf && !itemB.go.activeSelf) {
			return -1;
		} else if(!itemA.go.activeSelf && itemB.go.activeSelf) {
			return 1;
		}

		if(itemA.CanStudy() && !itemB.CanStudy()) {
			return -1;
		} else if(!itemA.CanStudy() && itemB.CanStudy()) {
			return 1;
		} else if(itemA.CanStudy() && itemB.CanStudy()) {
			if(itemA.quality != itemB.quality) {
				return itemB.quality.CompareTo(itemA.quality);
			}
			return itemA.skillid.CompareTo(itemB.skillid);
		}
		
		if(itemA.fragmentcount != itemB.fragmentcount) {
			return itemB.fragmentcount.CompareTo(itemA.fragmentcount);
		}
		if(itemA.quality != itemB.quality) {
			return itemA.quality.CompareTo(itemB.quality);
		}
		return itemA.skillid.CompareTo(itemB.skillid);
	}
	
	void addToActiveGrid(int skillid, UIGrid grid, int level) {
		// The level is updated on every call, but parenting, the click handler and label toggles
		// happen only the first time the item joins this grid.
		SkillItem skillitem = this.skillitemdict[skillid];
		GameObject item = skillitem.go;
		item.SetActive(true);

		skillitem.level = level;
		GameObjectVisitor.FindChild(item, "Lv").GetComponent<UILabel>().text = "Lv " + level;
		this.skillitemdict[skillid] = skillitem;
		
		BetterList<Transform> children = grid.GetChildList();
		if(children.Contains(item.transform)) {
			return;
		}
		// Reached only when the item is not yet in this grid; an item coming from the unlearned
		// grid gets its learned-mode handler and labels here.
		grid.AddChild(item.transform);

		item.transform.localScale = Vector3.one;
		
		UIEventListener.Get(item).onClick = this.OnClickActiveItem;
		
		GameObjectVisitor.FindChild(item, "Lv").SetActive(true);
		GameObjectVisitor.FindChild(item, "mask").SetActive(false);
		GameObjectVisitor.FindChild(item, "fragmentAmount").SetActive(false);
	}

	void addToDeActiveGrid(int skillid, UIGrid grid, int fragmentcount, int requirecount, int skillbookcount) {
		SkillItem skillitem = this.skillitemdict[skillid];
		GameObject item = skillitem.go;
		item.SetActive(true);
		
		skillitem.fragmentcount = fragmentcount;
		skillitem.requirecount = requirecount;
		skillitem.skillbookcount = skillbookcount;
		
		// Same rule as SkillItem.CanStudy: learnable items lose the dark mask and show the
		// localized can-study text, others show a have/need count such as "3/10".
		bool canStudy = fragmentcount >= requirecount || skillbookcount > 0;
		GameObjectVisitor.FindChild(item, "mask").SetActive(!canStudy);
		
		if(canStudy) {
			GameObjectVisitor.FindChild(item, "fragmentAmount").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("SKILL_CANSTUDY");
		} else {
			GameObjectVisitor.FindChild(item, "fragmentAmount").GetComponent<UILabel>().text = fragmentcount + "/" + requirecount;
		}
		// The counts are written back before the early return so the comparator sees fresh values
		// even for items already in the grid.
		this.skillitemdict[skillid] = skillitem;
		
		BetterList<Transform> children = grid.GetChildList();
		if(children.Contains(item.transform)) {
			return;
		}
		grid.AddChild(item.transform);
		
		item.transform.localScale = Vector3.one;
		
		UIEventListener.Get(item).onClick = this.OnClickDeactiveItem;
		
		GameObjectVisitor.FindChild(item, "fragmentAmount").SetActive(true);
		GameObjectVisitor.FindChild(item, "Lv").SetActive(false);
		// Star animation is hidden while the skill is unlearned.
		if(skillitem.quality >= 3) {
			GameObjectVisitor.FindChild(item, "SkillStarAnimationGroup").SetActive(false);
		}
	}
	
	protected virtual void OnClickActiveItem(GameObject button) {
		// Button names are skill ids, so the clicked item selects its skill and opens the panel in
		// level-up mode with the preview.
		this.currentSkill = int.Parse(button.name);
		this.showEffectPanel();
		ShowSkillEffect(true);
	}

	protected void OnClickDeactiveItem(GameObject button) {
		this.currentSkill = int.Parse(button.name);
		// Same as a learned item, but opens the panel in study mode showing fragment progress.
		this.showEffectPanel(false);
		ShowSkillEffect(true);
	}
	
	protected void onPlusSignClicked(GameObject go) {
		// Opens the panel that lists where the selected skill can be obtained.
		GameObject getFromPanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GetFromPanel);
		getFromPanel.GetComponent<GetFromPanel>().GetSkill(this.currentSkill);
	}
	
	/// <summary>
	/// Shows or hides the 3D preview, creating it on first show and only hiding it afterwards.
	/// Showing is skipped unless both root and its effect panel are active; hiding before it was
	/// ever created does nothing.
	/// </summary>
	public void ShowSkillEffect(bool bshow) {
		if(!root) {
			return;
		}
		
		if(bshow) {
			if(!root.skillEffectPanel.activeSelf
				|| !root.gameObject.activeSelf) {
				return;
			}
		}
		
		if(skilleffectshow == null) {
			if(!bshow) {
				return;
			}
			this.skilleffectshow = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/SkillUIShow")) as GameObject;
		}
		
		skilleffectshow.SetActive(bshow);
		if(bshow) {
			skilleffectshow.GetComponent<SkillEffectShow>().SetSkillID(this.currentSkill);
		}
	}
	
	private void DoClipCamera() {
		Camera camera = skilleffectshow.GetComponent<Camera>();
		GameObject obj = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "OutBoarder");
		UITexture tex = obj.GetComponent<UITexture>();
		
		Vector3 middleptpos = obj.transform.position;
		
		obj.transform.localPosition = obj.transform.localPosition - new Vector3(tex.width*0.5f, tex.height*0.5f, 0);
		Vector3 leftscrn = UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);
		
		obj.transform.position = middleptpos;
		obj.transform.localPosition = obj.transform.localPosition + new Vector3(tex.width*0.5f, tex.height*0.5f, 0);
		Vector3 rightscrn = UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);
		
		obj.transform.position = middleptpos;
		
		float w = (rightscrn.x - leftscrn.x) / (float)Screen.width;
		float h = (rightscrn.y - leftscrn.y) / (float)Screen.height;
		
		Vector3 screennormalpos = camera.ScreenToViewportPoint(leftscrn);
		camera.rect = new Rect(screennormalpos.x, screennormalpos.y, w, h);
		camera.orthographicSize = Mathf.Max(50*w, 50*h);
	}
	
	/// <summary>
	/// Fills the shared effect panel for currentSkill. In learned mode the level comes from the
	/// user's upgrade config and LevelGroup is shown; in study mode FragmentGroup shows fragment
	/// progress and the description uses level 1. Both modes set nextCfg, so the cost shown is
	/// always for the next level.
	/// </summary>
	protected virtual void showEffectPanel(bool isActive = true) {
		this.root.skillEffectPanel.SetActive(true);
		
		PELVELIASkillConfig config = ConfigManager.instance.GetSkillConfigBySkillID(this.currentSkill);
		
		GameObject addLvLabel = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "UnableUpgradeTextLabel");
		GameObject levelLabel = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "LevelLabel");
		GameObject costLabel = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "CostLabel");
		GameObject effect = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "EffectLabel");
		
		effect.SetActive(false);
		
		levelLabel.SetActive(isActive);
		costLabel.SetActive(isActive);
		addLvLabel.SetActive(!isActive);
		int curlv;
		if(isActive) {
			ConfigManager cm = ConfigManager.instance;
			int skillupgradeid = UserData.instance.skill.GetActiveIdBySkillId(this.currentSkill);
			this.currentCfg = cm.GetSkillupConfigByID(skillupgradeid);
			curlv = this.currentCfg.level;
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "LevelGroup").SetActive(true);
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "FragmentGroup").SetActive(false);
			
			// Level 100 counts as the cap: the button shows the max-level text and is disabled,
			// and the cost is swapped for the no-upgrade text.
			if(curlv == 100) {
				GameObjectVisitor.FindChild(upgradeBtn, "Label").GetComponent<UILabel>().text = cm.GetMessageByKey("MAX_LEVEL");
				costLabel.SetActive(false);
				addLvLabel.SetActive(true);
				this.upgradeBtn.GetComponent<UIButton>().isEnabled = false;
			} else {
				GameObjectVisitor.FindChild(upgradeBtn, "Label").GetComponent<UILabel>().text = cm.GetMessageByKey("LEVEL_UP");
				this.upgradeBtn.GetComponent<UIButton>().isEnabled = true;
			}
		} else {
			PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigBySkillId(this.currentSkill, true);
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "FragmentGroup").SetActive(true);
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "LevelGroup").SetActive(false);
			Inventory inventory = UserData.instance.inventory;
			
			int itemcount = inventory.GetItemCount(itemconfig.id.ToString());
			
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "FragmentLabel").GetComponent<UILabel>().text = itemcount + "/" + itemconfig.fragnum;
			GameObjectVisitor.FindChild(upgradeBtn, "Label").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("STUDY");
			this.upgradeBtn.GetComponent<UIButton>().isEnabled = true;
			// Float division gives the fill, e.g. 3 of 10 fragments gives 0.3.
			GameObjectVisitor.FindChild(this.root.skillEffectPanel, "SliderBar").GetComponent<UISlider>().value = (float)itemcount / itemconfig.fragnum;
			curlv = 1;
		}
		
		GameObjectVisitor.FindChild(this.root.skillEffectPanel, "SkillNameLabel").GetComponent<UILabel>().text = config.name;
		GameObjectVisitor.FindChild(this.root.skillEffectPanel, "IconSprite").GetComponent<UISprite>().spriteName = config.iconname;
		GameObjectVisitor.FindChild(this.root.skillEffectPanel, "DescriptionLabel").GetComponent<UILabel>().text = config.GetDescription(curlv);
		int maxlv = ConfigManager.instance.GetMaxlevelBySkillId(this.currentSkill);
		levelLabel.GetComponent<UILabel>().text = "Lv" + curlv;
		
		// At level 4 with a maximum of 10 the target is 5; at 10 it stays 10.
		int tarlv = curlv == maxlv ? maxlv : curlv + 1;
		this.nextCfg = ConfigManager.instance.GetSkillByLevel(this.currentSkill, tarlv);

		GameObjectVisitor.FindChild(this.root.skillEffectPanel, "CostLabel").GetComponent<UILabel>().text = this.nextCfg.consumePoint.ToString();
	}
	
	/// <summary>
	/// Picks the action by comparing the button label with the localized STUDY text that
	/// showEffectPanel sets. Study uses fragments when there are enough and otherwise a skill book;
	/// level-up needs the skill below the player's level and enough skill points. Each success
	/// callback rebuilds the list and refreshes the panel.
	/// </summary>
	protected virtual void onUpgradeClick(GameObject go) {
		string text = GameObjectVisitor.FindChild(go, "Label").GetComponent<UILabel>().text;
		if(text == ConfigManager.instance.GetMessageByKey("STUDY")) {
			ConfigManager cm = ConfigManager.instance;
			int skillupgradeid = cm.GetItemConfigBySkillId(this.currentSkill, false).id;

			Inventory inventory = UserData.instance.inventory;
			PELVELIAItemConfig itemconfig = cm.GetItemConfigBySkillId(this.currentSkill, true);
			int itemcount = inventory.GetItemCount(itemconfig.id.ToString());
			int skillbookcount = inventory.GetItemCount((itemconfig.id-1).ToString());
			// Study is refused only when fragments are short and no skill book is owned.
			if(itemcount < itemconfig.fragnum && skillbookcount == 0) {
				this.ShowNoticeToolTip(ConfigManager.instance.GetMessageByKey("SKILLPIECE_NOTENOUGH"));
				return;
			}

			if(itemcount >= itemconfig.fragnum) {
				SkillManager.instance.GetSkillFromFragment(skillupgradeid, () => {
					this.updateItem();
					this.showEffectPanel();
					MainUIManager.instance.GetPanel(MainUIManager.PanelName.SkillPanel).GetComponent<SkillPanelHandler>().UpdateIndicator();
				});
			} else {
				SkillManager.instance.GetSkillFromSkillBook(skillupgradeid, () => {
					this.updateItem();
					this.showEffectPanel();
					MainUIManager.instance.GetPanel(MainUIManager.PanelName.SkillPanel).GetComponent<SkillPanelHandler>().UpdateIndicator();
				});
			}
			
		} else {
			// A player at level 20 cannot raise a level 20 skill.
			if(this.currentCfg.level >= UserData.instance.level) {
				this.ShowNoticeToolTip(ConfigManager.instance.GetMessageByKey("SKILLSLEVEL_LIMIT"));
				return;
			}
			
			if(UserData.instance.skillpoint < this.nextCfg.consumePoint) {
				// Short on points opens the buy-skill-point message box and sends no upgrade
				// request.
				MainUIManager.instance.ShowMessageBox(NoticePanel.MessageType.BuySkillPoint, null);
				return;
			}
			
			SkillManager.instance.UpGrade(this.currentCfg.id, this.nextCfg.id, () => {
				this.updateItem();
				this.showEffectPanel();
				this.PlaySkillUpgradeEffect();
			});
		}
	}
	
	/// <summary>
	/// A new message is dropped while the tooltip is visible; it closes after 2 seconds or when
	/// clicked.
	/// </summary>
	private void ShowNoticeToolTip(string msg) {
		if(noticetooltip.activeSelf) {
			return;
		}
		noticetooltip.SetActive(true);
		GameObjectVisitor.FindChild(noticetooltip, "Label").GetComponent<UILabel>().text = msg;
		
		DelayExecute.Perform(2.0f, delegate {
			noticetooltip.SetActive(false);
		});
	}
	
	private void onClickNoticeToolTip(GameObject button) {
		noticetooltip.SetActive(false);
	}
	
	private void onCloseClick(GameObject go) {
		this.root.skillEffectPanel.SetActive(false);
		this.ShowSkillEffect(false);
	}
	
	private void OnClickClassify(GameObject button) {
		// Button "x3", for example, selects category 3; clicking the current category does
		// nothing.
		int skillclassify = int.Parse(button.name.Substring(1));
		if(this.curskillclassify == skillclassify) {
			return;
		}
		
		this.curskillclassify = skillclassify;
		this.updateItem();
		this.UpdateClassifyGroup();
	}
	
	/// <summary>
	/// Turns on the "sel" marker only on the button whose number matches the current category.
	/// </summary>
	private void UpdateClassifyGroup() {
		GameObject classify = GameObjectVisitor.FindChild(this.gameObject, "Classify");
		foreach(Transform child in classify.transform) {
			bool sel = int.Parse(child.name.Substring(1)) == this.curskillclassify;
			child.FindChild("sel").gameObject.SetActive(sel);
		}
	}
	
	private void PlaySkillUpgradeEffect() {
		GameObject effectLabel = GameObjectVisitor.FindChild(this.root.skillEffectPanel, "EffectLabel");
		effectLabel.SetActive(true);
		
		// Both tweens are reset before playing so repeated upgrades replay the effect from the
		// start; it is hidden after 1.5 seconds.
		effectLabel.GetComponent<TweenPosition>().ResetToBeginning();
		effectLabel.GetComponent<TweenAlpha>().ResetToBeginning();
		
		effectLabel.GetComponent<TweenPosition>().PlayForward();
		effectLabel.GetComponent<TweenAlpha>().PlayForward();
		
		DelayExecute.Perform(1.5f, delegate {
			effectLabel.SetActive(false);
		});
	}
	
	
}
