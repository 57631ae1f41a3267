/*
 * A passive skill that raises the caster's speed in steps as HP is lost and shows the skill name
 * when a loss crosses a step.
 */
using UnityEngine;

public class SkillPassiveBloodRush : PassiveSkill
{
	float hpratio;
	float speedvalue;

	float speedadd;

	public override void HPVlaueChange(bool breduce)
	{
		float hp = unitlogic.HP();
		float maxhp = unitlogic.maxhp;
		float value = maxhp-hp;
		float hpvalue = unitlogic.maxhp*hpratio;
		if(value >= hpvalue)
		{
			// With maxhp 1000 and hpratio 0.2, each step is 200. At hp 450, 550 is lost, the cast
			// truncates 2.75 to 2, and speedadd is twice speedvalue.
			speedadd = speedvalue * (int)( value/hpvalue );
			
			if( breduce )
				ShowSkillName();
		}
		else
		{
			speedadd = 0f;
		}
		
		unitlogic.passivespeedvalue2 = speedadd;
		
		// Both speeds are recalculated so that the new passive value takes effect.
		unitlogic.CalOriginSpeedX();
		unitlogic.CalSpeedX();
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		speedvalue = GetCalValue();
		hpratio = config.value1 * 0.01f;
	}
}
