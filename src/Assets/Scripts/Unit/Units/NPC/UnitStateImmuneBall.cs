/*
 * Shows a pooled "ImmuneBall" effect with no time limit; UseOnce spends one charge by decrementing
 * totalcount.
 */
using UnityEngine;

public class UnitStateImmuneBall : UnitStateBase
{
    GameObject helper;

    public UnitStateImmuneBall()
    {
    }

    public override void EnterState()
    {
        // An infinite lasttime means duration never runs out; only the charge count can run down.
        lasttime = Mathf.Infinity;
        helper = HelperObjectPool.instance.GetObject("ImmuneBall");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);

        helper.transform.localPosition = new Vector3(4,7,0);
    }

    public override void LeaveState()
    {
        HelperObjectPool.instance.RecycleObject("ImmuneBall", helper);
    }

    public void UseOnce()
    {
        totalcount--;
    }
}
