/*
 * The base chain skill. FixSkillTarget picks the unit from GetPrePlayer. UseSkill rolls bHit for
 * each target, calling OnHit and OnHitVisual on a success and OnMissVisual on a failure, then
 * calls Reset. Several subclasses override targeting, OnHitVisual and UpdateConfig while keeping
 * this flow.
 */
using UnityEngine;

// 锁链
public class SkillLockChain : TimeConsumeSkill
{
	float jumpratio = 0f;
	float flyratio = 0f;
	
	protected override void FixSkillTarget()
	{
		targets.Clear();
		
		UnitLogic player = GameManager.instance.GetPrePlayer(unitlogic);
		if (player == null)
			return;
		
		targets.Add(player);
	}
	
	protected override void UpdateSkillTrace()
	{
		// Reads only the first target, so FixSkillTarget must have added one.
		if( targets[0] is PlayerLogic )	AddSkillTrace();
		else RemoveSkillTrace();
	}

	protected override void UseSkill()
	{
		base.UseSkill();
		
		foreach(UnitLogic t in targets)
		{
			if(bHit(t, true))
			{
				OnHit(t);
				OnHitVisual(t);
			}
			else
			{
				OnMissVisual(t);
			}
		}

		// Reset runs only after every target has been handled.
		Reset();
	}
		
	protected override void OnMissVisual(UnitLogic preplayer)
	{
		base.OnMissVisual(preplayer);
		
		PlayHitAnimation(preplayer, UnitStateHitAnimation.EffectType.DefenseEffect, 1f);
	}

	protected override void OnHitVisual(UnitLogic preplayer)
	{
		PlayHitAnimation(preplayer, UnitStateHitAnimation.EffectType.LockChain);
		
		var state0 = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
		state0.valuetype = UnitStateChangeValue.ValueType.FlyBuffRatio;
		state0.skillid = skillid;
		// Stored as a change, not as the new ratio: with flybuffconsumeratio 2 and flyratio 1.5,
		// the value is 3 - 2 = 1.
		state0.value = preplayer.flybuffconsumeratio * flyratio - preplayer.flybuffconsumeratio;
		state0.lasttime = lasttime;
		preplayer.AddState(state0);
		
		var state1 = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
		state1.valuetype = UnitStateChangeValue.ValueType.JumpSpeed;
		// With jumpspeed 100 and jumpratio 0.3, the value is -30.
		state1.value = -preplayer.jumpspeed * jumpratio;
		state1.lasttime = lasttime;
		preplayer.AddState(state1);
		
		var state2 = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
		state2.lasttime = lasttime;
		state2.effect = UnitStateEffect.EffectType.LockChain;
		preplayer.AddState(state2);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		// Both ratios are percentages in the config, so 30 becomes 0.3.
		jumpratio = config.value1 / 100f;
		flyratio = config.value2 / 100f;
		lasttime = GetCalValue();
	}
}
