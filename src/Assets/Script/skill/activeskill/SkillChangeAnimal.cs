/*
 * Aims at the player that GetPrePlayer returns for the caster; if there is none, targets stays
 * empty. On use, a target for which bHit is true gets a sheep ChangeToAnimal state, a FixSpeed
 * state at the configured speed and a ForbiddenUseSkill state, all lasting lasttime, followed by
 * the sheep hit animation. Otherwise only the miss visual plays, and Reset follows in both cases.
 * UpdateConfig takes lasttime from GetCalValue and speed from config.value1. OnStateHandler and
 * ChangeToAnimalState are virtual so that other skills can change the states or the animal.
 */
using UnityEngine;

// 变羊
public class SkillChangeAnimal : TimeConsumeSkill
{
	protected UnitStateHitAnimation.EffectType hit;
	protected float speed;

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
				OnHitVisual(t);
			}
			else
			{
				OnMissVisual(t);
			}
		}
		
		Reset();
	}

	protected override void OnHitVisual(UnitLogic unit)
	{
		// OnStateHandler must run first, because it sets hit, which PlayHitAnimation then reads.
		OnStateHandler(unit);
		PlayHitAnimation(unit, hit);
	}

	protected virtual void OnStateHandler(UnitLogic unit)
	{
		hit = UnitStateHitAnimation.EffectType.Sheep;
		
		unit.AddState(ChangeToAnimalState());
		
		UnitStateFixSpeed state1 = (UnitStateFixSpeed)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.FixSpeed);
		state1.lasttime = lasttime;
		state1.value = speed;
		unit.AddState( state1 );
		
		var state2 = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ForbiddenUseSkill);
		state2.lasttime = lasttime;
		unit.AddState( state2 );
		
		if(this.unitlogic is PlayerLogic) SoundManager.Instance.PlayFX_skill_changeanimal();
	}

	protected virtual UnitStateChangeToAnimal ChangeToAnimalState()
	{
		UnitStateChangeToAnimal state = (UnitStateChangeToAnimal)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeToAnimal);
		state.animaltype = UnitStateChangeToAnimal.AnimalType.Sheep;
		state.lasttime = lasttime;
		return state;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = GetCalValue();
		speed = config.value1;
	}
}
