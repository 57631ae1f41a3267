/*
 * Turns every unit the parent skill hits into a frog and then plays a single frog hit animation
 * over all of them. OnHitVisual gives the hit unit the animal form, a fixed speed and bans on
 * skills, speed changes, flying and jumping, and records the unit in kd. OnUseVisual plays the
 * Frog effect on kd and then clears it, so the animation only covers units collected since the
 * last clear.
 */
using UnityEngine;

class SkillFrogChange : SkillStoneChange
{
	/// <summary>
	/// The fixed speed given to frog targets, read from config.value1.
	/// </summary>
	float speed;

	protected override void OnUseVisual()
	{
		// kd is cleared right after the animation so that the next use starts with none of this
		// use's units.
		PlayHitAnimation(kd, UnitStateHitAnimation.EffectType.Frog);
		kd.Clear();
	}

	/// <summary>
	/// Gives the hit unit the same states the fox skill gives its caster, all sharing lasttime. The
	/// sound still depends on the caster being a PlayerLogic, not on the target.
	/// </summary>
	protected override void OnHitVisual(UnitLogic unit)
	{
		// change to probility animal
		UnitStateChangeToAnimal state0 = (UnitStateChangeToAnimal)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeToAnimal);
		state0.animaltype = UnitStateChangeToAnimal.AnimalType.Frog;
		state0.lasttime = lasttime;
		unit.AddState(state0);
		
		// fix speed
		UnitStateFixSpeed state1 = (UnitStateFixSpeed)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.FixSpeed);
		state1.lasttime = lasttime;
		state1.value = speed;
		unit.AddState( state1 );
		
		// forbidden use skill
		var state2 = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenUseSkill);
		state2.lasttime = lasttime;
		unit.AddState( state2 );
		
		UnitStateForbiddenSpeedUp state3 = (UnitStateForbiddenSpeedUp)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSpeedUp);
		state3.lasttime = lasttime;
		unit.AddState( state3 );
		
		UnitStateForbiddenSlowDown state4 = (UnitStateForbiddenSlowDown)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSlowDown);
		state4.lasttime = lasttime;
		unit.AddState( state4 );

		// 音效
        if (this.unitlogic is PlayerLogic ) SoundManager.Instance.PlayFX_skill_frog();

		// forbidden fly
		UnitStateForbiddenFly state5 = (UnitStateForbiddenFly)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenFly);
		state5.lasttime = lasttime;
		state5.bshow = false;
		state5.fromAnimal = true;
		unit.AddState( state5 );
		
		UnitStateForbiddenJump state6 = (UnitStateForbiddenJump)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenJump);
		state6.lasttime = lasttime;
		state6.fromAnimal = true;
		unit.AddState( state6 );
		
		// Records the unit so that OnUseVisual includes it in the frog animation.
		kd.Add (unit);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		// The duration comes from GetCalValue, while the speed is read directly from the config.
		lasttime = GetCalValue();
		speed = config.value1;
	}
}
