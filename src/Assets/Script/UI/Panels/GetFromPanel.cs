/*
 * Shows where an item can be obtained: its icon, its name, its owned-versus-needed count and one
 * clickable row per source. GetSkill and GetEquipment both feed into UpdateContentByItemConfig,
 * which rebuilds the rows from the config's source ids. Each row is named after its source id so
 * that OnClickItem can parse it back, look up the source type and go to the matching panel. Some
 * shops are gated by player level.
 */
using UnityEngine;

public class GetFromPanel : MonoBehaviour {
	
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CloseButton")).onClick = OnClickClose;
	}
	
	void Update () {
	
	}
	
	void UpdateContentByItemConfig(PELVELIAItemConfig itemconfig) {
		GameObjectVisitor.FindChild(this.gameObject, "Icon").GetComponent<UISprite>().spriteName = itemconfig.icon;
		// The Sprite child under the icon is hidden for quality 1 and shown for any other quality.
		GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "Icon"), "Sprite").SetActive(!(itemconfig.quality==1));
		GameObjectVisitor.FindChild(this.gameObject, "Name").GetComponent<UILabel>().text = itemconfig.name;
		int num = UserData.instance.inventory.GetItemCount(itemconfig.id.ToString());
		// Shows the owned count over fragnum; for example, owning 3 of 10 needed reads 3/10.
		GameObjectVisitor.FindChild(this.gameObject, "Progress").GetComponent<UILabel>().text = num.ToString() + "/" + itemconfig.fragnum.ToString();
		
		GameObject group = GameObjectVisitor.FindChild(this.gameObject, "Group");
		// Old rows are removed first, so showing a new item does not stack rows left from the
		// previous one.
		GameObjectVisitor.RemoveAllChildren(group);
		int[] sources = itemconfig.GetSource();
		
		for (int i=0; i<sources.Length; i++) {
			int sourceid = sources[i];
			GameObject itemsource = GameObject.Instantiate( AssetManager.instance.LoadAsset("UI/GetPlaceItem") ) as GameObject;
			itemsource.SetActive(true);
			itemsource.transform.parent = group.transform;
			itemsource.transform.localScale = Vector3.one;
			// Rows stack downward 265 units apart starting at y = 150: row 0 sits at 150, row 1 at
			// -115 and row 2 at -380.
			itemsource.transform.localPosition = new Vector3(0, 150 - i*265, 0);
			// The numeric name is what OnClickItem parses with int.Parse.
			itemsource.name = sourceid.ToString();
			
			GameObjectVisitor.FindChild(itemsource, "Label").GetComponent<UILabel>().text = ConfigManager.instance.GetSourceByID(sourceid);
			GameObjectVisitor.FindChild(itemsource, "Title").GetComponent<UILabel>().text = GetSourceTitle(sourceid);
			
			UIEventListener.Get(itemsource).onClick = OnClickItem;
		}
	}
	
	public void GetSkill(int skillid) {
		PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigBySkillId(skillid, true);
		UpdateContentByItemConfig(itemconfig);
	}
	
	public void GetEquipment(PELVELIAItemConfig item) {
		UpdateContentByItemConfig(item);
	}
	
	void OnClickClose(GameObject button) {
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GetFromPanel,false);
	}
	
	void OnClickItem(GameObject button) {
		// Level sources pass their own source id to GoToPanel, while the shop and treasure
		// handlers pass 1. Types not listed here do nothing.
		int sourceid = int.Parse(button.name);
		MainUIManager.HyperlinkType ht = ConfigManager.instance.GetSourceTypeByID(sourceid);
		switch ( ht ) {
			case MainUIManager.HyperlinkType.WarriorShop :
				OnWarriorShopClicked(button);
				break;
			case MainUIManager.HyperlinkType.GuildShop :
				OnGuildShopClicked(button);
				break;
			case MainUIManager.HyperlinkType.LadderShop :
				OnLadderShopClicked(button);
				break;
			case MainUIManager.HyperlinkType.SkillRecycleShop :
				OnSkillRecycleShopClicked(button);
				break;
			case MainUIManager.HyperlinkType.Level :
				MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.Level, sourceid);
			break;
			case MainUIManager.HyperlinkType.Treasure :
				OnTreasureClicked(button);
			break;
		}
	}
	
	string GetSourceTitle(int sourceID) {
		MainUIManager.HyperlinkType sourceType = ConfigManager.instance.GetSourceTypeByID(sourceID);
		// Unlisted source types get an empty title.
		string title = string.Empty;
		switch ( sourceType ) {
			case MainUIManager.HyperlinkType.WarriorShop :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_202");
				break;
			case MainUIManager.HyperlinkType.GuildShop :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_203");
				break;
			case MainUIManager.HyperlinkType.LadderShop :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_201");
				break;
			case MainUIManager.HyperlinkType.SkillRecycleShop :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_204");
				break;
			case MainUIManager.HyperlinkType.Level :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_300");
				break;
			case MainUIManager.HyperlinkType.Treasure :
				title = ConfigManager.instance.GetMessageByKey("SOURCE_200");
				break;
		}
		return title;
	}
	
	void OnWarriorShopClicked(GameObject go) {
		// Each gated shop needs a minimum player level (warrior 10, ladder 5, guild 18). Below
		// that level, a tooltip shows the UNLOCK_LEVEL message formatted with the required level.
		if (UserData.instance.level >= 10) {
			MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.WarriorShop, 1);
		} else {
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 10));
		}
	}
	void OnLadderShopClicked(GameObject go) {
		if (UserData.instance.level >= 5) {
			MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.LadderShop, 1);
		} else {
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 5));
		}
	}
	void OnGuildShopClicked(GameObject go) {
		if (UserData.instance.level >= 18) {
			MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.GuildShop, 1);
		} else {
			MainUIManager.instance.ShowToolTip(string.Format(ConfigManager.instance.GetMessageByKey("UNLOCK_LEVEL"), 18));
		}
	}
	void OnSkillRecycleShopClicked(GameObject go) {
		MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.SkillRecycleShop, 1);
	}
	void OnTreasureClicked(GameObject go) {
		MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.Treasure, 1);	
	}
}
