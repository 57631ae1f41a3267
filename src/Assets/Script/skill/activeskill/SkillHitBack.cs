/*
 * Adds a HitBack state to the caster at a level-scaled speed and takes the calculated share of the
 * caster's current HP.
 */
using UnityEngine;

// 弹射飞机
public class SkillHitBack : TimeConsumeSkill
{
	float speed;
	float hpratio;

	protected override void UseSkill()
	{
		base.UseSkill();
		OnUseVisual();
	}
	
	protected override void OnUseVisual()
	{
		UnitStateHitBack state = (UnitStateHitBack)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.HitBack);
		state.value = speed;
		state.lasttime = lasttime;
		unitlogic.AddState(state);
		
		// hp cost
		unitlogic.ReduceHP(hpratio*unitlogic.HP());
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		hpratio = GetCalValue() * 0.01f;
		// For example, value1 50, value2 10 and level 3 give (50 + 30) * 0.01 = 0.8.
		speed = (config.value1 + level * config.value2 ) *0.01f;
		lasttime = config.value3;
	}
	
	public override bool CheckCondition ()
	{
		if (!base.CheckCondition())
			return false;
		
		// Only usable while HPValue is 0.8 or more.
		if(unitlogic.HPValue() < 0.8f)
			return false;
		
		return true;
	}
}
