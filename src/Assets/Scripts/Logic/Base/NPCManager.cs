/*
 * Reads the NPC config table once, when the singleton is first created, and keys it by id. Each
 * battle then calls two methods in order. LoadAssets queues each chosen NPC's animation and skills
 * for preload. StartGame spawns one NPC per config, choosing the configs by the same battle-type
 * rules. AddNetworkNPCUs spawns PvP opponents from a player profile into the same list. EndGame
 * shuts down and destroys every spawned NPC and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCManager
{
	/// <summary>
	/// Created and filled by the instance getter on first access, so the config table is read only
	/// once.
	/// </summary>
	private static NPCManager _inst;

	/// <summary>
	/// Root GameObjects of the NPCs spawned in the current battle, in spawn order; EndGame empties
	/// it.
	/// </summary>
	private List<GameObject> npclist = new List<GameObject>();

	/// <summary>
	/// NPC configs from the table, keyed by id; lookups use the indexer and throw on an id that is
	/// not present.
	/// </summary>
	private Dictionary<int,JSCNPCConfig> npcdict = new Dictionary<int, JSCNPCConfig>();
	/// <summary>
	/// Base of the ladder id range: slot i (1 to 3) at ladder level L maps to 5000 + (L - 1) * 10 +
	/// i, so level 3 uses ids 5021, 5022 and 5023.
	/// </summary>
	public static int laddernpcindex = 5000;

	public NPCManager ()
	{

	}

	public int npcnumber {
		get;
		set;
	}

	/// <summary>
	/// Lazy singleton: the first read builds the manager and loads the table before returning it.
	/// </summary>
	public static NPCManager instance {
		get {
			if (_inst == null) {
				_inst = new NPCManager ();
				_inst.Init ();
			}
			return _inst;
		}
	}

	//NPC的初始化.包括读取NPC的配置文件表格
	private void Init ()
	{
		// Each config parses its skill data before it is stored; Dictionary.Add throws if two rows
		// share an id.
		JSCNPCConfig[] _npclist = ReadFileTool.AddressToClasses<JSCNPCConfig> ("Data/npclist");
		foreach (JSCNPCConfig npc in _npclist) {
			npc.ParseSkills ();
			npcdict.Add (npc.id, npc);
		}
	}
	//对NPC的相关资源进行加载
	public void LoadAssets (PELVELIALevelConfig config)
	{
		// The branches here pick the same configs as StartGame, so every NPC spawned there has had
		// its animation and skills queued here.
		if (UserData.instance.battletype == UserData.BattleType.WarriorRoad) {
			//从NPC世界树的关卡配置里读取NPC数据
			int id = 1;
			foreach (JSCNPCConfig npcconfig in UserData.instance.warriornpclist) {

				appendAssets (npcconfig);
				id++;
			}
		} else if (UserData.instance.battletype == UserData.BattleType.Ladder) {
			int level = UserData.instance.GetLadderLevel ();
			for (int i=1; i<=3; i++) {
				// Three ladder opponents per level; see laddernpcindex for the id formula.
				JSCNPCConfig npcconfig = npcdict [laddernpcindex + (level - 1) * 10 + i];
				appendAssets (npcconfig);
			}
		} else {
			int id = 1;
			// Non-normal PVE styles read a parallel block of configs 4000 ids higher, so level
			// entry 12 becomes config 4012.
			int diff = UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 0 : 4000;
			foreach (int _id in config.npclist) {	//从表格中对应读取
				JSCNPCConfig npcconfig = npcdict [_id + diff];
				appendAssets (npcconfig);
				id++;
			}
		}
	}

	private void appendAssets (JSCNPCConfig npcconfig)
	{
		// Queues the character animation first, then each active skill by id; the loading itself
		// is done by PreloaderManager.
		PreloaderManager.instance.AppendByCharacter (npcconfig.animation);
		for (int i= npcconfig.initiativeskills.Count, j=0; j<i; j++) {	//需要加载的技能
			PreloaderManager.instance.AppendBySkillID (npcconfig.initiativeskills [j]);
		}
	}

	/// <summary>
	/// Spawns one NPC per chosen config. The running id becomes both the playerID and the x slot
	/// inside AddNPC. RTPVP spawns nothing here.
	/// </summary>
	public void StartGame (PELVELIALevelConfig config)
	{
		//根据npc配置文件列表，相应创建npc
		if (UserData.instance.battletype == UserData.BattleType.WarriorRoad) {
			int id = 1;
			foreach (JSCNPCConfig npcconfig in UserData.instance.warriornpclist) {

				AddNPC (id, npcconfig, config);
				id++;
			}
		} else if (UserData.instance.battletype == UserData.BattleType.Ladder) {
			int level = UserData.instance.GetLadderLevel ();
			for (int i=1; i<=3; i++) {
				JSCNPCConfig npcconfig = npcdict [laddernpcindex + (level - 1) * 10 + i];
				// Ladder slots pass i directly, so these player ids are 1 to 3.
				AddNPC (i, npcconfig, config);
			}
		} else if (UserData.instance.battletype == UserData.BattleType.RTPVP) {
		} else {
			int id = 1;
			int diff = UserData.instance.curpvestyle == UserData.PVEStyle.Normal ? 0 : 4000;
			foreach (int _id in config.npclist) {	//从表格中对应读取
				JSCNPCConfig npcconfig = npcdict [_id + diff];
				AddNPC (id, npcconfig, config);
				id++;
			}
		}
	}


	/// <summary>
	/// Builds a networked opponent from a PvP profile. The card config supplies the icon and
	/// animation, and the profile supplies level, equipment and skill strings. Skills are applied
	/// with a divide of 1.0.
	/// </summary>
	public NetworkNPCLogicUs AddNetworkNPCUs (PvP.PlayerProfile profile)
	{
		string name = profile.name;
		int cardid = profile.cardid;
		int level = profile.level;
		float speedmax = profile.speedbuffmax;
		string equip = profile.equip;
		string skills = profile.initiativeskills;
		string skills_lv = profile.initiativeskilllevels;
		string pskills = profile.passiveskills;
		string pskills_lv = profile.passiveskilllevels;
		int advancedlevel = profile.advancedlevel;
		float divide = 1.0f;
		// Ids continue after the NPCs already in the list, so with two spawned this one gets 3.
		int playerid = npclist.Count + 1;

		GameObject gopath = GameObject.Instantiate (AssetManager.instance.LoadAsset ("NPC"));
		// Spawned at x = -100, away from the 10 * index slots that AddNPC uses.
		gopath.transform.position = new Vector3 (-100, UnitLogic.yOriginPos, 50);

		PELVELIACardConfig cardconfig = ConfigManager.instance.GetCardConfigByID (cardid);
		NetworkNPCLogicUs npclogic = gopath.AddComponent<NetworkNPCLogicUs> ();

		Debug.Log ("AddNetworkNPCUs");
		npclogic.level = level;
		npclogic.name = name;
		npclogic.icon = cardconfig.headicon;
		npclogic.characteranimation = npclogic.origincharacteranimation = cardconfig.animation;
		npclogic.advancedlevel = advancedlevel;
		npclogic.cardid = cardid;
		npclogic.playerID = playerid;
		// Equipment properties are applied before StartGame, and the skill strings only after it.
		npclogic.UpdateProperties (equip);

		//角色动画
		GameObject goanimation = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Character/" + cardconfig.animation));
		goanimation.name = cardconfig.animation;
		// The prefab's own local offset is saved and written back after reparenting, so the model
		// keeps its authored position under the NPC root.
		Vector3 animationpos = goanimation.transform.localPosition;
		GameObject_Hierarchy.ChangeParent (goanimation, gopath, false);
		goanimation.transform.localPosition = animationpos;
		npclogic.speedbuffmax = speedmax;
		npclogic.StartGame (GameManager.instance.GetLevelConfig ());
		npclogic.UpdateInitiativeSkill (skills, skills_lv, divide);
		npclogic.UpdatePassiveSkill (pskills, pskills_lv, divide);

		npclist.Add (gopath);

		return npclogic;
	}

	/// <summary>
	/// Overwrites the config's battle stats with values derived from its level and equipment each
	/// time an NPC is added. A config with a null or empty equip string keeps its table values.
	/// </summary>
	private void ReCalculateConfig(JSCNPCConfig npcconfig)
	{
		if (npcconfig.equip != null && npcconfig.equip != string.Empty) {
			// Difference between NPC and player VIP level, clamped to -4..4. For example, NPC vip
			// 6 and player vip 1 give 5, clamped to 4. Speedbuff and sprint ratio then scale by
			// 1.1, runspeed by 1.06 and deathtime by 0.8.
			int viplevel = Mathf.Clamp( npcconfig.vip - UserData.instance.viplevel, -4, 4 );
			//再次计算相应的数据
			Equipment equipment = new Equipment ();

			string equipstr = npcconfig.equip;
			// Comma-separated item ids; int.Parse throws on any non-numeric entry, including an
			// empty one left by a trailing comma.
			string[] equipstrlist = equipstr.Split (new char[]{','});
			foreach (string t_equip in equipstrlist) {
				equipment.items.Add (int.Parse (t_equip));
			}

			PELVELIACharacterUpgradeStruct upgradestruct = UserData.instance.GetCharacterUpgradeStructByLevel (npcconfig.level);

			npcconfig.maxhp = CalculateBattleConfig.GetHP (upgradestruct, equipment, null);
			npcconfig.jumpspeed = CalculateBattleConfig.GetJumpSpeed (equipment);
			npcconfig.flyspeed 				= CalculateBattleConfig.GetFlySpeed (equipment);
			npcconfig.flybuff 				= CalculateBattleConfig.GetMaxFlyBuffValue (upgradestruct, equipment, null);
			npcconfig.flybuffconsumeratio 	= CalculateBattleConfig.GetFlyBuffConsumeSpeed (equipment);
			npcconfig.flybuffincreaseratio 	= CalculateBattleConfig.GetFlyBuffIncreaseSpeed();
			npcconfig.hpresume 				= CalculateBattleConfig.GetHPResumeValue(equipment);
			npcconfig.damageratio 			= CalculateBattleConfig.GetDamageRatio (equipment);
			npcconfig.speedleveldata 		= CalculateBattleConfig.GetSpeedLevelValue (equipment);
			npcconfig.stun 					= CalculateBattleConfig.GetDefenseValue (SkillFactory.HitType.Stun, upgradestruct, equipment);
			npcconfig.disturb 				= CalculateBattleConfig.GetDefenseValue (SkillFactory.HitType.Disturb, upgradestruct, equipment);
			npcconfig.transform 				= CalculateBattleConfig.GetDefenseValue (SkillFactory.HitType.Transform, upgradestruct, equipment);
			npcconfig.distance 				= CalculateBattleConfig.GetDefenseValue (SkillFactory.HitType.Distance, upgradestruct, equipment);
			// A negative difference weakens the NPC: -2 gives speedbuff times 0.95 and deathtime
			// times 1.1.
			npcconfig.speedbuff 				= (1.0f + viplevel * 0.025f ) * CalculateBattleConfig.GetMaxSpeedBuffValue (upgradestruct, equipment, null);
			npcconfig.sprintspeedratio 		= (1.0f + viplevel * 0.025f ) * CalculateBattleConfig.GetSprintSpeedRatio (equipment);
			npcconfig.deathtime 				= (1.0f - viplevel * 0.05f ) * CalculateBattleConfig.GetDeathTime (equipment);
			npcconfig.runspeed 				= (1.0f + viplevel * 0.015f ) * CalculateBattleConfig.GetBaseRunningSpeed (upgradestruct, equipment, null);
		}
	}


	/// <summary>
	/// The index sets both playerID and the spawn x position, so index 3 starts at x = 30.
	/// </summary>
	private void AddNPC (int index, JSCNPCConfig npcconfig, PELVELIALevelConfig config)
	{
		// Must run before the stats below are read, because it writes them into npcconfig.
		ReCalculateConfig (npcconfig);

		int maxhp = npcconfig.maxhp;
		float jump = npcconfig.jumpspeed;
		float flyspeed = npcconfig.flyspeed;
		float flybuff = npcconfig.flybuff;
		float flybuffconsumeratio = npcconfig.flybuffconsumeratio;
		float flybuffincreaseratio = npcconfig.flybuffincreaseratio;
		float speedbuff = npcconfig.speedbuff;
		float sprintspeedratio = npcconfig.sprintspeedratio;
		float subhpratio = npcconfig.hpresume;
		float damageratio = npcconfig.damageratio;
		float deathtime = npcconfig.deathtime;
		float movespeed = npcconfig.runspeed;
		float speedleveldata = npcconfig.speedleveldata;
		float stun = npcconfig.stun;
		float disturb = npcconfig.disturb;
		float transform = npcconfig.transform;
		float distance = npcconfig.distance;


		GameObject gopath = GameObject.Instantiate (AssetManager.instance.LoadAsset ("NPC"));
		gopath.transform.position = new Vector3 (10 * index, UnitLogic.yOriginPos, 50);

		NPCLogic npclogic = gopath.AddComponent<NPCLogic> ();
		npclogic.name = npcconfig.name;
		npclogic.icon = npcconfig.icon;
		npclogic.originspeedx = npclogic.originspeedvalue = movespeed;
		npclogic.origincharacteranimation = npclogic.characteranimation = npcconfig.animation;
		npclogic.jumpspeed = npclogic.originjumpspeed = jump;
		npclogic.flyspeed = flyspeed;
		npclogic.maxhp = maxhp;
		npclogic.flybuffmax = flybuff;
		npclogic.flybuffconsumeratio = flybuffconsumeratio;
		npclogic.flybuffincreaseratio = flybuffincreaseratio;
		npclogic.speedbuffmax = speedbuff;
		npclogic.sprintspeedratio = sprintspeedratio;
		npclogic.hpresumevalue = subhpratio;
		npclogic.damageratio = damageratio;
		npclogic.deathtime = deathtime;
		npclogic.speedleveldata = speedleveldata;
		npclogic.level = npcconfig.level;
		npclogic.speeduptime = npcconfig.speeduptime;
		npclogic.skilltime = npcconfig.skilltime;
		npclogic.jumptime = npcconfig.jumptime;
		npclogic.emeraldtime = npcconfig.emeraldtime;
		npclogic.spiritball = npcconfig.spiritball;
		npclogic.avoidobstacleratio = npcconfig.avoidobstacleratio;
		npclogic.stunvalue = stun;
		npclogic.disturbvalue = disturb;
		npclogic.transformvalue = transform;
		npclogic.distancevalue = distance;
		npclogic.playerID = index;
		npclogic.vip = npcconfig.vip;
		npclogic.cardid = npcconfig.cardid;
		npclogic.advancedlevel = npcconfig.advancedlevel;
		//角色动画
		GameObject goanimation = GameObject.Instantiate (AssetManager.instance.LoadAsset ("Character/" + npclogic.characteranimation));
		goanimation.name = npclogic.characteranimation;
		Vector3 animationpos = goanimation.transform.localPosition;
		GameObject_Hierarchy.ChangeParent (goanimation, gopath, false);
		goanimation.transform.localPosition = animationpos;
		npclogic.StartGame (config);
		npclogic.CreateSkillByID (npcconfig.initiativeskills, npcconfig.initiativeskilllevels, 1.0f);

		// Each passive level is read at the same position as its skill id, so passiveskilllevels
		// needs at least as many entries as passiveskills.
		int npcskillsize = npcconfig.passiveskills.Count;
		//对应的被动技能
		for (int i=0; i<npcskillsize; i++) {
			npclogic.AddPasstiveSkill (npcconfig.passiveskills [i], npcconfig.passiveskilllevels [i], 1.0f);
		}

		npclist.Add (gopath);
	}

	/// <summary>
	/// Calls GameEnd on each NPC's logic before destroying its object. The component is chosen by
	/// battle type, so in RTPVP every entry is expected to carry NetworkNPCLogicUs.
	/// </summary>
	public void EndGame ()
	{
		if (UserData.instance.battletype == UserData.BattleType.RTPVP) {
			foreach (GameObject npc in npclist) {
				npc.GetComponent<NetworkNPCLogicUs> ().GameEnd ();
				GameObject.Destroy (npc);
			}
		} else {
			foreach (GameObject npc in npclist) {
				npc.GetComponent<NPCLogic> ().GameEnd ();
				GameObject.Destroy (npc);
			}
		}
		// Cleared after the loops, because removing entries inside a foreach would break the
		// enumeration.
		npclist.Clear ();
	}

	/// <summary>
	/// Returns the live list, not a copy, so callers see later spawns and the clear in EndGame.
	/// </summary>
	public List<GameObject> GetNPCList ()
	{
		return npclist;
	}

	public JSCNPCConfig GetNPCConfigByID (int id)
	{
		// Throws KeyNotFoundException for an id that is not in the table.
		return npcdict [id];
	}

	/// <summary>
	/// Marks only the first unit with a matching playerID as removed; its object stays in npclist
	/// until EndGame.
	/// </summary>
	public void RemovePlayer (int playerid)
	{
		foreach (GameObject go in npclist) {
			UnitLogic logic = go.GetComponent<UnitLogic> ();
			if (logic.playerID == playerid) {
				logic.UnitRemoved = true;
				break;
			}
		}
	}
}
