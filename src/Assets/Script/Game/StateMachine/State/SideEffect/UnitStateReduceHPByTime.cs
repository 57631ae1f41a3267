/*
 * Deals a fixed amount of HP damage (value, credited to origin) about once a second while the
 * unit's sprite pulses between white and red. LeaveState clears the tint and timer; subclasses
 * read baseTime through the protected field.
 */
using System;
using UnityEngine;

public class UnitStateReduceHPByTime : UnitStateBase
{
    private TweenColor color;

    /// <summary>
    /// Seconds since the last tick. It is protected so subclasses such as the eating state can
    /// reset it.
    /// </summary>
    protected float baseTime = 0f;

    public UnitLogic origin;
    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        this.baseTime += deltatime;
        // A 0.95 second threshold, with a reset to zero on each tick, drops any overshoot each
        // time.
        if (this.baseTime >= 0.95f)
        {
            this.unitlogic.ReduceHP(this.value, this.origin);
            this.baseTime = 0f;
        }
    }

    public override void EnterState()
    {
        this.color = this.unitlogic.GetSpriteAnimation().gameObject.AddComponent<TweenColor>();
        this.color.style = UITweener.Style.PingPong;
        this.color.from = Color.white;
        this.color.to = Color.red;
        this.color.duration = 0.3f;
    }

    public override void LeaveState()
    {
        // Invisible units get their look restored by that state. Otherwise the material is forced
        // back to white, since the destroyed tween may leave it tinted.
        UnitStateInvisible unitStateInvisible = this.unitlogic.HasState(UnitStateFactory.UnitStateID.Invisible) as UnitStateInvisible;
        if (unitStateInvisible != null)
        {
            unitStateInvisible.SetVisible();
        }
        else
            this.unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = Color.white;
        this.baseTime = 0f;
        UnityEngine.Object.Destroy(this.color);
    }
}
