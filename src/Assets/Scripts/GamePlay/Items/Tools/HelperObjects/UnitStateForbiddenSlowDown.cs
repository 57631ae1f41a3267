/*
 * Keeps slow-down off a unit while active. It refuses SlowDownRatio value changes and SlowDown_Hit
 * effects and flags those for removal. On entry and on exit it recomputes speed and calls
 * ChangeSpeedLevelTrail(false).
 */
using System;

public class UnitStateForbiddenSlowDown : UnitStateBase
{
    public UnitStateForbiddenSlowDown()
        : base()
    {

    }

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SlowDownRatio)
                return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            if (((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.SlowDown_Hit)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Matches CanEnterOtherState, and also flags another ForbiddenSlowDown state, which
    /// CanEnterOtherState does not refuse.
    /// </summary>
    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SlowDownRatio)
                return true;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            if (((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.SlowDown_Hit)
                return true;
        }

        if (otherstate.type == UnitStateFactory.UnitStateID.ForbiddenSlowDown)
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
