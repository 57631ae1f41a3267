/*
 * Drives the warrior road screen of six battles taken in order. Each time it is enabled it shows
 * the mode's story, refreshes the coin and progress labels, unlocks only the battle after the
 * current progress and scrolls to it. Choosing a battle fetches the opponents from the server and
 * turns each into a JSCNPCConfig. Each config is built from card and level tables, the NPC's
 * equipment and skills, and per-stage settings read once from Data/warriorroad. The configs are
 * stored in UserData before level selection opens. The refresh button asks for confirmation, posts
 * a request and redraws from the returned progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opponent data from the server; equip, initiativeskill and passiveskill are JSON arrays of IDs
/// held as strings.
/// </summary>
public class PELVELIAWarriorNPCInfo
{
	public string name;
	public int icon;
	public int level;
	public int advancedlevel;
	public int cardid;
	public string initiativeskill;
	public string passiveskill;
	public string equip;
}

/// <summary>
/// One row of Data/warriorroad, whose strings are copied into the matching NPC's config.
/// </summary>
public class PELVELIAWarriorNPCConfig
{
	public int id;
	public string speeduptime;
	public string skilltime;
	public string emeraldtime;
	public string spiritball;
	public string avoidobstacleratio;	
}

public class WarriorRoadPanel : BasePanel 
{
	/// <summary>
	/// Loaded on first need and then kept for the panel's lifetime.
	/// </summary>
	private PELVELIAWarriorNPCConfig[] warriornpcconfig;

	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"BackButton")).onClick = OnClickBack;

		// Battle1 to Battle6 share one handler, which reads the stage number from the button name.
		for (int i = 1; i <= 6; i++)
		{
			UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"Battle" + i.ToString())).onClick = OnClickBattle;
		}
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"RuleButton")).onClick = OnClickRuleButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"ExchangeButton")).onClick = OnClickExChangeButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"RefreshButton")).onClick = OnClickRefreshButton;
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		MainUIManager.instance.ShowStory("warriorroad");
		UpdateInfo();
	}

	private void UpdateInfo()
	{
		UserData userdata = UserData.instance;
		GameObjectVisitor.FindChild(gameObject,"WarriorCoinValue").GetComponent<UILabel>().text = userdata.warriorcoin.ToString();
		GameObjectVisitor.FindChild(gameObject,"WarriorProgressValue").GetComponent<UILabel>().text = userdata.warriorprogress.ToString();

		// With progress 2, Battle1 and Battle2 show PassLabel, only Battle3 accepts clicks, and
		// Battle4 to Battle6 show LockedGroup.
		int curstage = userdata.warriorprogress+1;
		for(int i = 1;i <= 6;i++)
		{
			GameObject battle = GameObjectVisitor.FindChild(gameObject,"Battle" + i.ToString());
			battle.GetComponent<BoxCollider>().enabled = (i == curstage);
			GameObjectVisitor.FindChild(battle,"PassLabel").SetActive(i < curstage);
			GameObjectVisitor.FindChild(battle,"LockedGroup").SetActive(i > curstage);
		}

		// Any recorded purchase count for warriorroad sets the refresh label to 0, which
		// OnClickRefreshButton treats as no refreshes left.
		if(UserData.instance.purchasecount.ContainsKey("warriorroad"))
		{
			GameObject refreshbutton = GameObjectVisitor.FindChild(gameObject, "RefreshButton");
			GameObjectVisitor.FindChild(refreshbutton, "RefreshNum").GetComponent<UILabel>().text = "0";
		}
		
		DelayExecute.Perform(0.1f, ()=>{
			int viewpos = Mathf.Min(userdata.warriorprogress, 3);
			
			GameObject scrollview = GameObjectVisitor.FindChild(gameObject, "ScrollView");
			
			// Moves the view so it ends at x = -580 * (viewpos + 1). With progress 2 and the view
			// at x 0, it moves by -1740; progress above 3 scrolls no further than stage 3.
			scrollview.GetComponent<UIScrollView>().MoveRelative(new Vector3(-580 - 580 * viewpos - scrollview.transform.localPosition.x,0,0));
		});
	}

	private void OnClickBack(GameObject button)
	{
		MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.ChallengeModelPanel,false);
	}

	private void OnClickBattle(GameObject button)
	{
		ActionParamGetWarriorData param = new ActionParamGetWarriorData();
		NetClient.instance.Post<PELVELIAWarriorNPCInfo[]>(param,(int status, PELVELIAWarriorNPCInfo[] ret) =>{
			// Any non-zero status drops the response without changing anything.
			if (status != 0)
			{
				return;
			}
			// Makes sure the stage table is loaded before it is indexed.
			ReadWarriorNPCConfig();

			UserData userdata = UserData.instance;
			int progress = userdata.warriorprogress;
			int index = 0;
			foreach(PELVELIAWarriorNPCInfo npcinfo in ret)
			{
				// Rows are grouped three per stage. At progress 2 the first NPC reads row 6, the
				// second row 7 and the third row 8.
				JSCNPCConfig npcttmodel = GetNPCConfig(userdata,npcinfo,warriornpcconfig[progress * 3 + index]);
				userdata.warriornpclist[index++] = npcttmodel;
			}

			
			// The last character of the button name is the stage, so Battle4 gives level 4; this
			// holds only for one-digit names.
			userdata.currentlevel = Int32.Parse(button.name.Substring(button.name.Length - 1));
			userdata.battletype = UserData.BattleType.WarriorRoad;
			MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.LevelSelectInfoPanel,false);
		});

		// Also loads the table right away; later calls return at once.
		ReadWarriorNPCConfig();
	}

	private JSCNPCConfig GetNPCConfig(UserData userdata, PELVELIAWarriorNPCInfo npcinfo, PELVELIAWarriorNPCConfig warriornpcconfig)
	{
		JSCNPCConfig npcttmodel = new JSCNPCConfig();
		npcttmodel.icon = ConfigManager.instance.GetCardConfigByID(npcinfo.icon).headicon;
		npcttmodel.animation = ConfigManager.instance.GetCardConfigByID(npcinfo.icon).animation;
		npcttmodel.name = npcinfo.name;
		npcttmodel.level = npcinfo.level;
		npcttmodel.jumptime = "3,4";
		
		Equipment equipment = new Equipment();
		// Strings of two characters or fewer, such as "[]", are skipped and leave the NPC with no
		// items.
		if (npcinfo.equip.Length > 2)
		{
			int[] equipids = JsonFx.Json.JsonReader.Deserialize<int[]>(npcinfo.equip);
			equipment.items = new List<int>(equipids);
		}
		
		// Level N reads upgrade entry N - 1, so levels start at 1.
		PELVELIACharacterUpgradeStruct upgradestruct = userdata.characterconfigs[npcttmodel.level - 1];
		PELVELIACharacterAdvancedStruct advancedstruct = userdata.GetCharacterAdvancedStructByLevel(npcinfo.cardid, npcinfo.advancedlevel);
		
		// Every combat stat comes from CalculateBattleConfig, using the level row, the equipment
		// and this card's advancement row.
		npcttmodel.maxhp = CalculateBattleConfig.GetHP(upgradestruct, equipment, advancedstruct);
		npcttmodel.jumpspeed = CalculateBattleConfig.GetJumpSpeed(equipment);
		npcttmodel.runspeed = CalculateBattleConfig.GetBaseRunningSpeed(upgradestruct, equipment, advancedstruct);
		npcttmodel.flyspeed = CalculateBattleConfig.GetFlySpeed(equipment);
		npcttmodel.flybuff = CalculateBattleConfig.GetMaxFlyBuffValue(upgradestruct, equipment, advancedstruct);
		npcttmodel.flybuffconsumeratio = CalculateBattleConfig.GetFlyBuffConsumeSpeed(equipment);
		npcttmodel.flybuffincreaseratio = CalculateBattleConfig.GetFlyBuffIncreaseSpeed();
		npcttmodel.speedbuff = CalculateBattleConfig.GetMaxSpeedBuffValue(upgradestruct, equipment, advancedstruct);
		npcttmodel.sprintspeedratio = CalculateBattleConfig.GetSprintSpeedRatio(equipment);
		npcttmodel.hpresume = CalculateBattleConfig.GetHPResumeValue(equipment);
		npcttmodel.damageratio = CalculateBattleConfig.GetDamageRatio(equipment);
		npcttmodel.deathtime = CalculateBattleConfig.GetDeathTime(equipment);
		npcttmodel.speedleveldata = CalculateBattleConfig.GetSpeedLevelValue(equipment);
		npcttmodel.stun = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Stun, upgradestruct, equipment);
		npcttmodel.disturb = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Disturb, upgradestruct, equipment); 
		npcttmodel.transform = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Transform, upgradestruct, equipment); 
		npcttmodel.distance = CalculateBattleConfig.GetDefenseValue(SkillFactory.HitType.Distance, upgradestruct, equipment); 
		
		if (npcinfo.initiativeskill.Length > 2)
		{
			int[] initiativeskillids = JsonFx.Json.JsonReader.Deserialize<int[]>(npcinfo.initiativeskill);
			foreach(int id in initiativeskillids)
			{
				// Each ID is a skill-upgrade entry. Its skill ID and level are added as a pair, so
				// the two lists stay the same length.
				PELVELIASkillUpgradeConfig skillupconfig = ConfigManager.instance.GetSkillupConfigByID(id);
				
				npcttmodel.initiativeskills.Add(skillupconfig.skillId);
				npcttmodel.initiativeskilllevels.Add(skillupconfig.level);
			}
		}
		
		if (npcinfo.passiveskill.Length > 2)
		{
			int[] passiveskillids = JsonFx.Json.JsonReader.Deserialize<int[]>(npcinfo.passiveskill);
			foreach(int id in passiveskillids)
			{
				PELVELIASkillUpgradeConfig skillupconfig = ConfigManager.instance.GetSkillupConfigByID(id);
				
				npcttmodel.passiveskills.Add(skillupconfig.skillId);
				npcttmodel.passiveskilllevels.Add(skillupconfig.level);
			}
		}

		// These values come from the stage table row rather than from the server data.
		npcttmodel.speeduptime = warriornpcconfig.speeduptime;
		npcttmodel.skilltime = warriornpcconfig.skilltime;
		npcttmodel.emeraldtime = warriornpcconfig.emeraldtime;
		npcttmodel.spiritball = warriornpcconfig.spiritball;
		npcttmodel.avoidobstacleratio = warriornpcconfig.avoidobstacleratio;
		npcttmodel.cardid = npcinfo.cardid;
		npcttmodel.advancedlevel = npcinfo.advancedlevel;

		return npcttmodel;
	}

	private void ReadWarriorNPCConfig()
	{
		// Returns early once loaded, so the file is read at most once per panel.
		if (warriornpcconfig != null)
		{
			return;
		}
		
		warriornpcconfig = ReadFileTool.AddressToClasses<PELVELIAWarriorNPCConfig>("Data/warriorroad");
	}


	private void OnClickRuleButton(GameObject button)
	{
		GameObject gamerulepanel = MainUIManager.instance.ShowPanel(MainUIManager.PanelName.GameRulePanel, true);
		string title = ConfigManager.instance.GetMessageByKey("WARRIORROAD");
		string rule = ConfigManager.instance.GetMessageByKey("GAMERULE_WARRIORROAD");
		gamerulepanel.GetComponent<GameRulePanel>().SetTitleAndRule(title,rule);
	}

	void OnClickExChangeButton(GameObject button)
	{
		MainUIManager.instance.GoToPanel(MainUIManager.HyperlinkType.WarriorShop,1);
	}

	void OnClickRefreshButton(GameObject button)
	{
		// The label text is the gate: "0" shows a tooltip and sends no request.
		if(GameObjectVisitor.FindChild(gameObject, "RefreshNum").GetComponent<UILabel>().text == "0")
		{
			MainUIManager.instance.ShowToolTip(ConfigManager.instance.GetMessageByKey("NOREFRESH_COUNT"));
			return;
		}

		string accomplishlabel = ConfigManager.instance.GetMessageByKey("IF_REFRESHWARRIORROAD");
		// The request is sent only after the player confirms the message box.
		MainUIManager.instance.ShowCustomMessageBox(accomplishlabel,()=>{

			ActionParamRefreshWarriorRoad param = new ActionParamRefreshWarriorRoad();
			NetClient.instance.Post<PELVELIAUserBlob>(param,(int status,PELVELIAUserBlob ret)=>{
				if(status != 0)
				{
					return;
				}
				
				// Progress and purchase counts from the reply are stored, then UpdateInfo redraws
				// the battles and the refresh label.
				UserData.instance.warriorprogress = ret.warriorprogress;
				UserData.instance.UpdateData(UserData.UpdateType.PurchaseCount,ret.purchasecount);
				UpdateInfo();
			});
		},String.Empty,true);
	}


}
