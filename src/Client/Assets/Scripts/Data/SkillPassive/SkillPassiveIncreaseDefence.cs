/*
 * While the unit holds rank 1, adds the configured value to its passive defense once. When it
 * leaves that rank, passive defense goes back to zero.
 */
using UnityEngine;

public class SkillPassiveIncreaseDefence : PassiveSkill
{
    private float value = 0;
    public override void RankChange(int currentrank)
    {
        if (currentrank == 1)
        {
            // bInRank stops repeated rank-1 calls from stacking the bonus.
            if (!bInRank)
            {
                ShowSkillName();
                unitlogic.passiveDefenseValue += value;
                bInRank = true;
            }
        }
        else
        {
            if (bInRank)
            {
                // Assigned rather than subtracted, so the whole passive defense value is cleared.
                unitlogic.passiveDefenseValue = 0;
                bInRank = false;
            }
        }
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue();
    }
}
