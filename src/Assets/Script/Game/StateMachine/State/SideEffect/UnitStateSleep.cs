/*
 * Puts a unit to sleep: skills are off, skill preparation is broken, movement is frozen and a
 * pooled "Sleep_Hit" effect is shown. The skills are also switched off again every frame. Rules
 * for accepting other states come from UnitStateForbiddenSpeedUp, except that a second Sleep is
 * refused.
 */
using UnityEngine;

public class UnitStateSleep : UnitStateForbiddenSpeedUp
{
    /// <summary>
    /// The unit that cast the sleep, set by the siren state.
    /// </summary>
    public UnitLogic unit;
    public float distance;
    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.Sleep)
        {
            return false;
        }

        return base.CanEnterOtherState(otherstate);
    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        // Turning skills off every frame overrides anything that re-enables them while the unit is
        // asleep.
        unitlogic.ToggleAllSkills(false);
    }

    public override void EnterState()
    {
        unitlogic.ToggleAllSkills(false);
        unitlogic.BreakSkillPrepare(false);
        helperObj = HelperObjectPool.instance.GetObject("Sleep_Hit");
        GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer);
        helperObj.transform.localPosition = new Vector3(0.0f, 16.0f, -20.0f);
        unitlogic.FreezeUnitMove(true);
    }

    public override void LeaveState()
    {
        unitlogic.ToggleAllSkills(true);
        HelperObjectPool.instance.RecycleObject("Sleep_Hit",helperObj);
        // Speed is recalculated before animation restarts and movement is unfrozen.
        unitlogic.CalSpeedX();
        unitlogic.StartAnimation();
        unitlogic.FreezeUnitMove(false);
    }
}
