/*
 * A cooldown timer whose use is driven from outside. Update advances curtime only while the game
 * is playing, IsActive reports whether it has passed cdtime, and UseOnce restarts the timer and
 * plays a pooled effect for one second.
 */
using UnityEngine;

public class SkillPassiveLincoln : PassiveSkill
{
    private float curtime = 0;

    public override void Update(float deltatime)
    {
        if (GameManager.instance.IsPlaying())
        {
            curtime += deltatime;
        }
    }

    public bool IsActive()
    {
        // Uses a strict comparison, so curtime must exceed cdtime.
        return curtime > cdtime;
    }

    public void UseOnce()
    {
        ShowSkillName();

        curtime = 0;
        GameObject attackeffect = HelperObjectPool.instance.GetObject("LinColn");
        GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer, false);
        attackeffect.transform.localPosition = new Vector3(0.0f, 10.0f, -20.0f);
        DelayExecute.Perform(1.0f, () => { HelperObjectPool.instance.RecycleObject("LinColn", attackeffect); });
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        cdtime = GetCalValue();
        // Starts at the full cooldown. With cdtime 10, curtime is 10, so any playing Update with a
        // positive deltatime makes the skill active.
        curtime = cdtime;
    }
}
