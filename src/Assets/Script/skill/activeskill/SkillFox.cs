/*
 * Turns the caster into a fox for lasttime seconds by stacking several states on it: the animal
 * form, a fixed speed, and bans on using skills, speeding up, slowing down, flying and jumping.
 * Every state gets the same lasttime, so they all end together.
 */
using UnityEngine;

class SkillFox : SkillChangeAnimal
{
	/// <summary>
	/// Each state is made through UnitStateBase.CreateState and cast to its concrete type before
	/// its fields are set. The base class decides when this handler runs.
	/// </summary>
	protected override void OnStateHandler(UnitLogic unit)
	{
		// add special effect
		hit = UnitStateHitAnimation.EffectType.Fox;
		
		// change to animal
		unit.AddState(ChangeToAnimalState());
		
		// fix speed
		UnitStateFixSpeed state1 = (UnitStateFixSpeed)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.FixSpeed);
		// lasttime and speed come from the base class, so the fox moves at that one speed for the
		// whole duration.
		state1.lasttime = lasttime;
		state1.value = speed;
		unit.AddState( state1 );
		
		// forbidden use skill
		var state2 = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenUseSkill);
		state2.lasttime = lasttime;
		unit.AddState( state2 );
		
		// forbidden speedup
		UnitStateForbiddenSpeedUp state3 = (UnitStateForbiddenSpeedUp)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSpeedUp);
		state3.lasttime = lasttime;
		unit.AddState( state3 );
		
		// froidden slowdown
		UnitStateForbiddenSlowDown state4 = (UnitStateForbiddenSlowDown)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenSlowDown);
		state4.lasttime = lasttime;
		unit.AddState( state4 );
		
		// sound
		if(this.unitlogic is PlayerLogic) SoundManager.Instance.PlayFX_skill_fox();
		
		// forbidden fly
		UnitStateForbiddenFly state5 = (UnitStateForbiddenFly)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenFly);
		state5.lasttime = lasttime;
		// The fly ban is hidden with bshow false, and both it and the jump ban below are tagged
		// fromAnimal.
		state5.bshow = false;
		state5.fromAnimal = true;
		unit.AddState( state5 );
		
		UnitStateForbiddenJump state6 = (UnitStateForbiddenJump)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenJump);
		state6.lasttime = lasttime;
		state6.fromAnimal = true;
		unit.AddState( state6 );
	}

	/// <summary>
	/// Builds the animal-form state with the Fox type and the same lasttime as the other states.
	/// </summary>
	protected override UnitStateChangeToAnimal ChangeToAnimalState()
	{
		UnitStateChangeToAnimal state = (UnitStateChangeToAnimal)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeToAnimal);
		state.animaltype = UnitStateChangeToAnimal.AnimalType.Fox;
		state.lasttime = lasttime;
		return state;
	}
}
