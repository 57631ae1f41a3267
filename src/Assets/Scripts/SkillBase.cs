/*
 * Holds the shared state and timing for one unit's skill: cooldown, prepare (casting) phase,
 * targets, hit rolls and whether the skill may be used right now. CreateSkill builds a subclass
 * through SkillFactory and fills it from config, talents and the disable rule. Offline, Fire
 * starts the prepare phase, UpdateSkill advances time and calls UseSkill once preparation or the
 * cooldown elapses, and subclasses fill in the virtual hooks. In PvP the PvP_Prepare,
 * PvP_UpdateTarget and PvP_Use calls drive the same state from outside, with hit results supplied
 * by the caller. curtime is shared by cooldown checks, prepare timing and the public cooldown that
 * one skill imposes on its siblings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBase
{
	public enum DisableType
	{
		None = 0,
		SKILL_PREVIOUS = 1,
		SKILL_NEXT,
		SKILL_TRANSFORM,
		SKILL_RANGE,
	}
	
	public int skillid;
	public int skilltype;
	public UnitLogic unitlogic;
	public int level;
	public string name;
	
	public float preparetime = 1.0f;
	
	protected int conditionindex;
	public List<UnitLogic> targets = new List<UnitLogic>();
	float curtime;
	bool bInPrepare = false;
	
	public PELVELIASkillConfig config;
	bool bPassiveRecoverEnergy = false;
	protected float distance;
	public DisableType disabletype;
	public float advanced_hitvalue = 0;
	public float advanced_demagevalue_ratio = 0;
	/// <summary>
	/// Added to the smart distance only for SKILL_TRANSFORM checks.
	/// </summary>
	protected static float transformlimitdistance = 1000;
	/// <summary>
	/// PlayHitAnimation skips units whose x distance from the caster is below this.
	/// </summary>
	public static float samescreendistance = 40;
	/// <summary>
	/// Guards AddSkillTrace so the trace is registered once until RemoveSkillTrace resets it.
	/// </summary>
	bool bAdd = true;
	public float cdtime{
		get;
		set;
	}
	
	public float origincdtime{
		get;
		set;
	}
	
	public string iconname{
		get;
		set;
	}
	
	public bool bEnable{
		get;
		set;
	}
	
	/// <summary>
	/// Reads config.preparetime, not the preparetime field that CreateSkill may replace. A skill
	/// whose config target is 1 or has no prepare time never raises a trace alarm.
	/// </summary>
	protected virtual bool hasSkillTrace{
		get{
			if(config.target == 1){
				return false;
			}
			if(config.preparetime<=0){
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Each disable type's name is a key whose config value is a comma list of skill ids. Entries
	/// are parsed as floats and truncated, so "12.0" matches skill 12. Types are tried in order
	/// PREVIOUS, NEXT, TRANSFORM, RANGE, and the first list containing skillid wins.
	/// </summary>
	public DisableType GetDisable(){
		for (int i = 1; i < 5; i++) {
			DisableType tempdt = (DisableType)i; 
			string tempString = ConfigManager.instance.GetInGameConfigStringValue (tempdt.ToString ());
			string[] strlist = tempString.Split(',');
			foreach(string tempStr in strlist){
				if(skillid == (int)float.Parse(tempStr, System.Globalization.CultureInfo.InvariantCulture)){
					return tempdt;
				}
			}
		}
		return DisableType.None;
	}
	
	protected void Reset()
	{
		targets.Clear();
		RemoveSkillTrace();
	}
	
	public virtual void PvP_Prepare()
	{
		bInPrepare = true;
	}
	
	/// <summary>
	/// Replaces the target list with the supplied players. The trace is added only when a trace
	/// target is the local PlayerLogic and the skill has a trace; bAdd keeps repeated matches to
	/// one alarm.
	/// </summary>
	public void PvP_UpdateTarget(List<PlayerLogicBase> targets, List<PlayerLogicBase> traceTargets){
		Reset();
		
		foreach(PlayerLogicBase temp in targets){
			this.targets.Add ((UnitLogic)temp);
		}
		
		foreach(PlayerLogicBase temp in traceTargets){
			if(hasSkillTrace && temp is PlayerLogic){
				AddSkillTrace();
			}
		}
	}
	
	public void PvP_Cancel()
	{
		Reset();
		bInPrepare = false;
	}
	
	protected virtual void PvP_Use_Logic(int[] hits, float []values)
	{
		
	}
	
	/// <summary>
	/// Order is use effect, subclass logic, per-target hit or miss visuals, the overall use visual,
	/// then Reset. hits is read by the same index as targets, so it needs at least targets.Count
	/// entries, and a value of 1 marks a hit.
	/// </summary>
	public void PvP_Use(int[] hits, float []values){
		#region use action
		if(unitlogic is PlayerLogic){
			UnitStateEffect tempse = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
			tempse.effect = UnitStateEffect.EffectType.NormalSkill;
			tempse.skillid = skillid;
			tempse.lasttime = 1.1f;
			unitlogic.AddState(tempse);
			
			SoundManager.Instance.PlayFX_preattack();
		}
		#endregion
		
		#region use logic
		PvP_Use_Logic(hits, values);
		#endregion
		for(int i=0, max=targets.Count;i<max;++i){
			if(hits[i] == 1){
				OnHitVisual(targets[i]);
				PELVELIASkillConfig tempConfig = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
				SkillFactory.HitType tempType = tempConfig.defensetype;
				if(unitlogic is PlayerLogic && tempType != SkillFactory.HitType.Transform){
					PELVELIACardConfig temp = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[UserData.instance.curcardindex]);
					SoundManager.Instance.PlayFX_hit(temp);
				}
			}
			else{
				OnMissVisual(targets[i]);
			}
		}
		#region visual
		OnUseVisual();
		#endregion
		Reset();
		bInPrepare = false;
	}
	public void PvP_UpdateSkill(float deltatime)
	{
		// Once the unit has reached the end the skill stays disabled and time no longer advances.
		if(GameManager.instance.IsArriveEnd(unitlogic)) {
			bEnable = false;
			return;
		}
		curtime+=deltatime;
		
		if(unitlogic is PlayerLogic){
			if(disabletype != DisableType.None){
				OnDisableValid(disabletype);
			}
		}
	}
	
	/// <summary>
	/// Returns true when the skill fired at once because preparetime is under 0.1. Otherwise it
	/// only imposes preparetime as a public cooldown on the unit's other skills.
	/// </summary>
	public bool PvP_DoPrepareSelfSkill(int index)
	{
		// The first cooldown from CreateSkill is shorter than origincdtime. After the first use it
		// is raised to the full value.
		if(cdtime < origincdtime){
			cdtime = origincdtime;
		}
		curtime = 0;
		if(preparetime < 0.1f){
			UIManager.instance.UpdateSkillState(unitlogic, preparetime, iconname);
			
			UnitStateInvisible tempState = unitlogic.HasState(UnitStateFactory.UnitStateID.Invisible) as UnitStateInvisible;
			if(tempState != null){
				unitlogic.RemoveState(tempState);
				tempState.LeaveState();
				tempState = null;
			}
			
			UpdateSkillTarget();
			UseSkill();
		} else {
			TriggerPublicCD();
		}
		return preparetime < 0.1f;
	}
	
	public void PvP_Fire()
	{
		if(cdtime < origincdtime){
			cdtime = origincdtime;
		}
		curtime = 0;
		if(preparetime > 0.1f){
			if(unitlogic is PlayerLogic){
				SoundManager.Instance.PlayFX_preattack_sing();
			}
			
			for(int i=0, max=unitlogic.GetSkillCount();i<max;++i){
				SkillBase skill = unitlogic.GetSkill(i);
				if(skill == this){
					continue;
				}
				skill.SetPublicCDTime(preparetime);
			}
		}
		UIManager.instance.UpdateSkillState(unitlogic, preparetime, iconname);
		UnitStateInvisible tempState = unitlogic.HasState(UnitStateFactory.UnitStateID.Invisible) as UnitStateInvisible;
		if(tempState != null){
			unitlogic.RemoveState(tempState);
			tempState.LeaveState();
			tempState = null;
		}
	}
	
	/// <summary>
	/// Example: cdbase 10, cdlevelratio 0.5, level 3 and cdratio 1 give (10 - 2*0.5)*1 = 9. With
	/// logic.vip 3 and viplevel 1 this becomes 0.9*9 = 8.1, and the first cdtime is 8.1*0.34 =
	/// 2.754, so the skill is ready early in the match.
	/// </summary>
	public static SkillBase CreateSkill(SkillFactory.SkillID id, UnitLogic logic, int level, float cdratio)
	{
		SkillBase skill = SkillFactory.Create(id);
		
		PELVELIASkillConfig config = ConfigManager.instance.GetSkillConfigBySkillID((int)id);
		
		skill.level = level;
		skill.origincdtime = (config.cdbase - (level-1)*config.cdlevelratio)*cdratio;
		
		if(logic.vip > 0){
			skill.origincdtime = (1 - (logic.vip-UserData.instance.viplevel)*0.05f)*skill.origincdtime;
		}
		skill.cdtime = skill.origincdtime*0.34f;
		
		skill.skillid = config.id;
		skill.unitlogic = logic;
		skill.skilltype = config.skilltype;
		skill.iconname = config.iconname;
		skill.preparetime = config.preparetime;
		skill.config = config;
		skill.bEnable = true;
		skill.name = config.name;
		skill.SetupTalent();
		skill.UpdateConfig (config);
		// Any positive configured prepare time is replaced by the global PREPARE_TIME value, after
		// UpdateConfig has run.
		if(skill.preparetime > 0){
			skill.preparetime = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.PREPARE_TIME);
		}
		// An empty condition gives 15, bits 0 to 3, so CheckCondition passes for unit indices 0
		// through 3. Otherwise "1,3" sets bits 0 and 2, giving 5. The mask of 31 keeps each shift
		// within an int.
		if (config.condition.Length == 0) {
			skill.conditionindex = 15;
		}
		else{
			string[] group = config.condition.Split(',');
			
			foreach(string temp in group)
			{
				skill.conditionindex |= 1<<(int.Parse(temp)-1 & 31);
			}
		}
		skill.disabletype = skill.GetDisable();
		
		return skill;
	}
	
	public void UpdateSkill(float deltatime)
	{
		curtime+=deltatime;
		
		if(bInPrepare){
			UpdateSkillTarget();
			
			// && binds tighter than ||. Normally the skill fires once preparetime has passed.
			// After ResetSkillToCanFireState it fires once curtime exceeds cdtime.
			if(curtime > preparetime && !bPassiveRecoverEnergy || curtime > cdtime && bPassiveRecoverEnergy)
			{
				UseSkill();
			}
		}else{
			
			if(unitlogic is PlayerLogic){
				if(disabletype != DisableType.None){
					OnDisableValid(disabletype);
				}
			}
		}
	}
	
	/// <summary>
	/// Each case either clears bEnable or calls enableSkill. enableSkill only ever sets it true, so
	/// a blocking state leaves the previous value in place.
	/// </summary>
	private void OnDisableValid(DisableType dt){
		float smartdis = ConfigManager.instance.GetInGameConfigByKey (PELVELIAInGameConfig.SKILL_SMART_DISTANCE);
		switch (dt) {
		case DisableType.SKILL_PREVIOUS:
			UnitLogic prelogic = GameManager.instance.GetPrePlayer(unitlogic);
			if(prelogic == null){
				bEnable = false;
			}
			else{
				enableSkill();
			}
			break;
		case DisableType.SKILL_NEXT:
			// With no next player the skill is enabled only when the previous player is within
			// smartdis along x.
			UnitLogic nextlogic = GameManager.instance.GetNextPlayer(unitlogic);
			UnitLogic preplayer = GameManager.instance.GetPrePlayer(unitlogic);
			if(nextlogic == null){
				if(preplayer != null){
					if(Mathf.Abs(unitlogic.gameObject.transform.position.x - preplayer.gameObject.transform.position.x) < smartdis){
						enableSkill();
					}
					else{
						bEnable = false;
					}
				}
				else{
					bEnable = false;
				}
			}
			else{
				enableSkill();
			}
			break;
		case DisableType.SKILL_TRANSFORM:
			// The offset is signed, so a target behind the caster always passes the distance test.
			// Skill 62 measures against the previous player, and all others measure against the
			// first player.
			smartdis = smartdis + transformlimitdistance;
			UnitLogic transformlogic;
			if(skillid == 62){
				transformlogic = GameManager.instance.GetPrePlayer(unitlogic);
			} else {
				transformlogic = GameManager.instance.GetFirstPlayer(unitlogic, 0);
			}
			if(transformlogic == null){
				bEnable = false;
			}
			else{
				if(transformlogic.gameObject.transform.position.x - unitlogic.gameObject.transform.position.x < smartdis){
					enableSkill();
				}
				else{
					bEnable = false;
				}
			}
			break;
		case DisableType.SKILL_RANGE:
			float mepos = unitlogic.transform.position.x;
			List<UnitLogic> otherlogiclist = GameManager.instance.GetOtherPlayers(unitlogic);
			// Every other player must be within distance. The first one outside it disables the
			// skill and returns before enableSkill.
			foreach(UnitLogic temp in otherlogiclist){
				if(Mathf.Abs(temp.transform.position.x - mepos) > distance){
					bEnable = false;
					return;
				}
			}
			enableSkill();
			break;
		}
	}
	
	private void enableSkill()
	{
		if(unitlogic.HasState(UnitStateFactory.UnitStateID.ForbiddenUseSkill) == null &&
			unitlogic.HasState(UnitStateFactory.UnitStateID.DragonFly) == null &&
			unitlogic.HasState(UnitStateFactory.UnitStateID.ZoomIn) == null &&
			unitlogic.HasState(UnitStateFactory.UnitStateID.Stun) == null &&
			unitlogic.HasState(UnitStateFactory.UnitStateID.Portal) == null &&
			!unitlogic.bInCorpseFlower &&
			!unitlogic.bInDeath){
			bEnable = true;
		}
	}
	
	protected virtual void FixSkillTarget(){
		
	}
	protected virtual void UpdateSkillTrace(){
		
	}
	
	/// <summary>
	/// FixSkillTarget runs for every unit. UpdateSkillTrace runs only for non-player units that
	/// currently have targets.
	/// </summary>
	protected virtual void UpdateSkillTarget()
	{
		FixSkillTarget();
		if(unitlogic is PlayerLogic)
		{
			return;
		}
		
		#region skill trace
		if(targets.Count == 0)
		{
			return;
		}
		UpdateSkillTrace();
		#endregion
		
	}
	
	#region Add and remove logic skilltarget	
	protected void AddSkillTrace()
	{
		if(bAdd) {
			GameManager.instance.AddSkillTrace(unitlogic, skillid);
			bAdd = false;
			SoundManager.Instance.PlayFX_alarm();
		}
	}
	
	/// <summary>
	/// Always notifies GameManager, even when no trace was added.
	/// </summary>
	public void RemoveSkillTrace()
	{
		GameManager.instance.RemoveSkillTrace(unitlogic, skillid);	
		bAdd = true;
	}
	#endregion
	
	/// <summary>
	/// Pulls curtime back so at least time remains before cdtime. Example: cdtime 8, curtime 7.5
	/// and time 1 give curtime 7. With curtime 3 nothing changes.
	/// </summary>
	public void SetPublicCDTime(float time){
		if(curtime > cdtime - time){
			curtime = cdtime - time;
		}
	}
	
	public bool CanFire(){
		return curtime >= cdtime;
	}
	
	/// <summary>
	/// Makes CanFire true at once and makes the next prepare end on the cdtime test in UpdateSkill.
	/// </summary>
	public void ResetSkillToCanFireState(){
		bPassiveRecoverEnergy = true;
		curtime = cdtime;
	}
	
	public virtual bool CanFireForNPCAI()
	{
		return true;
	}
	
	public virtual bool CanFireForAutoSkillAI(){
		return true;
	}
	
	/// <summary>
	/// True if any other unit has TrackPrePlayer, or has a skill listed in this skill's rule config
	/// whose current targets include this unit.
	/// </summary>
	protected bool bCause()
	{
		string tempstr = ConfigManager.instance. GetSkillRuleConfigByID (skillid);
		string[] tempstrArray = tempstr.Split (',');
		List<UnitLogic> unitlist = GameManager.instance.GetAllPlayers();
		
		foreach(UnitLogic unit in unitlist){
			if(unit == unitlogic){
				continue;
			}
			
			if(unit.HasState(UnitStateFactory.UnitStateID.TrackPrePlayer) != null){
				return true;
			}
			
			for(int i=0; i<tempstrArray.Length; ++i){
				for(int j=0; j<unit.GetSkillCount(); ++j){
					SkillBase skillbase = unit.GetSkill(j);
					if(skillbase.skillid == int.Parse(tempstrArray[i]) && skillbase.targets.Contains(unitlogic))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Invisible, portal, immune or past-maxdistance targets always miss. hittype 1 always hits.
	/// Otherwise the chance is the hit ratio minus the defense plus 100, clamped to 0..100.
	/// Example: hitratio 20 and defense 50 give 70. Random.Range with int arguments returns 0 to
	/// 99, so 70 values out of 100 hit.
	/// </summary>
	public bool bHit(UnitLogic target, bool hitsound = true)
	{
		if(target.HasState(UnitStateFactory.UnitStateID.Invisible) != null ||
			target.HasState(UnitStateFactory.UnitStateID.Portal) != null ||
			target.bInImmuneState()){
			return false;
		}
		
		if(target.gameObject.transform.position.x >= target.maxdistance){
			return false;
		}
		
		float defense = 0;
		
		PELVELIASkillConfig config = ConfigManager.instance.GetSkillConfigBySkillID(skillid);
		
		SkillFactory.HitType tempType = config.defensetype;
		// Defense types not listed leave defense at 0 before passiveDefenseValue is added.
		switch(tempType){
		case SkillFactory.HitType.None:
			defense = 0;
			break;
		case SkillFactory.HitType.Stun:
			defense = target.stunvalue;
			break;
		case SkillFactory.HitType.Disturb:
			defense= target.disturbvalue;
			break;
		case SkillFactory.HitType.Transform:
			defense= target.transformvalue;
			break;
		case SkillFactory.HitType.Distance:
			defense = target.distancevalue;
			break;
		}
		
		defense += target.passiveDefenseValue;
		
		if(config.hittype == 1){
			PELVELIACardConfig temp = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[UserData.instance.curcardindex]);
			if(hitsound && unitlogic is PlayerLogic && tempType != SkillFactory.HitType.Transform){
				SoundManager.Instance.PlayFX_hit(temp);
			}
			return true;
		}
        
        // apply advanced hit
        float hitratio = config.hitratiobase + config.hitratiolevelratio*level;
        hitratio += unitlogic.passiveHitValue;
        hitratio += advanced_hitvalue;
		float rand = Mathf.Clamp(hitratio-defense+100,0,100);
		bool bHit;
		if(rand <= 0){
			bHit = false;
		}
		else if(rand >= 100){
			bHit = true;
		}
		else{
			float tempfloat = UnityEngine.Random.Range(0,100);
			if(rand > tempfloat){
				bHit = true;
			}
			else{
				bHit = false;
			}
		}
		
		if(!bHit){
			TweenEffectHelper.instance.PlayDefenseEffect (target.gameObject);
		}
		else if(hitsound){
			PELVELIACardConfig temp = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[UserData.instance.curcardindex]);
			if(unitlogic is PlayerLogic && tempType != SkillFactory.HitType.Transform){
				SoundManager.Instance.PlayFX_hit(temp);
			}
		}
		return bHit;
	}
	
	/// <summary>
	/// Plays the animation only when the target is at least samescreendistance away from the local
	/// player's unit. Non-player casters do nothing.
	/// </summary>
	protected void PlayHitAnimation(UnitLogic target,UnitStateHitAnimation.EffectType etype,float lasttime = 2)
	{
		
		PlayerLogic tempLogic;
		if(unitlogic is PlayerLogic){
			tempLogic = unitlogic as PlayerLogic;
		} else {
			return;
		}
		
		if (Mathf.Abs (target.transform.position.x - tempLogic.transform.position.x) < samescreendistance) {
			return;
		}
		
		List<UnitLogic> tempTargetList = new List<UnitLogic>();
		tempTargetList.Add(target);
		
		List<UnitStateHitAnimation.EffectType> typeList = new List<UnitStateHitAnimation.EffectType>();
		typeList.Add(etype);
		
		tempLogic.PlayHitAnimation (tempTargetList, typeList, lasttime);
	}
	
	/// <summary>
	/// Covers every live player outside screen range. Units in targets get etype and all others get
	/// DefenseEffect. The caster is always within range of itself, so it is skipped.
	/// </summary>
	protected void PlayHitAnimation(List<UnitLogic> targets,UnitStateHitAnimation.EffectType etype,float lasttime = 2)
	{
		
		PlayerLogic tempLogic;
		if(unitlogic is PlayerLogic){
			tempLogic = unitlogic as PlayerLogic;
		} else {
			return;
		}
		
		if(targets.Count == 0){
			return;
		}
		
		List<UnitLogic> tempTargetList = new List<UnitLogic>();
		List<UnitStateHitAnimation.EffectType> typeList = new List<UnitStateHitAnimation.EffectType>();
		
		List<UnitLogic> unitlist = GameManager.instance.GetAllPlayers();
		for(int i=0;i<unitlist.Count;i++){
			if(unitlist[i].UnitRemoved){
				continue;
			}
			
			if (Mathf.Abs (unitlist[i].transform.position.x - tempLogic.transform.position.x) < samescreendistance) {
				continue;
			}
			
			tempTargetList.Add(unitlist[i]);
			
			if(targets.Contains(unitlist[i])){
				typeList.Add(etype);
			} else {
				typeList.Add(UnitStateHitAnimation.EffectType.DefenseEffect);
			}
		}
		
		if(tempTargetList.Count > 0){
			tempLogic.PlayHitAnimation (tempTargetList, typeList, lasttime);
		}
	}
	
	protected virtual void OnHit(UnitLogic unit)
	{
		
	}
	
	protected virtual void OnUseVisual()
	{
		
	}
	
	protected virtual void OnHitVisual(UnitLogic unit)
	{
		
	}
	
	protected virtual void OnMissVisual(UnitLogic unit)
	{
		TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
	}
	
	/// <summary>
	/// Starts the prepare phase and resets the cooldown timer. Any skill with a prepare time over
	/// 0.1 blocks its sibling skills for that long. Casting also removes invisibility.
	/// </summary>
	public virtual void Fire()
        {
		if(cdtime < origincdtime){
			cdtime = origincdtime;
		}
		curtime = 0;
        bInPrepare = true;
		if (preparetime > 0.1f) {
			if (unitlogic is PlayerLogic) {
				SoundManager.Instance.PlayFX_preattack_sing ();
			}
			TriggerPublicCD();
		}
		UIManager.instance.UpdateSkillState (unitlogic, preparetime, iconname);
		
		UnitStateInvisible tempState = unitlogic.HasState(UnitStateFactory.UnitStateID.Invisible) as UnitStateInvisible;
		if(tempState != null){
			unitlogic.RemoveState(tempState);
			tempState.LeaveState();
			tempState = null;
		}
        }
	
	public void TriggerPublicCD(){
		for(int i=0, max=unitlogic.GetSkillCount();i<max;++i){
			SkillBase skill = unitlogic.GetSkill(i);
			if(skill == this){
				continue;
			}
			skill.SetPublicCDTime(preparetime);
		}
	}
	
	public bool InPrepare()
	{
		return bInPrepare;
	}
	
	public void BreakPrepare()
	{
		bInPrepare = false;
		bPassiveRecoverEnergy = false;
		RemoveSkillTrace();
		UIManager.instance.BreakPrepare(unitlogic);
	}
	
	/// <summary>
	/// Example: origincdtime 10, the first cdtime 3.4 and curtime 0 give 0.66. The ratio reaches 1
	/// when curtime equals cdtime.
	/// </summary>
	public float GetRatio()
	{
		return (curtime+origincdtime-cdtime)/origincdtime;
	}
	
	public float GetCountdown(){
		return cdtime - curtime;
	}
	
	/// <summary>
	/// Subclasses override this to apply effects. The base clears the prepare flags, plays the cast
	/// effect for the player and drops the trace.
	/// </summary>
	protected virtual void UseSkill()
	{
		bInPrepare = false;
		bPassiveRecoverEnergy = false;
		
		#region use action
		if(unitlogic is PlayerLogic){
			UnitStateEffect tempse = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
			tempse.effect = UnitStateEffect.EffectType.NormalSkill;
			tempse.skillid = skillid;
			tempse.lasttime = 1.1f;
			unitlogic.AddState(tempse);
			
			SoundManager.Instance.PlayFX_preattack();
		} 
		#endregion
		
		RemoveSkillTrace();
	}
	
	protected virtual void UpdateConfig(PELVELIASkillConfig config)
	{
		
	}
	
	protected void UpdateColor(GameObject go)
	{
		// Objects owned by the player's unit are drawn half transparent, and all others are drawn
		// opaque white.
		if(unitlogic is PlayerLogic && go.renderer != null)
		{
			go.renderer.material.color = new Color(1,1,1, 0.5f);
		}
		else if(go.renderer != null)
		{
			go.renderer.material.color = Color.white;
		}
	}
	
	protected float GetObstacleYPosition()
	{
		float y = unitlogic.gameObject.transform.position.y;
		if(y > 11)
		{
			return UnitLogic.yOriginPos + 5;
		}
		else
		{
			return UnitLogic.yOriginPos;
		}
	}
	
	public virtual bool CheckCondition()
	{
		// Passes only when the bit for the unit's index is set in conditionindex from CreateSkill.
		int index = 1 << unitlogic.GetIndex ();
		return (index & conditionindex) == 0? false : true;
	}
	
	public void SetupTalent()
	{
		UserData userdata = UserData.instance;
		PELVELIACharacterAdvancedStruct advanceddata = userdata.GetCharacterAdvancedStructByLevel(unitlogic.cardid, unitlogic.advancedlevel);
		if(advanceddata != null)
		{
			addTalent(advanceddata.talent1_id, advanceddata.talent1_type, advanceddata.talent1_value);
			addTalent(advanceddata.talent2_id, advanceddata.talent2_type, advanceddata.talent2_value);
		}
	}
	
	private void addTalent(int tid, int tt, float tv){
		// Ids up to 1000 target this skill id. Larger ids target a defense type given by the
		// digits after the first three, so 1002 becomes "2". Type 1 adds tv*0.0001 to the damage
		// ratio, so 500 gives 0.05. Type 2 adds tv to the hit value.
		if (tid <= 1000){
			if(tid == skillid)
			{
				if(tt == 1){
					advanced_demagevalue_ratio +=  tv*0.0001f;
				}
				else if(tt == 2){
					advanced_hitvalue += tv;
				}
			}
		} else {
			string addpart = tid.ToString().Substring(3);
			if(int.Parse(addpart) == (int)config.defensetype) {
					if(tt == 1){
					advanced_demagevalue_ratio +=  tv*0.0001f;
				} else if(tt == 2){
					advanced_hitvalue += tv;
				}
			}
		}
	}
	
	protected float GetCalValue()
	{
		// Example: damagebase 100, damagelevelratio 10 and level 2 give 120. A talent ratio of
		// 0.05 raises this to 126.
		float tempvalue = config.damagebase+level*config.damagelevelratio;
		float calvalue = tempvalue*(1+advanced_demagevalue_ratio); 
		return calvalue;
	}
}
