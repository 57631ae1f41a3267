/*
 * Knocks a unit back. EnterState attaches a pooled "HitBack" marker with its particle child hidden
 * and raises speedupratio by value, never below 1. After one second, if the state is still
 * present, it shows the particles and tints the unit red. LeaveState reverses all of this. The
 * state blocks and removes slow-down value changes, SlowDown_Hit effects and Paralyze, and also
 * removes a previous HitBack.
 */
using UnityEngine;

public class UnitStateHitBack : UnitStateBase
{
    GameObject helper;

    public UnitStateHitBack()
    {

    }

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        // Slow-downs and paralysis cannot be entered alongside knockback.
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue && ((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SlowDownRatio)
        {
            return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect && ((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.SlowDown_Hit)
        {
            return false;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Paralyze)
        {
            return false;
        }

        return true;
    }
    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue && ((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SlowDownRatio)
        {
            return true;
        }
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect && ((UnitStateEffect)otherstate).effect == UnitStateEffect.EffectType.SlowDown_Hit)
        {
            return true;
        }
        // An older HitBack is removed, so knockbacks do not stack.
        if (otherstate.type == UnitStateFactory.UnitStateID.Paralyze || otherstate.type == UnitStateFactory.UnitStateID.HitBack)
        {
            return true;
        }

        return false;
    }

    public override void EnterState()
    {
        // 加击退圈
        helper = HelperObjectPool.instance.GetObject("HitBack");
        GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);
        helper.transform.localPosition = new Vector3(10, 20, -20);
        GameObject ps = GameObjectVisitor.FindChild(helper, "HitBack_ps");
        ps.SetActive(false);

        // The HasState check keeps the tint and particles from appearing if the state was already
        // left within the one-second delay.
        DelayExecute.Perform(1f, ()=>{
            if (unitlogic.HasState(UnitStateFactory.UnitStateID.HitBack) != null)
            {
                ps.SetActive(true);
                unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = new Color(1f,124/255f,124/255f,1f);
            }
        });


        // Example: with speedupratio 1 and value 0.5 the ratio becomes 1.5, and LeaveState takes
        // it back to 1. CalSpeedX must follow each change so the new ratio applies to speed.
        unitlogic.speedupratio = Mathf.Max(unitlogic.speedupratio + value,1f);
        unitlogic.CalSpeedX();
    }

    public override void LeaveState()
    {
        HelperObjectPool.instance.RecycleObject("HitBack", helper);
        unitlogic.GetSpriteAnimation().gameObject.renderer.material.color = Color.white;
        unitlogic.speedupratio = Mathf.Max(unitlogic.speedupratio - value,1f);
        unitlogic.CalSpeedX();
    }
}
