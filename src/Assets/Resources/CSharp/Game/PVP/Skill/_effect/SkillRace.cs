/*
 * A timed skill that speeds up its caster and slows one random nearby opponent. UpdateConfig turns
 * config percentages into ratios. UseSkill picks the target, then gives the caster a speed-up
 * state and the target a slow-down state, each lasting lasttime. PvP_Use_Logic replays only the
 * caster's speed-up, gated by a hit flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillRace : TimeConsumeSkill
{
    float upratio;
    float downratio;
    protected override void PvP_Use_Logic (int[] hits, float[] values)
    {
        if (hits[0] == 0)
            return;
        UnitStateChangeValue state = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
        state.valuetype = UnitStateChangeValue.ValueType.SpeedUpRatio;
        state.skillid = skillid;
        state.lasttime = lasttime;
        state.value = upratio;
        unitlogic.AddState(state);
    }

    /// <summary>
    /// The NPC AI may fire only when the local player is within samescreendistance horizontally.
    /// </summary>
    public override bool CanFireForNPCAI ()
    {
        PlayerLogic player = PlayerLogic.instance;
        float distance = unitlogic.gameObject.transform.position.x;

        if (Mathf.Abs(player.gameObject.transform.position.x - distance) < samescreendistance)
            return true;

        return false;
    }

    protected override void UseSkill ()
    {
        base.UseSkill ();
        List<UnitLogic> units = GameManager.instance.GetOtherPlayers(unitlogic);

        List<UnitLogic> hit_targets = new List<UnitLogic>();
        float distance = unitlogic.gameObject.transform.position.x;
        // A candidate must be within samescreendistance horizontally and pass bHit; the target is
        // then picked uniformly from the candidates.
        foreach (UnitLogic u in units) {
            if (Mathf.Abs(u.gameObject.transform.position.x - distance) > samescreendistance)
                continue;
            if (bHit (u, true) == false)
                continue;
            hit_targets.Add (u);
        }
        // With no candidate the skill ends here, so the caster gets no speed-up either.
        if (hit_targets.Count == 0)
            return;
        int hit_index = Random.Range(0, hit_targets.Count);
        UnitLogic hit_unit = hit_targets[hit_index];

        UnitStateChangeValue state = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
        state.valuetype = UnitStateChangeValue.ValueType.SpeedUpRatio;
        state.skillid = skillid;
        state.lasttime = lasttime;
        state.value = upratio;
        unitlogic.AddState(state);

        state = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
        state.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
        state.skillid = skillid;
        state.lasttime = lasttime;
        // The slow value is stored as a negative offset: config value1 80 gives downratio 0.8 and
        // a value of -0.2.
        state.value = downratio - 1;
        hit_unit.AddState(state);
    }

    protected override void UpdateConfig (PELVELIASkillConfig config)
    {
        lasttime = GetCalValue();
        // Config values are percentages, so value2 30 gives an upratio of 0.3.
        upratio = ((float)config.value2) * 0.01f;
        downratio = ((float)config.value1) * 0.01f;
    }
}
