/*
 * Gives the caster a magnet for the calculated duration, but only when the caster is a
 * PlayerLogic.
 */
using UnityEngine;

// magnet
public class SkillMagnet : TimeConsumeSkill
{
	protected override void UseSkill()
	{
		base.UseSkill();
		OnUseVisual();
	}

	protected override void OnUseVisual()
	{
		if( unitlogic is PlayerLogic )
			unitlogic.AddMagnet(lasttime, true);
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = GetCalValue();
	}
}
