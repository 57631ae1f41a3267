/*
 * Each time the unit leaves death, shows the skill name and adds a fresh accelerate state to it.
 * The state's strength comes from the configured value and its duration from value1.
 */
using UnityEngine;

public class SkillPassiveReviveRush : PassiveSkill
{
    private float value = 0;
    private float lasttime = 0;

    public override void LeaveDeath()
    {
        ShowSkillName();

        // The cast relies on the factory returning a UnitStateChangeValue for the ChangeValue id.
        UnitStateChangeValue accelerate = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
        accelerate.valuetype = UnitStateChangeValue.ValueType.Accelerate;
        accelerate.value = value;
        accelerate.lasttime = lasttime;
        unitlogic.AddState(accelerate);
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        value = GetCalValue();
        lasttime = config.value1;
    }
}
