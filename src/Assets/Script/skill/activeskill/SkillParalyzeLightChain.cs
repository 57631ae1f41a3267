/*
 * Hits every other player within distance of the caster along x. Each unit that passes bHit loses
 * a share of its max HP and is paralyzed for config.value1 seconds. After that the caster shows a
 * short LightChain effect.
 */
using UnityEngine;

// paralyze other players
public class SkillParalyzeLightChain : TimeConsumeSkill
{	
	private float damage;

	public override bool CanFireForNPCAI()
	{
		PlayerLogic me = PlayerLogic.instance;
		float mypos = unitlogic.gameObject.transform.position.x;
		// The NPC AI fires only when the caster is within samescreendistance of
		// PlayerLogic.instance along x.
		if(Mathf.Abs(me.gameObject.transform.position.x - mypos) < SkillBase.samescreendistance)
			return true;
		else
			return false;
	}
	
	protected override void UpdateSkillTarget()
	{
		targets.Clear();
		// The list is replaced by the one GetOtherPlayers returns.
		targets = GameManager.instance.GetOtherPlayers(unitlogic);
	}

	protected override void UseSkill()
	{
		base.UseSkill();
		
		foreach(UnitLogic u in targets)
		{
			float udis = unitlogic.gameObject.transform.position.x;
			// Only the x distance counts, and units beyond distance are skipped without a roll.
			if(Mathf.Abs(u.gameObject.transform.position.x - udis) > distance)
				continue;
			if(bHit(u, true))
			{
				OnHit(u);
				OnHitVisual(u);
			}
		}
		
		Reset();
		OnUseVisual();
	}
	
	protected override void OnUseVisual()
	{
		var effect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
		effect.lasttime = 0.3f;
		effect.effect = UnitStateEffect.EffectType.LightChain;
		unitlogic.AddState( effect );
	}
	
	protected override void OnHit(UnitLogic unit)
	{
		// For example, config value2 20 gives a damage of 0.2, so a unit with maxhp 500 loses 100.
		unit.ReduceHP(damage * unit.maxhp);
	}
	
	protected override void OnHitVisual(UnitLogic unit)
	{
        var state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Paralyze);

        state.lasttime = lasttime;
        unit.AddState(state);
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		damage = config.value2 / 100f;
		distance = GetCalValue();
	}
}
