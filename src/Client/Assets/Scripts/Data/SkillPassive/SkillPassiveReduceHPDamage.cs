/*
 * While the unit holds rank 0, sets hpdefenseratio to one minus the configured fraction. When it
 * leaves that rank, hpdefenseratio goes back to 1.
 */
using UnityEngine;

public class SkillPassiveReduceHPDamage : PassiveSkill
{
    private float value = 0;

    public override void RankChange(int currentrank)
    {
        if (currentrank == 0)
        {
            if (!bInRank)
            {
                ShowSkillName();
                // Assigned, not multiplied, so a configured 20 gives 0.8 no matter what the value
                // was before.
                unitlogic.hpdefenseratio = 1 - value;
                bInRank = true;
            }
        }
        else
        {
            if (bInRank)
            {
                unitlogic.hpdefenseratio = 1;
                bInRank = false;
            }
        }
    }
    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue() * 0.01f;
    }
}
