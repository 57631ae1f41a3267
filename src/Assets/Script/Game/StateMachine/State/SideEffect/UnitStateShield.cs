/*
 * Shows a pooled "Shield" effect on the unit while the state is active. UseOnce spends one charge
 * of totalcount and plays a one second hit effect. It also takes over recycling the shield object,
 * so LeaveState skips the recycle while that timer is pending.
 */
using UnityEngine;

public class UnitStateShield : UnitStateBase
{
    private GameObject helper;
    /// <summary>
    /// True between a UseOnce call and its one second callback. While it is set, LeaveState leaves
    /// the shield object to that callback.
    /// </summary>
    private bool delayRecycle = false;

    public override void EnterState()
    {
        helper = HelperObjectPool.instance.GetObject("Shield");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer);
        helper.transform.localPosition = new Vector3(0.0f, 4.0f, 0.0f);
    }

    public override void UpdatePosition(Vector3 delta)
    {
        // Shifts the effect by the same delta as the unit, so it keeps its place relative to the
        // container.
        helper.transform.localPosition += delta;
    }

    public override void LeaveState()
    {
        if (!delayRecycle)
        {
            HelperObjectPool.instance.RecycleObject("Shield",helper);
        }
    }

    public void UseOnce()
    {
        totalcount--;
        delayRecycle = true;
        GameObject hiteffect = HelperObjectPool.instance.GetObject("Shield_Hit");
        GameObject_Hierarchy.ChangeParent(hiteffect, unitlogic.effectContainer);
        hiteffect.transform.localPosition = new Vector3(0.0f, 8.0f, -20.0f);
        // Both pooled objects return after one second, even if the state has already been left.
        DelayExecute.Perform(1.0f, () =>
        {
            HelperObjectPool.instance.RecycleObject("Shield_Hit",hiteffect);
            HelperObjectPool.instance.RecycleObject("Shield",helper);
            delayRecycle = false;
        });
    }
}
