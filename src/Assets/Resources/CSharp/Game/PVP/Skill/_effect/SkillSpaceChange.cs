/*
 * A position skill that pulls the caster and the unit ahead of it to one shared random point
 * between them. It keeps its base's replay, which sets positions from given values, and replaces
 * only the local use handler. That handler also shows a pooled attack effect for one second.
 */
using UnityEngine;

public class SkillSpaceChange : SkillTransformPosition
{
    protected override void PvP_Use_Logic(int[] hits, float[] values)
    {
        if (hits[0] == 0)
            return;
        UnitLogic unit = targets[0];
        unit.gameObject.transform.position = new Vector3(values[0], unit.gameObject.transform.position.y, unit.gameObject.transform.position.z);
        unitlogic.gameObject.transform.position = new Vector3(values[1], unitlogic.gameObject.transform.position.y, unitlogic.gameObject.transform.position.z);

        if (unit is PlayerLogic || unitlogic is PlayerLogic)
        {
            PvPGame.instance.IncreaseTransformReliable();
        }
    }
    
    protected override void OnUseHandler()
    {
        UnitLogic otherunit = GameManager.instance.GetPrePlayer(unitlogic);
        if (otherunit == null)
            return;
        if (bHit(otherunit, true) == false)
            return;
        Vector3 pos = unitlogic.gameObject.transform.position;
        Vector3 othersUnitPos = otherunit.gameObject.transform.position;
        // Only the gap ahead counts: a unit further ahead than transformlimitdistance is left
        // alone.
        if (othersUnitPos.x - pos.x > transformlimitdistance)
            return;

        // With the caster at x 10 and the other unit at x 30, both end up at the same x somewhere
        // from 10 to 30. Both keep the caster's y and z.
        float random_positionx = Random.Range(pos.x, othersUnitPos.x);
        // Despite its name, this is the caster's own transform.
        Transform othersTransform = unitlogic.gameObject.transform;
        Vector3 positionAfterUseSkill = new Vector3(random_positionx, pos.y, pos.z);
        otherunit.transform.localPosition = positionAfterUseSkill;
        othersTransform.position = positionAfterUseSkill;
        GameObject attackeffect = (GameObject)HelperObjectPool.instance.GetObject("SpaceChange_Attack");
        GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer, false);
        attackeffect.transform.localPosition = new Vector3(0, 8, -20); ;
        DelayExecute.Perform(1, () =>
        {
            HelperObjectPool.instance.RecycleObject("SpaceChange_Attack", attackeffect);
        });
    }
}
