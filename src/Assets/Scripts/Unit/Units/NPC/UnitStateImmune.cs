/*
 * An immunity state in three kinds, chosen through immunetype before EnterState. Normal shows the
 * pooled "Immune" and "Immune_Attack" effects, Rush sets unitlogic.bInRush, and None adds neither.
 * Every kind posts "OnImmune" with the unit as sender. CanEnterOtherState lets through only listed
 * beneficial or neutral states; NeedRemoveOtherState removes any state that is not on a nearly
 * matching list. Differences between the lists: CanEnter also admits ZoomIn, a longer Immune and
 * Camel or Crab animals. NeedRemove also spares ReduceHPByEating. A ChangeToAnimal or ZoomIn state
 * that gets through is still reported for removal.
 */
using UnityEngine;

public class UnitStateImmune : UnitStateBase {

    public enum ImmuneType{
        Normal,
        Rush,
        None
    }

    /// <summary>
    /// Read by both filter methods, so it also affects which Forbidden states pass, not only the
    /// visuals.
    /// </summary>
    public ImmuneType immunetype;
    GameObject helper;
    GameObject attackeffect;

    public UnitStateImmune()
	{

    }

    /// <summary>
    /// Only listed states return true; every other state, and any ChangeValue or Effect state
    /// outside its listed subtypes, falls through to false.
    /// </summary>
    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SpeedUpRatio)
            {
                return true;
            }
            // ReduceHP passes only when its skillid is 2; any other skillid falls through to
            // false.
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.ReduceHP && ((UnitStateChangeValue)otherstate).skillid == 2)
            {
                return true;
            }
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.Accelerate)
            {
                return true;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            UnitStateEffect.EffectType etype = ((UnitStateEffect)otherstate).effect;
            if (etype == UnitStateEffect.EffectType.NormalSkill
                || etype == UnitStateEffect.EffectType.Speedup 
                || etype == UnitStateEffect.EffectType.Flywing 
                || etype == UnitStateEffect.EffectType.HPBuff
                || etype == UnitStateEffect.EffectType.Teleport
                || etype == UnitStateEffect.EffectType.TransformPosition
                || etype.ToString().StartsWith(UnitStateEffect.EffectType.Speedbuff.ToString()))
            {
                return true;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.Shield
            || (otherstate.type == UnitStateFactory.UnitStateID.Immune && otherstate.lasttime > lasttime)
            || otherstate.type == UnitStateFactory.UnitStateID.DragonFly
            || otherstate.type == UnitStateFactory.UnitStateID.ChangeToToy
            || otherstate.type == UnitStateFactory.UnitStateID.Invisible
            || otherstate.type == UnitStateFactory.UnitStateID.HitBack
            || otherstate.type == UnitStateFactory.UnitStateID.SpeedbuffThunder
            || otherstate.type == UnitStateFactory.UnitStateID.Portal
            || otherstate.type == UnitStateFactory.UnitStateID.ElasticJump
            || otherstate.type == UnitStateFactory.UnitStateID.ZoomIn
            || otherstate.type == UnitStateFactory.UnitStateID.CollisionShield
            || otherstate.type == UnitStateFactory.UnitStateID.SongOfTheSiren
           )
        {
            return true;
        }
        else if(otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
        {
            UnitStateFixSpeedChange.ChangeType changetype = ((UnitStateFixSpeedChange)otherstate).changeType;
            if (changetype == UnitStateFixSpeedChange.ChangeType.SpeedUp)
            {
                return true;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.ChangeToAnimal)
        {
            UnitStateChangeToAnimal.AnimalType animaltype = ((UnitStateChangeToAnimal)otherstate).animaltype;
            if (animaltype == UnitStateChangeToAnimal.AnimalType.Camel || animaltype == UnitStateChangeToAnimal.AnimalType.Crab)
            {
                return true;
            }
        }
        else if (immunetype == ImmuneType.Rush)
        {
            if (otherstate.type == UnitStateFactory.UnitStateID.ForbiddenJump
                || otherstate.type == UnitStateFactory.UnitStateID.ForbiddenFly
                || otherstate.type == UnitStateFactory.UnitStateID.ForbiddenUseSkill
               )
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns false to keep a state and true to remove it. The tests mirror CanEnterOtherState,
    /// but the default is reversed: any state not kept here is removed.
    /// </summary>
    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
        {
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.SpeedUpRatio)
            {
                return false;
            }
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.ReduceHP && ((UnitStateChangeValue)otherstate).skillid == 2)
            {
                return false;
            }
            if (((UnitStateChangeValue)otherstate).valuetype == UnitStateChangeValue.ValueType.Accelerate)
            {
                return false;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            UnitStateEffect.EffectType etype = ((UnitStateEffect)otherstate).effect;
            if (etype == UnitStateEffect.EffectType.NormalSkill
                || etype == UnitStateEffect.EffectType.Speedup 
                || etype == UnitStateEffect.EffectType.Flywing 
                || etype == UnitStateEffect.EffectType.HPBuff
                || etype == UnitStateEffect.EffectType.Teleport
                || etype == UnitStateEffect.EffectType.TransformPosition
                || etype.ToString().StartsWith(UnitStateEffect.EffectType.Speedbuff.ToString()) 
               )
            {
                return false;
            }
        }
        else if (otherstate.type == UnitStateFactory.UnitStateID.Shield
            || otherstate.type == UnitStateFactory.UnitStateID.DragonFly
            || otherstate.type == UnitStateFactory.UnitStateID.ChangeToToy
            || otherstate.type == UnitStateFactory.UnitStateID.Invisible
            || otherstate.type == UnitStateFactory.UnitStateID.HitBack
            || otherstate.type == UnitStateFactory.UnitStateID.SpeedbuffThunder
            || otherstate.type == UnitStateFactory.UnitStateID.Portal
            || otherstate.type == UnitStateFactory.UnitStateID.ReduceHPByEating
            || otherstate.type == UnitStateFactory.UnitStateID.ElasticJump
            || otherstate.type == UnitStateFactory.UnitStateID.CollisionShield
            || otherstate.type == UnitStateFactory.UnitStateID.SongOfTheSiren
           )
        {
            return false;
        }
        else if(otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
        {
            UnitStateFixSpeedChange.ChangeType changetype = ((UnitStateFixSpeedChange)otherstate).changeType;
            if (changetype == UnitStateFixSpeedChange.ChangeType.SpeedUp)
            {
                return false;
            }

        }
        else if (immunetype == ImmuneType.Rush)
        {
             if (otherstate.type == UnitStateFactory.UnitStateID.ForbiddenJump
                || otherstate.type == UnitStateFactory.UnitStateID.ForbiddenFly
                || otherstate.type == UnitStateFactory.UnitStateID.ForbiddenUseSkill
               )
             {
                return false;
             }
        }
        return true;
    }

    public override void EnterState()
    {
        if (immunetype == ImmuneType.Normal)
        {
            helper = HelperObjectPool.instance.GetObject("Immune");
            GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);

            helper.transform.localPosition = new Vector3(2,7,0);

            attackeffect = HelperObjectPool.instance.GetObject("Immune_Attack");
            GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer , false);
            attackeffect.transform.localPosition = new Vector3(-1,8.5f,-20);
        }else if(immunetype == ImmuneType.Rush){
            unitlogic.bInRush = true;
        }

        // Posted for every kind, including None, after the kind-specific setup.
        NotificationCenter.PostNotification(unitlogic, "OnImmune");
    }

    public override void LeaveState()
    {
        // Each kind undoes only what EnterState did for that kind; None has nothing to undo.
        if (immunetype == ImmuneType.Normal)
        {
            HelperObjectPool.instance.RecycleObject("Immune", helper);
            HelperObjectPool.instance.RecycleObject("Immune_Attack", attackeffect);
        }
        else if (immunetype == ImmuneType.Rush)
        {
            unitlogic.bInRush = false;
        }
    }
}
