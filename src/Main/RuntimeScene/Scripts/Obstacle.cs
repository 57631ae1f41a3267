/*
 * Applies a spawned obstacle or projectile's effect to a unit it reaches. Damage branches on the
 * type, uses originID, targetID and immuneID to decide who is affected, and reads value1–value3 as
 * per-type amounts and durations. Effects are built with UnitStateBase.CreateState and attached
 * with AddState, while shared helpers handle bomb, freeze and arrow hits. SkillHit asks the origin
 * player whether a skill lands, and PlayHitAnimation shows distant hits to the local caster. After
 * the switch the obstacle removes itself by name through GameManager, unless a branch returned
 * early or set bDel.
 */
using UnityEngine;
using System.Collections.Generic;

//障碍物定义

public class Obstacle : MonoBehaviour {
	/// <summary>
	/// ObstacleManager uses these names as pool keys and matches them against object names, so
	/// renaming a member changes which pooled object is fetched and recycled.
	/// </summary>
	public enum ObstalceType{
		Crow = 1,
		Turtle,
		Stone,
		IceBlade,
		FireBomb,
		Meteorite,
		SlowDownTrap,
		FireBarrier,
		ThunderBarrier,
		BombTrap,
		GravityTrap,
		HookStart,
		FlyBomb,
		FlyStone,
		MagicArrow,
		ArcaneBomb,
		DriftBomb,
		TrackBomb,
	}
	public ObstalceType type;
	/// <summary>
	/// Per-type parameters: damage for Crow, Stone, Meteorite, BombTrap and the bomb types, and
	/// seconds of freeze or stun for IceBlade and MagicArrow. Turtle, SlowDownTrap, FireBarrier and
	/// GravityTrap read value1 as an amount and value2 as the duration, and ThunderBarrier reads
	/// all three.
	/// </summary>
	public float value1,value2,value3;
	/// <summary>
	/// A unit whose playerID equals this is skipped before the switch, and the obstacle stays in
	/// place.
	/// </summary>
	public int immuneID = -1;
	/// <summary>
	/// Player passed as the attacker to ReduceHP and used by SkillHit and HookStart; several traps
	/// ignore this player.
	/// </summary>
	public int originID = -1;
	/// <summary>
	/// Types that check it affect only this player and leave the obstacle untouched for anyone
	/// else.
	/// </summary>
	public int targetID = -1;
	/// <summary>
	/// Read only in RTPVP battles, where it replaces the SkillHit roll for the bomb, IceBlade and
	/// MagicArrow types.
	/// </summary>
	public bool pvpHit = true;

	public static float obstacledistance = 10;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// An early return leaves the obstacle alive, unless the branch removed it first. A break
	/// reaches the removal at the end. bDel = true skips that removal: Meteorite is not removed by
	/// this hit, and ThunderBarrier removes itself after a delay.
	/// </summary>
	public void Damage(UnitLogic unit){
		if(unit.playerID == immuneID)
			return;

		bool bDel = false;
		switch (type) {
		case ObstalceType.Crow:
		{
				// When PassiveLincolnCaused is true, the crow is consumed with no damage.
				if(unit.PassiveLincolnCaused())
				{
					GameManager.instance.RemoveObstacle(gameObject.name);
					return;
				}
			// If the owner hits its own crow, it still takes damage, but no attacker is passed.
			if(unit.playerID != originID)
				unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,false);
			else
				unit.ReduceHP(value1,null,false,false);
		}
			break;
		case ObstalceType.Stone:
		{
			// The owner passes its own stone without consuming it.
			if(unit.playerID == originID)
				return;
			if(unit.PassiveLincolnCaused())
			{
				GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,false);
			// The stun and the matching 0.5 s skill silence apply only if the unit survived the
			// damage.
			if(unit.HP() > 0)
			{
				UnitStateStun stunstate = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
				stunstate.lasttime = 0.5f;
				unit.AddState(stunstate);
				
				if(unit is PlayerLogic)
				{
					PlayerLogic.instance.PostSkillSlience(0.5f);
				}
			}
			PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.StoneHit,2);
		}
			break;
		case ObstalceType.Meteorite:
		{
			// Non-targets pass through. bDel keeps the meteorite after it hits.
			if(unit.playerID != targetID)
				return;
			
			bDel = true;
			unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,false);
			if(unit.HP() > 0)
			{
				UnitStateStun stunstate = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
				stunstate.lasttime = 0.5f;
				unit.AddState(stunstate);
				
				if(unit is PlayerLogic)
				{
					PlayerLogic.instance.PostSkillSlience(0.5f);
				}
			}
			PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.Meteorite_Hit,1);
			if(unit is PlayerLogic)
			{
				Camera.main.gameObject.GetComponent<CameraShake>().DoShake();
			}
		}
			break;
		case ObstalceType.FireBomb:
		{
			if(unit.playerID != targetID)
				return;

			// Outside RTPVP the hit is rolled through SkillHit. On a miss SkillHit has already
			// removed the obstacle, so the return only adds the defense animation. In RTPVP pvpHit
			// decides, and a miss breaks out so the obstacle is removed at the end.
			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(9))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onBombHit(unit,UnitStateEffect.EffectType.Bomb, UnitStateHitAnimation.EffectType.Bomb);
			}
			else
			{
				if(pvpHit)
					onBombHit(unit,UnitStateEffect.EffectType.Bomb, UnitStateHitAnimation.EffectType.Bomb);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		// Same flow as FireBomb, with skill id 80 and the ArcaneBomb effects.
		case ObstalceType.ArcaneBomb:
		{
			if(unit.playerID != targetID)
				return;
			
			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(80))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onBombHit(unit,UnitStateEffect.EffectType.ArcaneBomb_Hit, UnitStateHitAnimation.EffectType.ArcaneBomb_Hit);
			}
			else
			{
				if(pvpHit)
					onBombHit(unit,UnitStateEffect.EffectType.ArcaneBomb_Hit, UnitStateHitAnimation.EffectType.ArcaneBomb_Hit);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		// Same flow as FireBomb, with skill id 79 and the DriftBomb effects.
		case ObstalceType.DriftBomb:
		{
			if(unit.playerID != targetID)
				return;
			
			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(79))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onBombHit(unit,UnitStateEffect.EffectType.DriftBomb_Hit, UnitStateHitAnimation.EffectType.DriftBomb_Hit);
			}
			else
			{
				if(pvpHit)
					onBombHit(unit,UnitStateEffect.EffectType.DriftBomb_Hit, UnitStateHitAnimation.EffectType.DriftBomb_Hit);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		// Same flow as FireBomb, with skill id 77 and the TrackBomb effects.
		case ObstalceType.TrackBomb:
		{
			if(unit.playerID != targetID)
				return;
			
			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(77))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onBombHit(unit,UnitStateEffect.EffectType.TrackBomb_Hit, UnitStateHitAnimation.EffectType.TrackBomb_Hit);
			}
			else
			{
				if(pvpHit)
					onBombHit(unit,UnitStateEffect.EffectType.TrackBomb_Hit, UnitStateHitAnimation.EffectType.TrackBomb_Hit);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		// Same hit or miss flow as FireBomb, but a hit freezes the unit instead of damaging it.
		case ObstalceType.IceBlade:
		{
			if(unit.playerID != targetID)
				return;

			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(10))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onIceBladeHit(unit);
			}
			else
			{
				if(pvpHit)
					onIceBladeHit(unit);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		// Same hit or miss flow as FireBomb, but a hit stuns the unit instead of damaging it.
		case ObstalceType.MagicArrow:
		{
			if(unit.playerID != targetID)
				return;
			
			if(UserData.instance.battletype != UserData.BattleType.RTPVP)
			{
				if(!SkillHit(76))
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					return;
				}
				
				onMagicArrowHit(unit);
			}
			else
			{
				if(pvpHit)
					onMagicArrowHit(unit);
				else
				{
					PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.DefenseEffect,1);
					TweenEffectHelper.instance.PlayDefenseEffect(unit.gameObject);
				}
			}
		}
			break;
		case ObstalceType.HookStart:
		{
			if(unit.playerID != targetID)
				return;

			// HookStart has no RTPVP branch. It always rolls SkillHit, which removes the hook on a
			// miss.
			if(!SkillHit(39))
				return;

			UnitLogic origin = GameManager.instance.GetPlayerByID(originID);
			// If the origin holds a Portal state, the hook is cancelled without pulling.
			if(origin.HasState(UnitStateFactory.UnitStateID.Portal) != null)
			{
				GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}

			PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.HookFinish,1);
			// Moves the origin, not the target, to 10 units lower on x than the target.
			origin.transform.position = unit.gameObject.transform.position - new Vector3(10,0,0);
			UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
			effect.effect = UnitStateEffect.EffectType.HookFinish;
			effect.lasttime = 0.3f;
			unit.AddState(effect);
		}
			break;
		case ObstalceType.Turtle:
		{
				// On a stamp, the unit rebounds and gets three value2-second buffs scaled by
				// value1. For example, maxhp 1000 and value1 0.1 give an HP change of 100, and the
				// fly and speed buffs are 0.1 times the unit's current buffs.
				if(unit.IsStamp(gameObject.transform.position.y, 0.5f)){
				unit.Rebound();
					UnitStateChangeValue changehp = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
					changehp.valuetype = UnitStateChangeValue.ValueType.HP;
					changehp.lasttime = value2;
					changehp.value = unit.maxhp*value1;
					unit.AddState(changehp);
					
					UnitStateChangeValue flybuff = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
					flybuff.valuetype = UnitStateChangeValue.ValueType.FlyBuff;
					flybuff.value = value1*unit.flybuff;
					flybuff.lasttime = value2;
					unit.AddState(flybuff);
					
					UnitStateChangeValue speedbuff = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
					speedbuff.valuetype = UnitStateChangeValue.ValueType.SpeedBuff;
					speedbuff.value = value1*unit.speedbuff;
					speedbuff.lasttime = value2;
					unit.AddState(speedbuff);
					
					// The turtle switches from patrolling to sliding away. Random.Range(0,100)
					// yields 0–99, and only 51–99 exceed 50, so 49 rolls in 100 send it at +80 and
					// the rest at -80. The return keeps the turtle alive.
					gameObject.GetComponent<Patrol>().enabled = false;
					MoveObject mo = gameObject.GetComponent<MoveObject>();
					mo.enabled = true;
					float dir = (Random.Range(0,100) > 50)?80:-80;
					mo.speed = new Vector3(dir,0,0);
					return;
			}
			else
			{
				// Any other contact stuns the unit for 2 s, and the turtle is then removed.
				UnitStateStun stunstate = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
				stunstate.lasttime = 2;
				unit.AddState(stunstate);
			}
		}
			break;
		case ObstalceType.SlowDownTrap:
		{
			if(unit.playerID == originID)
				return;
			if(unit.PassiveLincolnCaused())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			// A unit already in HitBack consumes the trap without being slowed.
			if(unit.HasState(UnitStateFactory.UnitStateID.HitBack) != null){
				GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			{
				UnitStateChangeValue actionspeed = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
				actionspeed.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
				actionspeed.skillid = 26;
				// Negated so that a positive value1 slows the unit; it is tagged with skill id 26
				// and lasts value2 seconds.
				actionspeed.value = -value1;
				actionspeed.lasttime = value2;
				unit.AddState(actionspeed);

				UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
				effect.effect = UnitStateEffect.EffectType.SlowDown_Hit;
				effect.lasttime = value2;
				unit.AddState(effect);

				PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.SlowDown_Hit,value2);
			}
		}
			break;
		case ObstalceType.FireBarrier:
		{
			if(unit.playerID == originID)
				return;
			if(unit.PassiveLincolnCaused())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			{
				// Damage over time for value2 seconds, credited to the origin player.
				UnitStateReduceHPByTime hpbytime = (UnitStateReduceHPByTime)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ReduceHPByTime);
				hpbytime.value = value1;
				hpbytime.lasttime = value2;
				hpbytime.origin = GameManager.instance.GetPlayerByID(originID);
				unit.AddState(hpbytime);

				UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
				effect.effect = UnitStateEffect.EffectType.OnFire_Hit;
				effect.lasttime = value2;
				unit.AddState(effect);

				PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.OnFire_Hit,value2);
			}
		}
			break;
		case ObstalceType.ThunderBarrier:
		{
			if(unit.playerID == originID)
				return;
			// Immunity, PassiveLincolnCaused and HitBack each consume the barrier with no effect.
			if(unit.bInImmuneState())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			if(unit.PassiveLincolnCaused())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			if(unit.HasState(UnitStateFactory.UnitStateID.HitBack) != null){
				GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}

			// The collider is switched off so the same contact cannot fire again during the
			// one-second delay. bDel hands removal to the delayed callback, which switches the
			// collider back on before the object goes back to the pool through RemoveObject.
			bDel = true;
			BoxCollider box = gameObject.GetComponent<BoxCollider>();
			box.enabled = false;

			// value1 is the paralyze time, which also bounds both speed-change locks; value2 and
			// value3 are passed to the paralyze state.
			float stunlasttime = value1;
			float reducespeedratio = value2;
			float reducespeedtime = value3;
			UnitStateParalyze para = (UnitStateParalyze)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Paralyze);
			para.lasttime = stunlasttime;
			para.reducespeedratio = reducespeedratio;
			para.reducespeedtime = reducespeedtime;
			unit.AddState(para);
			UnitStateForbiddenSpeedUp forbidspeedup = (UnitStateForbiddenSpeedUp)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSpeedUp);
			forbidspeedup.lasttime = stunlasttime;
			unit.AddState(forbidspeedup);
			UnitStateForbiddenSlowDown forbidslowdown = (UnitStateForbiddenSlowDown)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSlowDown);
			forbidslowdown.lasttime = stunlasttime;
			unit.AddState(forbidslowdown);

			UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
			effect.effect = UnitStateEffect.EffectType.ThunderBarrier_Hit;
			effect.lasttime = 1.1f;
			unit.AddState(effect);

			PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.ThunderBarrier_Hit,2);

			DelayExecute.Perform(1.0f,()=>{
				box.enabled = true;
				GameManager.instance.RemoveObstacle(gameObject.name);
				});
		}
			break;
		case ObstalceType.GravityTrap:
		{
			if(unit.playerID == originID)
				return;
			if(unit.PassiveLincolnCaused())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			{
				UnitStateChangeValue jumphigh = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
				jumphigh.valuetype = UnitStateChangeValue.ValueType.JumpSpeed;
				// The value is a delta, not the new speed. For example, jumpspeed 100 and value1
				// 0.6 give -40.
				jumphigh.value = unit.jumpspeed*value1-unit.jumpspeed;
				jumphigh.lasttime = value2;
				unit.AddState(jumphigh);

				UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
				effect.effect = UnitStateEffect.EffectType.GravityTrap_Hit;
				effect.lasttime = value2;
				unit.AddState(effect);

				PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.GravityTrap_Hit,value2);
			}
		}
			break;
		case ObstalceType.BombTrap:
		{
			if(unit.playerID == originID)
				return;
			if(unit.bInImmuneState())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			if(unit.PassiveLincolnCaused())
			{
					GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			if(unit.HasState(UnitStateFactory.UnitStateID.HitBack) != null){
				GameManager.instance.RemoveObstacle(gameObject.name);
				return;
			}
			// The fourth ReduceHP argument is true here, as it is for FireBomb in onBombHit.
			unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,true);
			
			// All four lock states, and the local player's skill silence, last the same 1 s.
			float stunlasttime = 1f;
			UnitStateForbiddenSpeedUp forbidspeedup = (UnitStateForbiddenSpeedUp)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSpeedUp);
			forbidspeedup.lasttime = stunlasttime;
			unit.AddState(forbidspeedup);
			UnitStateForbiddenSlowDown forbidslowdown = (UnitStateForbiddenSlowDown)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSlowDown);
			forbidslowdown.lasttime = stunlasttime;
			unit.AddState(forbidslowdown);
			UnitStateBombTrap bombtrap = (UnitStateBombTrap)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.BombTrap);
			bombtrap.lasttime = stunlasttime;
			unit.AddState(bombtrap);
				UnitStateBase nouseskillstate =  UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenUseSkill);
				nouseskillstate.lasttime = stunlasttime;
				unit.AddState(nouseskillstate);

			PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.BombTrapBomb,2);
			if(unit is PlayerLogic)
			{
				Camera.main.gameObject.GetComponent<CameraShake>().DoShake();
					PlayerLogic.instance.PostSkillSlience(stunlasttime);
			}
		}
			break;
			case ObstalceType.FlyBomb:
			{
			// Stops the FlyBomb component's flight. Neither fly type checks the target or origin.
			FlyBomb component = gameObject.GetComponent<FlyBomb>();
			component.bStart = false;

			onBombHit(unit,UnitStateEffect.EffectType.TrackBomb_Hit, UnitStateHitAnimation.EffectType.TrackBomb_Hit);
			}
			break;
		 	case ObstalceType.FlyStone:
			{
			FlyBomb component = gameObject.GetComponent<FlyBomb>();
			component.bStart = false;

			{
				// Damage with no attacker. The stun lasts value2 seconds and applies only if the
				// unit survived.
				unit.ReduceHP(value1,null,false,false);
				if(unit.HP() > 0)
				{
					UnitStateStun stunstate = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
					stunstate.lasttime = value2;
					unit.AddState(stunstate);
				}
			
				PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.Meteorite_Hit,1);
			}
		}
			break;
		}

		if(bDel == false)
			GameManager.instance.RemoveObstacle(gameObject.name);
	}

	/// <summary>
	/// Shared bomb hit: value1 damage credited to the origin, a 1 s effect state and hit animation,
	/// and a camera shake when a PlayerLogic is hit. Only the Bomb effect type passes true as the
	/// fourth ReduceHP argument.
	/// </summary>
	void onBombHit(UnitLogic unit,UnitStateEffect.EffectType etype, UnitStateHitAnimation.EffectType htype){
		if(etype == UnitStateEffect.EffectType.Bomb)
			unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,true);
		else
			unit.ReduceHP(value1,GameManager.instance.GetPlayerByID(originID),false,false);

		UnitStateEffect effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
		effect.effect = etype;
		effect.lasttime = 1;
		unit.AddState(effect);

		PlayHitAnimation(unit,htype,1);
		if(unit is PlayerLogic)
		{
			Camera.main.gameObject.GetComponent<CameraShake>().DoShake();
		}
	}

	/// <summary>
	/// Freezes for value1 seconds; a PlayerLogic hit also silences the singleton player's skills
	/// for the same time.
	/// </summary>
	void onIceBladeHit(UnitLogic unit){
		UnitStateStun stun = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
		stun.effect = UnitStateStun.EffectType.Freeze;
		stun.lasttime = value1;
		unit.AddState(stun);
		
		if(unit is PlayerLogic)
		{
			PlayerLogic.instance.PostSkillSlience(value1);
		}
		PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.Freeze,2);
	}
	void onMagicArrowHit(UnitLogic unit){
		UnitStateStun stun = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
		stun.effect = UnitStateStun.EffectType.Stun;
		stun.lasttime = value1;
		unit.AddState(stun);

		// A pooled hit effect is parented to the unit's effectContainer and returned to the pool
		// under the same key after 1 s.
		GameObject hiteffect = HelperObjectPool.instance.GetObject("MagicArrow_Hit");
		GameObject_Hierarchy.ChangeParent(hiteffect,unit.effectContainer,false);
		hiteffect.transform.localPosition = new Vector3(0,10,-20);
		DelayExecute.Perform(1,()=>{
			HelperObjectPool.instance.RecycleObject("MagicArrow_Hit",hiteffect);
		});
		
		if(unit is PlayerLogic)
		{
			PlayerLogic.instance.PostSkillSlience(value1);
		}
		PlayHitAnimation(unit,UnitStateHitAnimation.EffectType.MagicArrow_Hit,2);
	}

	//是否命中
	bool SkillHit(int skillid){
		UnitLogic origin = GameManager.instance.GetPlayerByID(originID);
		UnitLogic target = GameManager.instance.GetPlayerByID(targetID);
		
		if(!origin.SkillHit(skillid, target)){
			GameManager.instance.RemoveObstacle(gameObject.name);
			return false;
		}
		return true;
	}

	
	/// <summary>
	/// Forwards the hit to the local player's PlayHitAnimation as one-element lists.
	/// </summary>
	void PlayHitAnimation(UnitLogic unit,UnitStateHitAnimation.EffectType etype, float lasttime = 2)
	{
		//仅玩家被命中进行展示
		if(originID != PlayerLogic.instance.playerID)
			return;
		if(unit is PlayerLogic)
			return;

		PlayerLogic pl = PlayerLogic.instance;
		// Hits closer than SkillBase.samescreendistance on x are skipped; only farther ones are
		// forwarded.
		if(Mathf.Abs(unit.transform.position.x - pl.transform.position.x) < SkillBase.samescreendistance)
			return;

		List<UnitLogic> list = new List<UnitLogic>();
		list.Add(unit);
		List<UnitStateHitAnimation.EffectType> effectarr = new List<UnitStateHitAnimation.EffectType>();
		effectarr.Add(etype);

		pl.PlayHitAnimation(list,effectarr,lasttime);
	}
}
