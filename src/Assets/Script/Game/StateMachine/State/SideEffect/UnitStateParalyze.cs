/*
 * Paralyzes a unit: on entry it attaches a pooled "Paralyze" effect and freezes movement, and on
 * exit it returns the effect and restarts animation and movement. If reducespeedtime is positive,
 * exit also queues a follow-up slow. The slow and a Paralyze effect state are added 0.1 seconds
 * later and both last reducespeedtime seconds.
 */
using System;
using UnityEngine;

public class UnitStateParalyze : UnitStateBase
{
    private GameObject helper;
    /// <summary>
    /// Duration of the slow applied after the paralysis ends. The default of -1 fails the positive
    /// check in LeaveState, so no slow follows unless a caller sets this.
    /// </summary>
    public float reducespeedtime = -1.0f;
    /// <summary>
    /// Slow strength, applied negated. For example, 0.3 becomes a SlowDownRatio change of -0.3
    /// lasting reducespeedtime seconds.
    /// </summary>
    public float reducespeedratio = 1.0f;

    public override void EnterState()
    {
        helper = HelperObjectPool.instance.GetObject("Paralyze");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer);
        helper.transform.localPosition = new Vector3(0.0f, 8.0f, -20.0f);
        unitlogic.FreezeUnitMove(true);
    }

    public override void LeaveState()
    {
        // The pool key must match the "Paralyze" key used in EnterState, so the object goes back
        // to the same pool it came from.
        HelperObjectPool.instance.RecycleObject("Paralyze",helper);
        unitlogic.StartAnimation();
        unitlogic.FreezeUnitMove(false);
        if (reducespeedtime > 0.0f)
        {
            // The follow-up states are added from a delayed callback rather than directly inside
            // LeaveState.
            DelayExecute.Perform(0.1f,()=>
            {
                UnitStateChangeValue unitstatechangevalue = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
                unitstatechangevalue.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
                unitstatechangevalue.skillid = 30;
                unitstatechangevalue.value = -reducespeedratio;
                unitstatechangevalue.lasttime = reducespeedtime;
                unitlogic.AddState(unitstatechangevalue);

                UnitStateEffect unitstateeffect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
                unitstateeffect.effect = UnitStateEffect.EffectType.Paralyze;
                unitstateeffect.lasttime = reducespeedtime;
                unitlogic.AddState(unitstateeffect);
            });
        }
    }
}
