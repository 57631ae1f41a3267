/*
 * Moves the caster forward by a configured distance, capped at its maxdistance. It then shows a
 * short teleport effect and resets the caster to running.
 */
using UnityEngine;

public class SkillTeleport : SkillBase
{
    protected override void PvP_Use_Logic (int[] hits, float[] values)
    {
        // Replay path: applies the same capped move, without the limit and Portal checks of
        // UseSkill.
        if (unitlogic.gameObject.transform.position.x + distance > unitlogic.maxdistance)
            distance = unitlogic.maxdistance - unitlogic.gameObject.transform.position.x;
        unitlogic.gameObject.transform.position += new Vector3(distance, 0, 0);
    }
    
    protected override void UseSkill ()
    {
        base.UseSkill();
        if (distance > transformlimitdistance)
            return;

        if (unitlogic.HasState(UnitStateFactory.UnitStateID.Portal) != null)
            return;

        // The cap writes back into the distance field. At x 90 with distance 20 and maxdistance
        // 100, distance becomes 10 and stays so until something sets it again, such as
        // UpdateConfig.
        if (unitlogic.gameObject.transform.position.x + distance > unitlogic.maxdistance)
            distance = unitlogic.maxdistance - unitlogic.gameObject.transform.position.x;
        unitlogic.gameObject.transform.position += new Vector3(distance, 0, 0);
        OnHitVisual(unitlogic);
    }

    protected override void OnHitVisual(UnitLogic unit)
    {
        UnitStateEffect effectstate = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        effectstate.effect = UnitStateEffect.EffectType.Teleport;
        effectstate.lasttime = 0.3f;
        unit.AddState(effectstate);

        unit.ResetToRun();
    }

    protected override void UpdateConfig (PELVELIASkillConfig config)
    {
        distance = GetCalValue();
    }
}
