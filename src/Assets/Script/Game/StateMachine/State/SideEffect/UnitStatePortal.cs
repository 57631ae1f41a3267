/*
 * Carries a unit toward a target position at a fixed velocity, with skills off, movement frozen
 * and a pooled "PortalMan" effect attached. UpdateSpeed sets the target and derives the velocity,
 * and Update moves the unit each frame. The state reports finished once the unit's x reaches the
 * target's x, or once Finish is called.
 */
using UnityEngine;

public class UnitStatePortal : UnitStateBase
{
    private GameObject helper;
    private Vector3 nextPos;
    private Vector3 speed;
    /// <summary>
    /// Set by Update once the x target is reached, or by Finish; IsFinished only reads it.
    /// </summary>
    private bool bfinish = false;

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        unitlogic.UpdateFlyBuff();
        // Moves the transform directly by velocity times frame time rather than through the unit's
        // own speed.
        unitlogic.gameObject.transform.position += deltatime * this.speed;
        // Only x is compared. A target whose x is not ahead of the unit finishes on the first
        // Update.
        if (unitlogic.gameObject.transform.position.x >= this.nextPos.x)
        {
            this.bfinish = true;
        }
    }

    public override bool IsFinished()
    {
        return this.bfinish;
    }

    /// <summary>
    /// Velocity is the remaining offset divided by times, so the target is reached after times
    /// seconds. For example, x from 100 to 400 with times 2 gives speed.x of 150 per second.
    /// </summary>
    public void UpdateSpeed(Vector3 nextPos,float times)
    {
        this.nextPos = nextPos;
        this.speed = (nextPos - unitlogic.gameObject.transform.position)/times;
    }

    public void Finish()
    {
        this.bfinish = true;
    }

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        // Returns false whatever the incoming state is.
        return false;
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        // Returns true for every other state.
        return true;
    }

    public override void EnterState()
    {
        unitlogic.ToggleAllSkills(false);
        unitlogic.BreakSkillPrepare(true);
        helper = HelperObjectPool.instance.GetObject("PortalMan");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer);
        helper.transform.localPosition = new Vector3(5.0f, -16.0f,-20.0f);
        unitlogic.FreezeUnitMove(true);
        unitlogic.FlyFinish();
        // Posts "OnPortal" with the unit as sender once the setup above is done.
        NotificationCenter.PostNotification(unitlogic, "OnPortal");
    }

    public override void LeaveState()
    {
        unitlogic.ToggleAllSkills(true);
        HelperObjectPool.instance.RecycleObject("PortalMan",helper);
        unitlogic.FreezeUnitMove(false);
    }
}
