/*
 * Holds a unit "eaten": skills are off, magnet is removed, the portrait is hidden, movement is
 * frozen and bInCorpseFlower is set, while HP drains through the inherited timed tick. This
 * EnterState does not call the base, so no red tint tween is made, and LeaveState does not call
 * the base either. On leaving, finishcallback runs at once. After spittime seconds the unit
 * reappears at target, scales back up and is given an upward jump speed.
 */
using System;
using UnityEngine;

public class UnitStateReduceHPByEating : UnitStateReduceHPByTime
{
	/// <summary>
	/// Invoked at the very start of LeaveState, before the spittime delay.
	/// </summary>
	public Action finishcallback;
    /// <summary>
    /// Seconds between leaving the state and the unit reappearing.
    /// </summary>
    public float spittime;
    /// <summary>
    /// World position the unit is moved to when it reappears.
    /// </summary>
    public Vector3 target;

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        // Only Immune and None_Normal_Or_InvalidState get true; every other type gets false.
        if (otherstate.type == UnitStateFactory.UnitStateID.Immune)
        {
            return true;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.None_Normal_Or_InvalidState)
        {
            return true;
        }
        return false;
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        // Shield is the only type that gets false; all others get true.
        if (otherstate.type == UnitStateFactory.UnitStateID.Shield)
        {
            return false;
        }
        return true;
    }

    public override void EnterState()
    {
        this.unitlogic.ToggleAllSkills(false);
        this.unitlogic.BreakSkillPrepare(false);
        this.unitlogic.RemoveMagnet();
        this.unitlogic.bInCorpseFlower = true;
        this.unitlogic.ShowUnitProtrait(false);
        this.unitlogic.FreezeUnitMove(true);
    }

    public override void LeaveState()
    {
        this.baseTime = 0f;
        this.finishcallback();
        DelayExecute.Perform(this.spittime, delegate
        {
            this.unitlogic.bInCorpseFlower = false;
            this.unitlogic.ShowUnitProtrait(true);
            // A unit that died while eaten gets its flag and portrait restored, but its skills and
            // movement stay disabled.
            if (this.unitlogic.bInDeath)
            {
                return;
            }
            this.unitlogic.ToggleAllSkills(true);
            this.unitlogic.FreezeUnitMove(false);
            GameObject gameObject = GameObjectVisitor.FindChild(this.unitlogic.gameObject, this.unitlogic.characteranimation);
            Vector3 localScale = gameObject.transform.localScale;
            // The pop-in starts at 30% of the current x scale on both axes. For example, an x
            // scale of 2 gives a start of (0.6, 0.6, 1) that grows back to the stored scale in 0.3
            // seconds.
            float num = localScale.x * 0.3f;
            TweenScale ts = gameObject.AddComponent<TweenScale>();
            ts.from = new Vector3(num, num, 1f);
            ts.to = localScale;
            ts.duration = 0.3f;
            ts.PlayForward();
            // The tween removes itself from the object once it finishes, so a later eat adds a
            // fresh one.
            EventDelegate eventDelegate = new EventDelegate(delegate
            {
                UnityEngine.Object.Destroy(ts);
            });
            ts.onFinished.Add(eventDelegate);
            this.unitlogic.transform.position = this.target;
            // Sets the vertical speed to the unit's jumpspeed so it lands again after being placed
            // at target.
            this.unitlogic.speed.y = this.unitlogic.jumpspeed;
        });
    }
}
