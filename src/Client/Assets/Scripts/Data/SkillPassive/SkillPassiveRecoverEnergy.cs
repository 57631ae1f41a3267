/*
 * On each positive-skill trigger, with a configured percentage chance, resets the triggering skill
 * so it can fire again.
 */
using UnityEngine;

public class SkillPassiveRecoverEnergy : PassiveSkill
{
    private float ratio = 0;

    public override void TriggerPositiveSkill(SkillBase skill)
    {
        // A configured 30 gives ratio 0.3, so rolls below 0.3 reset the skill.
        if (UnityEngine.Random.Range(0.0f, 1.0f) < ratio)
        {
            DoExecute(skill);
        }
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        ratio = GetCalValue() * 0.01f;
    }

    public override void DoExecute(SkillBase skill)
    {
        ShowSkillName();

        skill.ResetSkillToCanFireState();
    }
}
