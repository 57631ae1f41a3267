/*
 * A fixed-speed state, so horizontal speed is recomputed on entry and exit, that refuses Stun,
 * Paralyze and Sleep and accepts every other state type.
 */
using UnityEngine;

public class UnitStateElasticJump : UnitStateFixSpeed
{
    public UnitStateElasticJump()
        : base()
    {

    }

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.Stun)
        {
            return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Paralyze)
        {
            return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Sleep)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reports unfinished on every check, so it does not end by itself.
    /// </summary>
    public override bool IsFinished()
    {
        return false;
    }

}
