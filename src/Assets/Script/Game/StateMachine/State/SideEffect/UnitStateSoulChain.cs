/*
 * Holds a link to another unit and a use counter that starts at zero on entry and drops on each
 * UseOnce. Update does not call the base.
 */
using UnityEngine;

public class UnitStateSoulChain : UnitStateBase
{
    public UnitLogic otherplayer;

    /// <summary>
    /// Left empty, so the base per-frame update is skipped.
    /// </summary>
    public override void Update(float deltatime)
    {
    }

    public override void EnterState()
    {
        totalcount = 0;
    }

    public void UseOnce()
    {
        totalcount--;
    }

    public override void LeaveState()
    {
    }
}
