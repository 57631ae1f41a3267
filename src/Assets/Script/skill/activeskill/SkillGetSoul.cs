/*
 * Uses the chain skill's hit flow, but its target is the unit from GetFirstPlayer. A hit attaches
 * a pooled trace effect, driven by EffectGetSoul, to that unit, carrying the jump count, duration
 * and damage ratio from the config.
 */
using UnityEngine;

// 引魂
public class SkillGetSoul : SkillLockChain
{
	int jumpcount = 0;
	float damageratio = 0f;

	protected override void FixSkillTarget()
	{
		// The list is cleared first. If there is no first player it stays empty, and the skill has
		// nothing to hit.
		targets.Clear();
		
		UnitLogic player = GameManager.instance.GetFirstPlayer(unitlogic);
		if (player == null)
			return;
		
		targets.Add(player);
	}

	protected override void OnHitVisual(UnitLogic unit)
	{
		// effect
		PlayHitAnimation(unit, UnitStateHitAnimation.EffectType.GetSoul_Hit);
		
		// trace
		GameObject effect = HelperObjectPool.instance.GetObject("GetSoul_Hit");
		GameObject_Hierarchy.ChangeParent(effect, unit.effectContainer, false);
		
        effect.transform.localPosition = new Vector3(0, 6f, 0);
		effect.transform.localScale = Vector3.one;
		EffectGetSoul effect0 = effect.GetComponent<EffectGetSoul>();
		// A pooled object may already carry an EffectGetSoul from an earlier use, so the component
		// is added only when it is missing. Its fields are overwritten on every use.
		if( effect0 == null ) effect0 = effect.AddComponent<EffectGetSoul>();
        effect0.jumpcount = jumpcount;
		effect0.destroytime = lasttime;
		effect0.damageratio = damageratio;
		effect0.unitlogic = unit;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = config.value1;
		jumpcount = (int)config.value2;
		// The config value is a percentage: a calculated 40 gives 0.4.
		damageratio = GetCalValue() * 0.01f;
	}
}
