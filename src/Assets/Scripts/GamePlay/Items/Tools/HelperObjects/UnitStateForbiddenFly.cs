/*
 * Sets effectname to "Forbiddenfly" before calling base.EnterState, then moves the helper to (-28,
 * 8, -10) at unit scale when bshow is set.
 */
using UnityEngine;

public class UnitStateForbiddenFly : UnitStateOnceEffect
{

    public bool fromAnimal;

    public UnitStateForbiddenFly()
        : base()
    {

    }

    public override void EnterState()
    {
        effectname = "Forbiddenfly";
        base.EnterState();
        if (bshow)
        {
            helper.transform.localPosition = new Vector3(-28, 8, -10);
            helper.transform.localScale = Vector3.one;
        }
    }
}
