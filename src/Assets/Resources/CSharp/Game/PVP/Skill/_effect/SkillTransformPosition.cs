/*
 * Swaps the caster's position with the unit just ahead of it. FixSkillTarget fills targets with
 * that unit, UpdateSkillTrace reads targets[0], and UseSkill runs the swap and then Reset.
 * PvP_Use_Logic replays the swap from explicit x values. Subclasses change the move by overriding
 * OnUseHandler.
 */
using UnityEngine;

public class SkillTransformPosition : SkillBase
{
    protected override void PvP_Use_Logic(int[] hits, float[] values)
    {
        if (hits[0] == 0)
            return;
        UnitLogic unit = targets[0];
        // values[0] is the target's new x and values[1] the caster's; y and z are kept.
        unit.gameObject.transform.position = new Vector3(values[0], unit.gameObject.transform.position.y, unit.gameObject.transform.position.z);
        unitlogic.gameObject.transform.position = new Vector3(values[1], unitlogic.gameObject.transform.position.y, unitlogic.gameObject.transform.position.z);

        if (unit is PlayerLogic || unitlogic is PlayerLogic)
        {
            PvPGame.instance.IncreaseTransformReliable();
        }
    }

    protected override void FixSkillTarget ()
    {
        // targets ends with zero or one entry.
        targets.Clear();
        UnitLogic otherunit = GameManager.instance.GetPrePlayer (unitlogic);
        if (otherunit == null)
            return;
        targets.Add (otherunit);
    }

    protected override void UpdateSkillTrace()
    {
        // The trace is kept only when the target is a PlayerLogic.
        if (targets[0] is PlayerLogic) {
            AddSkillTrace ();
        } else {
            RemoveSkillTrace ();
        }
    }

    protected override void UseSkill ()
    {
        base.UseSkill ();
        OnUseHandler ();
        Reset ();
    }

    protected virtual void OnUseHandler ()
    {
        UnitLogic otherunit = GameManager.instance.GetPrePlayer (unitlogic);
        if (otherunit == null)
            return;
        // The caster's position is saved before it moves, so the other unit can take it
        // afterwards.
        Vector3 pos = unitlogic.gameObject.transform.position;
        // The distance limit is checked before bHit, so a unit too far ahead never reaches the hit
        // test.
        if (otherunit.transform.position.x - pos.x > transformlimitdistance)
            return;

        if (bHit (otherunit, true) == false)
            return;
        unitlogic.gameObject.transform.localPosition = otherunit.transform.localPosition;
        otherunit.transform.position = pos;
        OnHitVisual(otherunit);
    }

    protected override void OnHitVisual(UnitLogic unit)
    {
        UnitStateEffect effectstate = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        effectstate.effect = UnitStateEffect.EffectType.TransformPosition;
        // Both units get a one-second effect: the caster gets the plain one and the target gets
        // the hit one.
        effectstate.lasttime = 1;
        unitlogic.AddState(effectstate);

        UnitStateEffect effectstate2 = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        effectstate2.effect = UnitStateEffect.EffectType.TransformPosition_Hit;
        effectstate2.lasttime = 1;
        unit.AddState(effectstate2);
    }
}
