/*
 * Keeps the soul skill's first-player targeting, but a hit makes the caster track that unit for
 * lasttime at the calculated speed.
 */
using UnityEngine;

// 引力磁场
public class SkillGravityMagneticField : SkillGetSoul
{
	float speed = 0f;

	protected override void OnHitVisual(UnitLogic unit)
	{
		// state
		var state = (UnitStateTrackPrePlayer)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.TrackPrePlayer);
		state.lasttime = lasttime;
		state.speed = speed;
		state.preplayer = unit;
		state.bSlow = true;
		// The state goes on the caster, not on the hit unit. preplayer points it at the target.
		unitlogic.AddState( state );
		
		// effect
		PlayHitAnimation(unit, UnitStateHitAnimation.EffectType.Track_Hit);
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		speed = GetCalValue();
	}
}
