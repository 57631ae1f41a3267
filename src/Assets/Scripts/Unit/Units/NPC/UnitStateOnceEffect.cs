/*
 * Plays a pooled effect named by effectname once, when bshow is set. The effect is recycled either
 * by its finish callback or on LeaveState, whichever comes first. bRemove makes sure it is
 * recycled only once. effectname is not set here and must be set before EnterState.
 */
using UnityEngine;

public class UnitStateOnceEffect : UnitStateBase {

    protected GameObject helper;
    protected string effectname;
    public bool bshow = true;

    private bool bRemove = true;

	public UnitStateOnceEffect()
    {

    }

    public override void EnterState()
    {
        if (bshow)
        {
            helper = HelperObjectPool.instance.GetObject(effectname);
            GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);

            helper.GetComponent<EffectAnimationObject>().finishcallback = finishcallback;

            bRemove = false;
        }
    }


    public override void LeaveState()
    {
        finishcallback();
    }

    /// <summary>
    /// If the effect's finish callback already recycled it, the call from LeaveState skips
    /// recycling. It always resets bshow to true afterwards.
    /// </summary>
    protected void finishcallback()
    {
        if (bshow && !bRemove)
        {
            HelperObjectPool.instance.RecycleObject(effectname, helper);
        }
        bshow = true;
        bRemove = true;
    }
}
