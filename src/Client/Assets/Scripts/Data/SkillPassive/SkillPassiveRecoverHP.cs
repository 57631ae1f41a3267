/*
 * TriggerRatio rolls the configured percentage chance, adding the skill to passiveRatiolist on
 * success and clearing bPositive on failure. When triggered, it heals value1 percent of the unit's
 * max HP.
 */
using UnityEngine;

public class SkillPassiveRecoverHP : PassiveSkill
{
    private float ratio = 0;
    private float value = 0;

    public override void TriggerRatio()
    {
        if (UnityEngine.Random.Range(0.0f, 1.0f) < ratio)
        {
            unitlogic.passiveRatiolist.Add(this);
        }
        else
        {
            bPositive = false;
        }
    }

    public override void TriggerPositiveSkill(SkillBase skill)
    {
        DoExecute(skill);
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        ratio = GetCalValue() * 0.01f;
        value = config.value1 * 0.01f;
    }

    public override void DoExecute(SkillBase skill)
    {
        ShowSkillName();

        // With value1 20 and maxhp 500, this heals 100.
        unitlogic.IncreaseHP(unitlogic.maxhp * value);
    }
}
