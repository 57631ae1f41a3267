/*
 * Adds a LightChain state to each hit unit and records the unit in kd. OnUseVisual then plays one
 * hit animation over all of them and clears the list.
 */
using UnityEngine;

public class SkillLightChain : SkillStoneChange
{
	private float ratio;
	
	protected override void OnUseVisual()
	{
		PlayHitAnimation(kd, UnitStateHitAnimation.EffectType.LightChain_Hit, 3f);
		kd.Clear();
	}

	protected override void OnHitVisual(UnitLogic unit)
	{
		// The camera shakes only when the hit unit is a PlayerLogic.
		if( unit is PlayerLogic ) Camera.main.gameObject.GetComponent<CameraShake>().DoShake();
		
		UnitStateLightChain state = (UnitStateLightChain)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.LightChain);
		// Both bounds are fractions of the target's max HP: with maxhp 1000 and ratio 0.3,
		// lowvalue is 100 and highvalue is 300. The state's lasttime is infinite.
		state.totalcount = 3f;
		state.lowvalue = 0.1f * unit.maxhp;
		state.highvalue = ratio * unit.maxhp;
		state.lasttime = float.PositiveInfinity;
		state.origin = unitlogic;
		unit.AddState( state );
		
		UnitStateEffect state2 = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
		state2.effect = UnitStateEffect.EffectType.LightChain_Hit;
		state2.lasttime = 2.3f;
		unit.AddState( state2 );
		
		kd.Add (unit);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		ratio = GetCalValue() * 0.01f;
	}
}
