/*
 * Makes the caster invisible for config.value1 seconds along with a speed value. The AI fires it
 * only when bCause returns true.
 */
using UnityEngine;

public class SkillInvisible : TimeConsumeSkill
{
	float slowdownratio;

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
		UnitStateInvisible state = (UnitStateInvisible)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Invisible);
		state.lasttime = lasttime;
		// The ratio is stored negated: a calculated 20 gives -0.2.
		state.value = -slowdownratio;
		unitlogic.AddState(state);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		slowdownratio = GetCalValue() * 0.01f;
	}
}
