/*
 * Shows another player's profile from a leaderboard lookup. PELVELIALeaderBoradUserInfo holds the
 * server reply, with skills and equipment carried as JSON strings. UpdateInfo fills the name,
 * level, guild, region and run labels, up to five skill slots and ten equipment boxes. It also
 * fills a detail list of stats computed by CalculateBattleConfig from that player's level config,
 * equipment and advanced config. The close button, or Escape or back while IsInFTUE is false,
 * hides the panel through MainUIManager.
 */
using UnityEngine;
using JsonFx.Json;

public class PELVELIALeaderBoradUserInfo
{
	public string nickname;
	public int level;
	public int advancedlevel;
	public int cardid;
	public int viplevel;
	public int runnerdata;
	public string guildname;
	public string regionID;
	/// <summary>
	/// JSON object whose keys are skill IDs parsed with int.Parse, and whose values are shown as
	/// the skill's level text.
	/// </summary>
	public string usedskilllist;
	/// <summary>
	/// JSON array of equip IDs; UpdateInfo adds none when this is an empty string.
	/// </summary>
	public string equipment;
}

public class LeaderBoardUserInfoPanel : MonoBehaviour {
	
	GameObject detailInfoPanel;
	GameObject detailInfoClose;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Closebutton")).onClick 
			= OnClickClose;
		
		detailInfoPanel = GameObjectVisitor.FindChild(gameObject,"DInfoScrollView");
	}
	
	// Update is called once per frame
	void Update () 
	{		
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
		{
			if(UserData.instance.IsInFTUE())
			{
				return;
			}
			
			OnClickClose(null);
		}
	}
	
	void OnEnable()
	{

	}
	
	public void UpdateInfo(PELVELIALeaderBoradUserInfo data)
	{
		// Looked up again here because UpdateInfo can be called right after the panel is shown,
		// before Unity has run Start.
		detailInfoPanel = GameObjectVisitor.FindChild(gameObject,"DInfoScrollView");
		
		GameObjectVisitor.FindChild(gameObject,"namelabel").GetComponent<UILabel>().text = data.nickname;
		GameObjectVisitor.FindChild(gameObject,"levelvalue").GetComponent<UILabel>().text = data.level.ToString();
		GameObjectVisitor.FindChild(gameObject,"guildlabel").GetComponent<UILabel>().text = data.guildname;
		GameObjectVisitor.FindChild(gameObject,"rigionlabel").GetComponent<UILabel>().text = data.regionID;
		GameObjectVisitor.FindChild(gameObject,"runvalue").GetComponent<UILabel>().text = data.runnerdata.ToString();
		
		// The guild label is hidden when the guild name is empty.
		GameObjectVisitor.FindChild(gameObject,"guildlabel").SetActive(data.guildname!=string.Empty);
		
		int usedindex = 1;
		// Strings of three characters or fewer are treated as having no skills to parse.
		if(data.usedskilllist.Length>3)
		{
			var usedlist = JsonReader.Deserialize<System.Collections.Generic.Dictionary<string,string>>(data.usedskilllist);
		
			foreach(var itemlist in usedlist)
			{
				// Only the first five entries fill skillitem1 to skillitem5; later entries are
				// skipped.
				if(usedindex<6)
				{
					PELVELIASkillConfig skillconfig = ConfigManager.instance.GetSkillConfigBySkillID(int.Parse(itemlist.Key));
				
					GameObjectVisitor.FindChild(gameObject,"skillitem"+usedindex.ToString()).SetActive(true);
					GameObjectVisitor.FindChild(gameObject,"icon"+usedindex.ToString()).GetComponent<UISprite>().spriteName = skillconfig.iconname;
					GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(gameObject,"icon"+usedindex.ToString()),"LvGroup"),"Lv").GetComponent<UILabel>().text = itemlist.Value.ToString();
				
					usedindex += 1;
				}
			}
		}
		
		// Hides the slots that were not filled. E.g. two skills leave usedindex at 3, so slots 3
		// to 5 are hidden.
		for(;usedindex<=5;++usedindex)
		{
			GameObject skillitem = GameObjectVisitor.FindChild(gameObject,"skillitem"+usedindex.ToString());
			
			skillitem.SetActive(false);
		}
				
		
		PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID(data.cardid);
		AssetManager.instance.LoadLWFCharacterAssets(cardconfig.frontanimation, GameObjectVisitor.FindChild(gameObject,"Character_Protrait"));
			
		int[] equiplist = JsonReader.Deserialize<int[]>(data.equipment);
		// Collects the equip IDs so GetEquippedByType and GetEffectValue can read them per type
		// and per effect.
		Equipment equipment = new Equipment();
		if(data.equipment!=string.Empty)
		{
			foreach(var equiptype in equiplist)
			{
				equipment.Add(equiptype);
			}
		}
		
		for(int i=0;i<10;++i)
		{
			GameObject itembox =  GameObjectVisitor.FindChild(gameObject,"EquipmentBox"+i.ToString());
			GameObject iconsprite = GameObjectVisitor.FindChild(itembox,"Sprite");
			GameObject lvicon = GameObjectVisitor.FindChild(itembox,"LvGroup");
			
			// Box i maps to EquipType i by cast. A result of -1 or lower means the slot is empty,
			// so its icon and level are hidden.
			int equipid = equipment.GetEquippedByType((Equipment.EquipType)i);
			
			if(equipid > -1)
			{
				PELVELIAEquipConfig equipconfig = ConfigManager.instance.GetEquipConfigByEquipID(equipid);
				int itemid = equipconfig.equipid;
				int lv = equipconfig.level;
				
				PELVELIAItemConfig itemconfig = ConfigManager.instance.GetItemConfigByItemID(itemid);
				
				// The icon prefab is added only the first time a box holds an item; later calls
				// only update the icon.
				if(iconsprite.transform.childCount==0)
				{
					UIHelper.AddIconPrefab(iconsprite,true);
				}
				
				UIHelper.UpdateIconPrefab(iconsprite,itemconfig.icon,false);
				iconsprite.SetActive(true);
				GameObjectVisitor.FindChild(lvicon,"Lv").GetComponent<UILabel>().text = lv.ToString();
				lvicon.SetActive(true);
			}
			else
			{
				iconsprite.SetActive(false);
				lvicon.SetActive(false);
			}
		}
		
		// characterconfigs is indexed by level minus one, so level 1 uses entry 0.
		PELVELIACharacterUpgradeStruct levelconfig = UserData.instance.characterconfigs[data.level-1];
		PELVELIACharacterAdvancedStruct advancedconfig = UserData.instance.GetCharacterAdvancedStructByLevel(data.cardid,data.advancedlevel);
		
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_SpeedBack").GetComponentInChildren<UILabel>().text = string.Empty+CalculateBattleConfig.GetBaseRunningSpeed(levelconfig,equipment,advancedconfig);
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_HPBack").GetComponentInChildren<UILabel>().text = string.Empty+CalculateBattleConfig.GetHP(levelconfig,equipment,advancedconfig);
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_FlyBack").GetComponentInChildren<UILabel>().text = string.Empty+CalculateBattleConfig.GetMaxFlyBuffValue(levelconfig,equipment,advancedconfig);
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_SpeedupBack").GetComponentInChildren<UILabel>().text = string.Empty+CalculateBattleConfig.GetMaxSpeedBuffValue(levelconfig,equipment,advancedconfig);
		// Effect values are fractions shown as percentages, e.g. 0.15 becomes 15%. HP resume below
		// is shown as its raw value.
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_SpeedUpAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedBuffAdd)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_FlyAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.FlyComsumeReduce)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_SprintSpeedAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SprintSpeedAdd)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_CoinAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.CoinAdd)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DeadTimeAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.DeadTimeReduce)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DamageAdd").GetComponentInChildren<UILabel>().text = 
			(equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.DamageReduce)*100).ToString()+"%";
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_HPResumeAdd").GetComponentInChildren<UILabel>().text = 
			equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.HPResumeAdd).ToString();
			
		// The four defense labels each call GetDefenseValue with one hit type, using the level
		// config and equipment only.
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DefenseStun").GetComponentInChildren<UILabel>().text = 
			CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Stun,levelconfig,equipment).ToString();
		
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DefenseDisturb").GetComponentInChildren<UILabel>().text = 
			CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Disturb,levelconfig,equipment).ToString();
	
		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DefenseTransform").GetComponentInChildren<UILabel>().text = 
			CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Transform,levelconfig,equipment).ToString();

		GameObjectVisitor.FindChild(detailInfoPanel,"Detail_DefenseTranslate").GetComponentInChildren<UILabel>().text = 
			CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Distance,levelconfig,equipment).ToString();
	}
	
	void OnClickClose(GameObject button)
	{
		MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LeaderBoardUserInfoPanel,false);
	}
}
