/*
 * A chain skill that stuns the hit unit for the calculated duration, shakes the camera for
 * players, and shows pooled attack and hit effects.
 */
using UnityEngine;

public class SkillMagicBomb : SkillLockChain
{
	protected override void OnHitVisual(UnitLogic preplayer)
	{
		// forbidden action
		UnitStateStun state0 = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
		state0.lasttime = lasttime;
		preplayer.AddState( state0 );
		
		if( preplayer is PlayerLogic ) Camera.main.gameObject.GetComponent<CameraShake>().DoShake();
		
		// effect
		GameObject attackeffect = HelperObjectPool.instance.GetObject("MagicBomb_Attack");
		// The attack effect hangs on the caster and the hit effect on the target. Both are
		// returned to the pool under the same keys they were taken with.
		GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer, false);
		attackeffect.transform.localPosition = new Vector3(0f, 8f, -20f);
		
		GameObject hiteffect = HelperObjectPool.instance.GetObject("MagicBomb_Hit");
		GameObject_Hierarchy.ChangeParent(hiteffect, preplayer.effectContainer, false);
		hiteffect.transform.localPosition = new Vector3(0, 8f, -20f);
		hiteffect.transform.localScale = Vector3.one;
		
		// The delayed callback captures both local objects, so each use recycles its own pair
		// after one second even if the skill fires again.
		DelayExecute.Perform(1f, delegate{
			HelperObjectPool.instance.RecycleObject("MagicBomb_Attack", attackeffect);
			HelperObjectPool.instance.RecycleObject("MagicBomb_Hit", hiteffect);
		});
		
		PlayHitAnimation(preplayer, UnitStateHitAnimation.EffectType.MagicBomb_Hit);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = GetCalValue();
	}
}
