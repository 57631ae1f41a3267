/*
 * Turns the unit translucent grey, shows a pooled "Invisible_Hit" marker and adds value to
 * speeddownratio, floored at 0; LeaveState undoes all three. It inherits UnitStateImmune's
 * CanEnterOtherState, and immunetype defaults to Normal, but it removes only another Invisible.
 */
using UnityEngine;

public class UnitStateInvisible : UnitStateImmune
{
    Color oldcolor;
    GameObject helper;

    public UnitStateInvisible()
    {
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.Invisible)
        {
            return true;
        }
        return false;
    }

    public override void EnterState()
    {
         unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = new Color(0.7f, 0.7f, 0.7f, 0.55f);
        helper = HelperObjectPool.instance.GetObject("Invisible_Hit");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);
        helper.transform.localPosition = new Vector3(0, 8, -20);

        unitlogic.speeddownratio = Mathf.Max(unitlogic.speeddownratio + value,0f);
        unitlogic.CalSpeedX();
    }

    /// <summary>
    /// Sets the same translucent tint that EnterState sets.
    /// </summary>
    public void SetVisible()
    {
        unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = new Color(0.7f, 0.7f, 0.7f, 0.55f);
    }

    public override void LeaveState()
    {
        unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = Color.white;
        HelperObjectPool.instance.RecycleObject("Invisible_Hit", helper);
        unitlogic.speeddownratio = Mathf.Max(unitlogic.speeddownratio - value,0f);
        unitlogic.CalSpeedX();
    }

}
