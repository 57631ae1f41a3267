/*
 * Restores HP to the caster. UseSkill applies the heal and then plays the buff effect, plus a
 * sound when the caster is a PlayerLogic.
 */
using UnityEngine;

public class SkillHeal : SkillBase
{
	float value = 0f;
	
	public override bool CanFireForNPCAI()
	{
		// Any missing HP is enough for the NPC and auto-skill AI, although CheckCondition below is
		// stricter.
		if(unitlogic.HP() < unitlogic.maxhp)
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
		// The caster is its own target. OnHit heals unitlogic and ignores its unit argument.
		OnHit(unitlogic);
		OnHitVisual(unitlogic);
	}
	
	protected override void OnHit(UnitLogic unit)
	{
		unitlogic.IncreaseHP(value);
	}
	
	protected override void OnHitVisual(UnitLogic unit)
	{
		PlayHPBuffEffect();

		if(unitlogic is PlayerLogic)
            SoundManager.Instance.PlayFX_skill_heal();
	}
	
	private void PlayHPBuffEffect()
	{
		var state0 = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
		state0.effect = UnitStateEffect.EffectType.HPBuff;
		state0.lasttime = 1.3f;
		unitlogic.AddState(state0);
	}
		
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		value = GetCalValue();
	}
	
	public override bool CheckCondition ()
	{
		if (!base.CheckCondition())
			return false;
		
		// Refused while HPValue is above 0.5: at 0.6 the check fails, and at 0.5 it passes.
		if(unitlogic.HPValue() > 0.5f)
			return false;
		
		return true;
	}
}
