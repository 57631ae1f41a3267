/*
 * Targets are the other players whose x lies within samescreendistance of the caster's. Each one
 * for which bHit is true gets OnHit and a StoneChange stun lasting lasttime (from GetCalValue) and
 * is collected in kd; the rest get the miss visual. After Reset, a single PlayHitAnimation call
 * covers all collected units, and kd is emptied.
 */
using UnityEngine;
using System.Collections.Generic;

// 石化
public class SkillStoneChange : TimeConsumeSkill
{
	protected List<UnitLogic> kd = new List<UnitLogic>();

	protected override void FixSkillTarget()
	{
		targets.Clear();
		
		float mypos = unitlogic.gameObject.transform.position.x;
		foreach(UnitLogic u in GameManager.instance.GetOtherPlayers(unitlogic))
		{
			// The test is strictly less than, so a player exactly samescreendistance away is left
			// out.
			if(Mathf.Abs(u.gameObject.transform.position.x - mypos) < samescreendistance)
				targets.Add(u);
		}
	}

	protected override void UseSkill()
	{
		base.UseSkill();
		
		foreach(UnitLogic u in targets)
		{
			if(bHit(u, true))
			{
				OnHit(u);
				OnHitVisual(u);
			}
			else
			{
				OnMissVisual(u);
			}
		}
		
		Reset();
		OnUseVisual();
	}

	protected override void OnUseVisual()
	{
		PlayHitAnimation(kd, UnitStateHitAnimation.EffectType.StoneChange);
		kd.Clear();
	}

	protected override void OnHitVisual(UnitLogic unit)
	{
		UnitStateStun state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Stun) as UnitStateStun;
		state.effect = UnitStateStun.EffectType.StoneChange;
		state.lasttime = lasttime;
		unit.AddState(state);
		
		kd.Add(unit);
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		lasttime = GetCalValue();
	}
}
