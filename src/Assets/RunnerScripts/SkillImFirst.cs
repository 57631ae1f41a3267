/*
 * Position-swap skill built on SkillGetSoul. Locally, OnHit swaps the caster with a target that is
 * not too far ahead. In PvP, the new x positions arrive from the network instead.
 */
using UnityEngine;

public class SkillImFirst : SkillGetSoul
{
    protected override void PvP_Use_Logic(int[] hits, float[] values)
    {
        // A 0 in hits[0] means no swap. Otherwise values[0] becomes the target's x and values[1]
        // the caster's x, and y and z are kept.
        if (hits[0] == 0)
        {
            return;
        }

        UnitLogic target = targets[0];
        target.gameObject.transform.position = new Vector3(values[0], target.gameObject.transform.position.y, target.gameObject.transform.position.z);
        unitlogic.gameObject.transform.position = new Vector3(values[1], unitlogic.gameObject.transform.position.y, unitlogic.gameObject.transform.position.z);

        // The reliable-transform count rises when either side is a PlayerLogic.
        if ((target is PlayerLogic) || (unitlogic is PlayerLogic))
        {
            PvPGame.instance.IncreaseTransformReliable();
        }
    }

    protected override void OnHit(UnitLogic unit)
    {
        Vector3 pos = unitlogic.gameObject.transform.position;
        // Only a target more than transformlimitdistance ahead is refused. A target behind gives a
        // negative gap and passes: caster x 50, target x 30 gives a gap of -20.
        if (unit.transform.position.x - pos.x > transformlimitdistance)
        {
            return;
        }
        unitlogic.gameObject.transform.localPosition = unit.transform.localPosition;
        // pos was copied before the caster moved, so the target still gets the caster's old
        // position.
        unit.transform.position = pos;
    }

    /// <summary>
    /// Empty on purpose, so the swap has no hit visual.
    /// </summary>
    protected override void OnHitVisual(UnitLogic unit)
    {
    }
}
