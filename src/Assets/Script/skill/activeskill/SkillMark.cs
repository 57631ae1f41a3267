/*
 * Marks the unit from GetPrePlayer. On a hit it adds an EffectMark to the caster holding the
 * attacker, the target, the duration, the ratio and the speed-up time. On a miss it shows a
 * defense effect.
 */
using UnityEngine;

// mark player
public class SkillMark : TimeConsumeSkill
{
	private float ratio;
	private float speeduplasttime;

	protected override void UseSkill()
	{
		base.UseSkill();
		
		UnitLogic player = GameManager.instance.GetPrePlayer( unitlogic );
		// If no unit is found, nothing happens after the base call.
		if(player == null) return;
		
		// hit
		if(bHit( player, true ) )
		{
			OnHitVisual( player );
		}
		else
		{
			OnMissVisual ( player );
		}
	}
	
	protected override void OnMissVisual(UnitLogic preplayer)
	{
		base.OnMissVisual(preplayer);
		
		// effect
		PlayHitAnimation(preplayer, UnitStateHitAnimation.EffectType.DefenseEffect, 1f);
	}

	protected override void OnHitVisual(UnitLogic preplayer)
	{
		// A new EffectMark component is added on every hit.
		EffectMark effect = unitlogic.AddComponent<EffectMark>();
		effect.attacker = unitlogic;
		effect.player = preplayer;
		effect.lastime = lasttime;
		effect.ratio = ratio;
		effect.speeduplasttime = speeduplasttime;
		
		PlayHitAnimation(preplayer, UnitStateHitAnimation.EffectType.Mark);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		// A calculated 25 gives a ratio of 0.25. The duration and speed-up time come straight from
		// the config.
		ratio = GetCalValue() * 0.01f;
		speeduplasttime = config.value2;
	}
}
