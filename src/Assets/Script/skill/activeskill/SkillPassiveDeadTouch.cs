/*
 * When the caster dies, slows every other unit within samescreendistance along x that passes bHit,
 * for config.value1 seconds, and shows a DeadTouch effect on each of them.
 */
using System.Collections.Generic;

using UnityEngine;

// 死亡触碰
public class SkillPassiveDeadTouch : PassiveSkill
{
        float value;
	float lasttime;

	public override void EnterDeath()
	{
		ShowSkillName();

		float posx = unitlogic.transform.position.x;
		List<UnitLogic> players = GameManager.instance.GetAllPlayers();
		foreach(UnitLogic u in players)
		{
			if( u == unitlogic ) continue;
			if( Mathf.Abs(u.transform.position.x - posx) > SkillBase.samescreendistance ) continue;
			if( !bHit(u) ) continue;
			
			var state1 = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
			state1.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
			state1.skillid = skillid;
			state1.lasttime = lasttime;
			// The slow is negated: a calculated 30 gives -0.3 on SlowDownRatio.
			state1.value = -value;
			u.AddState(state1);
			
			var state2 = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
			state2.effect = UnitStateEffect.EffectType.DeadTouch;
			state2.lasttime = lasttime;
			u.AddState( state2 );
		}
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		value = GetCalValue() * 0.01f;
		lasttime = config.value1;
	}
}
