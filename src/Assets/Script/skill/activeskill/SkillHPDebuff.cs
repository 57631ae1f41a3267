/*
 * A chain skill whose hit adds a ReduceHPByDistance state to the target, with the caster as
 * origin. It lasts config.value1 seconds at the calculated strength.
 */
using UnityEngine;

class SkillHPDebuff : SkillLockChain
{
	private float value;
	
	protected override void OnHitVisual(UnitLogic unit)
	{
        PlayHitAnimation(unit, UnitStateHitAnimation.EffectType.Bloodlust);
		var state1 = (UnitStateReduceHPByDistance)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ReduceHPByDistance);
		state1.lasttime = lasttime;
		state1.value = value;
		state1.origin = unitlogic;
		unit.AddState(state1);
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		value = GetCalValue();
	}
}
