/*
 * On reaching rank 3, grants a speed bonus only if the unit is at least 5 units behind the player
 * ahead, then recalculates origin and current speed. When it leaves rank 3, the same amount is
 * taken back.
 */
using UnityEngine;

public class SkillPassiveIncreaseSpeed : PassiveSkill
{
    private float value = 0;
    public override void RankChange(int currentrank)
    {
        if (currentrank == 3)
        {
            if (!bInRank)
            {
                UnitLogic preplayer = GameManager.instance.GetPrePlayer(unitlogic);
                float distance = preplayer.transform.position.x - unitlogic.transform.position.x;
                // If the gap is too small, nothing is applied and bInRank stays false, so a later
                // rank-3 call can try again. With the player ahead at x=20 and this unit at 16,
                // the gap is 4 and there is no boost.
                if (distance >= 5.0f)
                {
                    ShowSkillName();
                    unitlogic.passivespeedvalue1 += value;
                    unitlogic.CalOriginSpeedX();
                    unitlogic.CalSpeedX();
                    bInRank = true;
                }
            }
        }
        else
        {
            if (bInRank)
            {
                // Subtracts exactly what was added, so other contributions to passivespeedvalue1
                // stay intact.
                unitlogic.passivespeedvalue1 -= value;
                unitlogic.CalOriginSpeedX();
                unitlogic.CalSpeedX();
                bInRank = false;
            }
        }
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue();
    }
}
