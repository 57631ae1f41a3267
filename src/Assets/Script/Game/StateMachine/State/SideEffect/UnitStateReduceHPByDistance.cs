/*
 * Drains HP in proportion to how far the unit moves along x. Every half second the distance
 * covered since the previous tick is multiplied by value and applied as damage credited to origin.
 * While active, the sprite pulses between white and red, and a Bloodlust effect state of the same
 * duration is added.
 */
using System;
using UnityEngine;

public class UnitStateReduceHPByDistance : UnitStateBase
{
    /// <summary>
    /// The x position at the previous damage tick, or at entry before the first tick.
    /// </summary>
    private float prepos;
    private TweenColor alpha;
    private float baseTime = 0.0f;

    public UnitLogic origin;
    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        baseTime += deltatime;
        // The timer is reset to zero instead of having 0.5 subtracted, so any time past 0.5 is
        // dropped. For example, moving 40 units with value 0.5 deals 20 HP.
        if (baseTime >= 0.5f)
        {
            float currentpos = unitlogic.transform.position.x;
            unitlogic.ReduceHP(Mathf.Abs(currentpos - prepos) * value,origin);
            prepos = currentpos;
            baseTime = 0.0f;
        }
    }

    public override void EnterState()
    {
        prepos = unitlogic.transform.position.x;
        alpha = unitlogic.GetSpriteAnimation().gameObject.AddComponent<TweenColor>();
        alpha.style = UITweener.Style.PingPong;
        alpha.from = Color.white;
        alpha.to = Color.red;
        // A 0.06 second ping-pong gives a fast flicker; LeaveState destroys this component.
        alpha.duration = 0.06f;

        UnitStateEffect unitstateeffect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
        unitstateeffect.effect = UnitStateEffect.EffectType.Bloodlust;
        unitstateeffect.lasttime = lasttime;
        unitlogic.AddState(unitstateeffect);
    }

    public override void LeaveState()
    {
        // If the unit is invisible, that state restores the look. Otherwise the material color is
        // reset to white, because the removed tween may have stopped partway to red.
        UnitStateInvisible stateinvisible = unitlogic.HasState(UnitStateFactory.UnitStateID.Invisible) as UnitStateInvisible;
        if (stateinvisible != null)
        {
            stateinvisible.SetVisible();
        }
        else
            unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = Color.white;
        this.baseTime = 0.0f;
        UnityEngine.Object.Destroy(this.alpha);
    }
}
