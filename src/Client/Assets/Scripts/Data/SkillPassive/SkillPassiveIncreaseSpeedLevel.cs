/*
 * Counts positive-skill triggers and, every value-th trigger, adds value1 to the unit's passive
 * speed. totalspeed keeps the running bonus so that EnterDeath can remove all of it and restart
 * the count.
 */
using UnityEngine;

public class SkillPassiveIncreaseSpeedLevel : PassiveSkill
{
    private int value = 0;
    private float speed = 0;

    private int curcount = 0;
    private float totalspeed = 0;

    public override void TriggerPositiveSkill(SkillBase skill)
    {
        DoExecute(skill);
    }

    public override void EnterDeath()
    {
        //去除自身加速
        unitlogic.passivespeedvalue1 -= totalspeed;
        unitlogic.CalOriginSpeedX();
        curcount = 0;
        totalspeed = 0;
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = (int)GetCalValue();
        speed = config.value1;
    }

    public override void DoExecute(SkillBase skill)
    {
        curcount++;
        // With value 3 and speed 2, triggers one and two only count, and the third adds 2 and
        // resets the count. If value is zero or less, this never matches, because curcount is at
        // least 1.
        if (curcount == value)
        {
            ShowSkillName();
            totalspeed += speed;
            unitlogic.passivespeedvalue1 += speed;
            unitlogic.CalOriginSpeedX();
            unitlogic.CalSpeedX();
            curcount = 0;
        }
    }
}
