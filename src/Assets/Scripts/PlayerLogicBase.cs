/*
 * Routes a player's actions (skill use, item pickups, rush and per-frame skill ticking) through a
 * replaceable ActionHandler, whose default version applies each action straight to this unit and
 * reports a non-PvP game. HandleGameFinish returns false until the unit reaches maxdistance, then
 * ends the race in PvP or single-player style. The PvP_ methods drive skills by index: negative
 * indices are item actions handled by RunSpecialSkill, and non-negative ones index skilllist. The
 * Post methods forward immunity, silence and death times to PvPGame only in RTPVP battles and only
 * for PlayerLogic instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLogicBase : UnitLogic
{
	/// <summary>
	/// Every action goes through this handler; the constructor installs DefaultActionHandler, and
	/// because the field is public it can be swapped out.
	/// </summary>
	public PlayerLogicBase.ActionHandler ah;

	/// <summary>
	/// Only y and z are used, when the camera is snapped to the finish; x is replaced by
	/// maxdistance.
	/// </summary>
	private Vector3 cameraOriginPos = new Vector3 (0, -5.6f, -35);
	public int uniqueId;

	public interface ActionHandler {
		void UseSkill (int index);
		void EatImmuneBall ();
		void EatSpiritBall (BenefitSpiritBall ball);
		void EatZoomIn (BenefitZoomIn zoom);
		void PressRush ();
		void UpdateSkill (List<SkillBase> skilllist, List<SkillBase> passiveskilllist);
		bool IsPvP ();
	}

	/// <summary>
	/// Calls straight back into the owning logic and reports IsPvP as false, so HandleGameFinish
	/// takes the non-PvP branch.
	/// </summary>
	private class DefaultActionHandler : ActionHandler {
		private PlayerLogicBase logic;
		public DefaultActionHandler(PlayerLogicBase logic) {
			this.logic = logic;
		}
		public void UseSkill (int index) {
			logic.DoUseSkill (index);
		}
		public void PressRush () {
			logic.DoSpeedUp ();
		}
		public void EatImmuneBall() {
			logic.DoEatImmuneBall ();
		}
		public void EatSpiritBall(BenefitSpiritBall ball) {
			// Skips DoEatSpiritBall when the ball converts to false, so Hit is never called on a
			// missing ball.
			if ((bool)ball) {
				logic.DoEatSpiritBall (ball);
			}
		}
		public void EatZoomIn(BenefitZoomIn zoom) {
			// The zoom item is told which unit it acts on before Hit runs.
			zoom.unit = logic;
			zoom.Hit ();
		}
		public bool IsPvP() {
			return false;
		}
		public void UpdateSkill (List<SkillBase> skilllist, List<SkillBase> passiveskilllist) {
			// One deltaTime value is shared by every active and passive skill in this frame.
			float deltaTime = Time.deltaTime;
			foreach (SkillBase skill in skilllist) {
				skill.UpdateSkill(deltaTime);
			}
			// The foreach casts each element to PassiveSkill, so an element of any other type
			// throws InvalidCastException.
			foreach (PassiveSkill skill in passiveskilllist) {
				skill.Update(deltaTime);
			}
		}
	}

	public PlayerLogicBase () {
		this.ah = new DefaultActionHandler (this);
	}
	public void DoEatImmuneBall() {
		UnitStateImmuneBall state = (UnitStateImmuneBall)UnitStateImmuneBall.CreateState (UnitStateFactory.UnitStateID.ImmuneBall);
		this.AddState (state);
	}
	public void DoEatSpiritBall(BenefitSpiritBall ball) {
		ball.unit = this;
		ball.Hit ();
	}
	protected bool HandleGameFinish() {
		// Handle PVP
		if(ah.IsPvP()) {
			if (this.gameObject.transform.position.x < maxdistance) {
				return false;
			}
			if (this is PlayerLogic) {
				if(!completeMatch) {
					completeMatch = true;
					PvPGame.instance.GameEnd();
				}
				Camera.main.transform.position = new Vector3(maxdistance, cameraOriginPos.y, cameraOriginPos.z);
			}

			// 快速移动镜头到达终点
			this.gameObject.transform.position += new Vector3(Time.deltaTime * originspeedx, 0, 0);

			return true;
		}

		if (this.gameObject.transform.position.x < maxdistance) {
			return false;
		}
		// 快速移动镜头到达终点
		this.gameObject.transform.position += new Vector3(Time.deltaTime * originspeedx, 0, 0);
		
		if (this is PlayerLogic) {
			Camera.main.transform.position = new Vector3(maxdistance, cameraOriginPos.y, cameraOriginPos.z);
			// TimeTrail always gives 3 stars; otherwise the score falls with the index, e.g. index
			// 0 gives 3 and index 2 gives 1.
			if (UserData.instance.battletype == UserData.BattleType.TimeTrail) {
				GameManager.instance.rewardstar = 3;
			} else {
				GameManager.instance.rewardstar = 3 - this.GetIndex();
			}
			GameManager.instance.EndLevel (false);
		} else {
			// Units that are not PlayerLogic do not end the level at the finish; they are only
			// passed to OnRemoveStates.
			GameManager.instance.OnRemoveStates(this);
		}
		return true;
	}

	/// <summary>
	/// Set once in the PvP finish path so that GameEnd fires a single time.
	/// </summary>
	public bool completeMatch;       // 已完成比赛
	public float finishSpeed;           // 到达终点速度

	// PVP/PVE
	public override void UpdateSkill () {
		// Delegating lets a replacement handler decide how skills tick each frame.
		this.ah.UpdateSkill (skilllist, passiveskilllist);
	}

	// PVP /////////////////////////////////////////////////////////////////////////////////
	// 技能进入施法状态，角色施法动作，技能抬起开始传递技能参数
	private bool PvP_PrepareStage (int index) {
		// Always returns true. It fires the skill, switches Idle to Attack or Fly to FlyAttack
		// (any other animation is kept), and adds a Cast effect state.
		SkillBase skill = skilllist [index];
		skill.PvP_Fire ();

		if (curAni == UnitLogic.AnimationType.Idle) {
			this.PlayAnimation (UnitLogic.AnimationType.Attack);
		} else if (curAni == UnitLogic.AnimationType.Fly) {
			this.PlayAnimation (AnimationType.FlyAttack);
		}

		UnitStateEffect state = (UnitStateEffect)UnitStateEffect.CreateState (UnitStateFactory.UnitStateID.Effect);
		state.effect = UnitStateEffect.EffectType.Cast;
		state.lasttime = 2.1f;                                                                              // 固定2.1S
		this.AddState (state);
		return true;
	}
	
	// 切换动作
	private bool RunSpecialSkill(int index) {
		// Maps item indices: -1 speed ball, -2 zoom item, and -3, -4 and -5 Fire, Water and Land
		// spirit balls. Any other index, including every non-negative one, returns false, so
		// callers fall through to skilllist.
		if (index == -1) {                                              // ball加速道具                     // ball
			// The buff is filled to its maximum before DoSpeedUp is applied.
			speedbuff = speedbuffmax;
			DoSpeedUp ();
			return true;
		} else if (index == -3) {                                       // 火造影球                         //SpiritBall
			BenefitSpiritBall.RunSpiritBall(BenefitSpiritBall.SpiritType.Fire, this, -1, -1);
			return true;
		} else if (index == -4) {                                       // 冰造影球
			BenefitSpiritBall.RunSpiritBall(BenefitSpiritBall.SpiritType.Water, this, -1, -1);
			return true;
		} else if (index == -5) {                                       // 雷造影球
			BenefitSpiritBall.RunSpiritBall(BenefitSpiritBall.SpiritType.Land, this, -1, -1);
			return true;
		} else if (index == -2) {                                       // 镇图腾
			BenefitZoomIn.RunZoomIn(this);
			return true;
		}
		return false;
	}
	
	// 选中准备技能，尚未施放角色施法动作
	public bool PvP_DoPrepareSelfSkill (int index) {
		if (RunSpecialSkill (index)) {                                    // 特殊技能
			return true;
		}
		// A negative index with no item action, e.g. -6, returns false instead of indexing
		// skilllist.
		if (index < 0) {
			return false;
		}
		return skilllist[index].PvP_DoPrepareSelfSkill(index);
	}
	
	// 点击施放技能
	public void PvP_DoPrepareSkill (int index, List<PlayerLogicBase> targets, List<PlayerLogicBase> traceTargets) {
		// Item indices do nothing here; their effects come from PvP_DoPrepareSelfSkill or
		// PvP_DoUseSkill.
		if (index < 0) {
			return;
		}

		if (index >= 0) {
			// 选中了技能施法角色
			if (!PvP_PrepareStage (index)) {
				return;
			}
			
			// 设置技能目标
			skilllist [index].PvP_UpdateTarget (targets, traceTargets);
			skilllist [index].PvP_Prepare ();
		} else {
			Debug.LogError ("PvP_DoPrepareSkill, index is invalid.");
		}
	}

	// 取消技能
	public void PvP_DoCancelSkill (int index) {
		if (index < 0) {
			return;
		}
		skilllist [index].PvP_Cancel ();
	}

	public void PvP_DoUpdateTarget(int index, List<PlayerLogicBase> targets, List<PlayerLogicBase> traceTargets) {
		if (index < 0) {
			return;
		}
		skilllist[index].PvP_UpdateTarget (targets, traceTargets);
	}

	// 使用技能                                                         // PVP 主动技能释放
	public void PvP_DoUseSkill(int index, int[] hits, float[] values) {
		// A negative index runs its item action here and then returns before the skilllist lookup;
		// for a non-negative index this call returns false and does nothing.
		RunSpecialSkill (index);
		if (index < 0) {
			return;
		}
		skilllist[index].PvP_Use (hits, values);
	}

	// 触发被动技能
	public void PvP_TriggerPassiveSkill(int index, int triggerSkillIndex) {
		// triggerSkillIndex indexes the active skill list, while index selects the passive skill
		// that reacts to it.
		SkillBase sourceSkill = skilllist [triggerSkillIndex];
		(passiveskilllist[index] as PassiveSkill).DoExecute (sourceSkill);
	}

	// 角色死亡事件 （但动画结束可复活）
	public override void Dead (bool firebomb) {
		base.Dead (firebomb);
		// In RTPVP, this reports a 2.5-second death time for PlayerLogic instances.
		PostPlayerDead (2.5f);
	}

	public void PostSkillImmune(float time) {
		if (UserData.instance.battletype != UserData.BattleType.RTPVP) {
			return;
		}
		if (!(this is PlayerLogic)) {
			return;
		}
		PvPGame.instance.PostSkillImmune (time);
	}
	
	public void PostSkillSlience(float time) {
		if (UserData.instance.battletype != UserData.BattleType.RTPVP) {
			return;
		}
		if (!(this is PlayerLogic)) {
			return;
		}
		PvPGame.instance.PostSkillSilence (time);
	}

	public void PostPlayerDead(float time) {
		if (UserData.instance.battletype != UserData.BattleType.RTPVP) {
			return;
		}
		if (!(this is PlayerLogic)) {
			return;
		}
		PvPGame.instance.PostPlayerDead (time);
	}

	public void PvP_ArriveEnd (int index) {
		// Lines finishers up past maxdistance in reverse order of index, e.g. index 0 lands at
		// maxdistance + 40 and index 4 at maxdistance, always at z 50.
		this.gameObject.transform.localPosition = new Vector3 (maxdistance + (4 - index) * 10, yOriginPos, 50);
	}
}
