/*
 * A unit state that adds no behaviour to UnitStateBase.
 */
using UnityEngine;

public class UnitStateLightingStoke : UnitStateBase {

    public UnitStateLightingStoke()
    {

    }

}
