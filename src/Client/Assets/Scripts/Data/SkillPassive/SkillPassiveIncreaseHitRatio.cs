/*
 * While the unit holds rank 2, adds the configured value to its passive hit value once. When it
 * leaves that rank, the passive hit value goes back to zero.
 */
using UnityEngine;

public class SkillPassiveIncreaseHitRatio : PassiveSkill
{
    private float value = 0;

    public override void RankChange(int currentrank)
    {
        if (currentrank == 2)
        {
            // bInRank keeps the bonus from stacking on repeated rank-2 calls.
            if (!bInRank)
            {
                ShowSkillName();
                unitlogic.passiveHitValue += value;
                bInRank = true;
            }
        }
        else
        {
            if (bInRank)
            {
                // Cleared outright rather than reduced by value.
                unitlogic.passiveHitValue = 0;
                bInRank = false;
            }
        }
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue();
    }
}
