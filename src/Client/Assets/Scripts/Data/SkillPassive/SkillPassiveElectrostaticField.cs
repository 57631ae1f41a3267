/*
 * When a positive skill triggers, damages every other player within the same-screen horizontal
 * distance that passes bHit, and shows a pooled hit effect on each one hit. The damage is a
 * configured percentage of the amount returned by that player's HP().
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillPassiveElectrostaticField : PassiveSkill
{
    private float value = 0;
    public override void TriggerPositiveSkill(SkillBase skill)
    {
        ShowSkillName();
        float myposx = unitlogic.transform.position.x;
        List<UnitLogic> alllist = GameManager.instance.GetAllPlayers();
        foreach (UnitLogic reciver in alllist)
        {
            // The owner is skipped, so it never damages itself.
            if (reciver == unitlogic)
            {
                continue;
            }
            // Only the x axis counts: owner at x=10 and another player at x=3 gives 7, which is
            // compared with samescreendistance.
            float dis = Mathf.Abs(reciver.transform.position.x - myposx);
            if (dis > SkillBase.samescreendistance)
            {
                continue;
            }
            if (!bHit(reciver, true))
            {
                continue;
            }
            // With a configured 10, value is 0.1, so the damage is one tenth of what HP() returns.
            reciver.ReduceHP(value * reciver.HP(), null, false, false);
            {
                GameObject hiteffect = HelperObjectPool.instance.GetObject("ElectrostaticField_Hit");
                GameObject_Hierarchy.ChangeParent(hiteffect, reciver.effectContainer, false);
                hiteffect.transform.localPosition = new Vector3(0.0f, 8.0f, -20.0f);
                // The effect goes back to the pool under the same key one second later.
                DelayExecute.Perform(1.0f, () => { HelperObjectPool.instance.RecycleObject("ElectrostaticField_Hit", hiteffect); });
            }
        }
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        // Turns the configured percentage into a fraction, e.g. 25 becomes 0.25.
        value = GetCalValue() * 0.01f;
    }
}
