/*
 * Base class for passive skills. Every hook is a virtual no-op for subclasses to override, and
 * TriggerStartGame returns false by default. ShowSkillName puts the skill's name on the UI only
 * when its owner is a PlayerLogic.
 */
using UnityEngine;

public class PassiveSkill : SkillBase
{
    public bool bInRank = false;
    public bool bPositive = true;

    protected void ShowSkillName()
    {
        // The type test also fails for a null unitlogic, so an owner that is not a player shows
        // nothing.
        if (unitlogic is PlayerLogic)
        {
            UIHandler.instance.ShowPredSkillName(name);
        }
    }

    public virtual bool TriggerStartGame()
    {
        return false;
    }

    public virtual void TriggerRatio()
    {
    }

    public virtual void TriggerPositiveSkill(SkillBase skill)
    {
    }

    public virtual void DoExecute(SkillBase skill)
    {
    }

    public virtual void RankChange(int currentrank)
    {
    }

    public virtual void HPVlaueChange(bool breduce)
    {
    }

    public virtual void EnterDeath()
    {
    }

    public virtual void LeaveDeath()
    {
    }

    public virtual void Update(float deltatime)
    {
    }
}
