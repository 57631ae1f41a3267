/*
 * Keeps speed boosts off a unit while active. It refuses speed-raising value changes, HitBack, and
 * speed-up effects, and flags those plus several control states for removal. Like the slow-down
 * ban, it recomputes speed and calls ChangeSpeedLevelTrail(false) on entry and exit.
 */
using System;

public class UnitStateForbiddenSpeedUp : UnitStateBase
{
    public UnitStateForbiddenSpeedUp()
        : base()
    {

    }

    /// <summary>
    /// Refuses SpeedUpRatio and Accelerate value changes, any HitBack state, and Speedup or
    /// Speedbuff-prefixed effects; all other states may enter.
    /// </summary>
    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)(otherstate)).valuetype == UnitStateChangeValue.ValueType.SpeedUpRatio
              || ((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.Accelerate)
                return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.HitBack)
        {
            return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            // StartsWith catches Speedbuff and each Speedbuff_ variant, e.g. "Speedbuff_mihua",
            // but not "Speedup", so that one is tested separately.
            if (((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.Speedup
                || ((UnitStateEffect)otherstate).effect.ToString().StartsWith(UnitStateEffect.EffectType.Speedbuff.ToString()))
                return false;
        }
        return true;
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)(otherstate)).valuetype == UnitStateChangeValue.ValueType.SpeedUpRatio
              || ((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.Accelerate)
                return true;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.HitBack)
        {
            return true;
        }

        if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            if (((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.Speedup
                || ((UnitStateEffect)otherstate).effect.ToString().StartsWith(UnitStateEffect.EffectType.Speedbuff.ToString()))
                return true;
        }

        // Stun, ForbiddenSpeedUp, BombTrap and Sleep are flagged for removal even though
        // CanEnterOtherState does not refuse them.
        if (otherstate.type == UnitStateFactory.UnitStateID.Stun
            || otherstate.type == UnitStateFactory.UnitStateID.ForbiddenSpeedUp
            || otherstate.type == UnitStateFactory.UnitStateID.BombTrap
            || otherstate.type == UnitStateFactory.UnitStateID.Sleep)
            return true;

        return false;
    }

    public override void EnterState()
    {
        unitlogic.CalSpeedX();
        unitlogic.ChangeSpeedLevelTrail(false);
    }

    public override void LeaveState()
    {
        unitlogic.CalSpeedX();
        unitlogic.ChangeSpeedLevelTrail(false);
    }
}
