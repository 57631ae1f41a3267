/*
 * Enlarges a unit to zoom scale, disables its skills, adds 50 to originspeedvalue and pulses a
 * tint that speeds up over time. Only jump-type states and None_Normal_Or_InvalidState are
 * accepted while active. LeaveState reverses the speed bonus and resets the scale to one and the
 * tint to white.
 */
using System;
using UnityEngine;

public class UnitStateZoomIn : UnitStateBase
{
    /// <summary>
    /// Uniform x and y scale applied on entry.
    /// </summary>
    public float zoom;
    private GameObject helper;
    private TweenColor tweencolor;
    /// <summary>
    /// Time since the last pulse speed-up.
    /// </summary>
    private float basetime = 0.0f;

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        // Accepts None_Normal_Or_InvalidState, FixSpeedChange of type Jump, and ElasticJump; all
        // other states get false.
        if (otherstate.type == UnitStateFactory.UnitStateID.None_Normal_Or_InvalidState)
        {
            return true;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
        {
            UnitStateFixSpeedChange unitfixspeed = (UnitStateFixSpeedChange)otherstate;
            if (unitfixspeed.changeType == UnitStateFixSpeedChange.ChangeType.Jump)
            {
                return true;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.ElasticJump)
        {
            return true;
        }
        return false;
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        // The same jump states are kept; every other state gets true.
        if (otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
        {
            UnitStateFixSpeedChange unitfixspeed = (UnitStateFixSpeedChange)otherstate;
            if (unitfixspeed.changeType == UnitStateFixSpeedChange.ChangeType.Jump)
            {
                return false;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.ElasticJump)
        {
            return false;
        }
        return true;
    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        basetime += deltatime;
        if (tweencolor == null)
        {
            return;
        }

        // Each time a full duration passes, the pulse gets 0.05 seconds shorter, with a floor of
        // 0.1. For example, 0.5, 0.45, 0.4 and so on reach 0.1 after eight steps.
        if (basetime >= tweencolor.duration)
        {
            float newduration = Mathf.Max(-0.05f + tweencolor.duration,0.1f);
            tweencolor.duration = newduration;
            basetime = 0.0f;
        }
    }

    public override void EnterState()
    {
        unitlogic.ToggleAllSkills(false);
        unitlogic.transform.localScale = new Vector3(zoom,zoom,1.0f);
        // The +50 here is matched by -50 in LeaveState. The origin speed is recalculated before
        // the current speed.
        unitlogic.originspeedvalue += 50;
        unitlogic.CalOriginSpeedX();
        unitlogic.CalSpeedX();
        unitlogic.BreakSkillPrepare(true);

        helper = HelperObjectPool.instance.GetObject("ZoomIn_Hit");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer);
        helper.transform.localPosition = new Vector3(0.0f, 8.0f, -20.0f);

        var targetanimaton = unitlogic.GetSpriteAnimation().gameObject;
        tweencolor = targetanimaton.AddComponent<TweenColor>();
        tweencolor.from = Color.white;
        // The tint target has alpha 0.78, so the sprite also turns partly transparent at each
        // peak.
        tweencolor.to = new Color(1.0f, 0.24705882f, 0.1764706f, 0.78039217f);
        tweencolor.duration = 0.5f;
        tweencolor.style = UITweener.Style.PingPong;
        tweencolor.PlayForward();
    }

    public override void LeaveState()
    {
        unitlogic.ToggleAllSkills(true);
        // Scale is reset to one, not to whatever it was before entry.
        unitlogic.transform.localScale = Vector3.one;
        unitlogic.originspeedvalue -= 50;
        unitlogic.CalOriginSpeedX();
        unitlogic.CalSpeedX();

        HelperObjectPool.instance.RecycleObject("ZoomIn_Hit", helper);
        var targetanimaton = unitlogic.GetSpriteAnimation().gameObject;
        // The material is forced back to white, since destroying the tween mid-pulse could leave
        // it tinted.
        targetanimaton.renderer.material.color = Color.white;
        UnityEngine.Object.Destroy(tweencolor);

        basetime = 0.0f;
    }
}
