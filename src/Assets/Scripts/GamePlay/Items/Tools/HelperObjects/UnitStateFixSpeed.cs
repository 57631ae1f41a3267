/*
 * Calls CalSpeedX on entering and leaving, so the unit's horizontal speed is recomputed at both
 * edges of the state; Update only defers to the base.
 */
using UnityEngine;

public class UnitStateFixSpeed : UnitStateBase
{
    public UnitStateFixSpeed()
        : base()
    {

    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
    }

    public override void EnterState()
    {
        unitlogic.CalSpeedX();
    }

    public override void LeaveState()
    {
        unitlogic.CalSpeedX();
    }
}
