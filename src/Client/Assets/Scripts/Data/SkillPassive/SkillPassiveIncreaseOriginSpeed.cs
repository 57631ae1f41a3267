/*
 * At game start, adds the configured value to the unit's passive speed and recalculates its origin
 * speed, then its current speed. The skill name appears 0.1 seconds later, and the method returns
 * true.
 */
using UnityEngine;

public class SkillPassiveIncreaseOriginSpeed : PassiveSkill
{
    private float value = 0;
    public override bool TriggerStartGame()
    {
        DelayExecute.Perform(0.1f, () => { ShowSkillName(); });
        unitlogic.passivespeedvalue1 += value;
        unitlogic.CalOriginSpeedX();
        unitlogic.CalSpeedX();
        return true;
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue();
    }
}
