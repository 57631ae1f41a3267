/*
 * Gives the caster an Immune state for the calculated duration. The NPC and auto-skill AI fire it
 * only when bCause returns true.
 */
using UnityEngine;

// free shield chance
class SkillImmune : TimeConsumeSkill
{
    public override bool CanFireForNPCAI()
	{
		if(bCause())
			return true;
		else
			return false;
	}
	
	public override bool CanFireForAutoSkillAI()
	{
		return CanFireForNPCAI();
	}

	protected override void UseSkill()
	{
		base.UseSkill();
		OnUseVisual();
	}

	protected override void OnUseVisual()
	{
		// apply immune
		UnitStateBase state0 = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Immune);
		state0.lasttime = lasttime;
		unitlogic.AddState(state0);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = GetCalValue();
	}
}
