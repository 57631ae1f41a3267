/*
 * Disables a unit under one of four looks chosen by effect: skills are off, preparation is broken,
 * movement is frozen and a pooled effect is shown. The enum name is both the pool key and the
 * branch selector, so EnterState and LeaveState must see the same effect. StoneChange also hides
 * the portrait and shows only the stone animation that matches the character. UpdatePosition and
 * HideEffect treat it apart from the others.
 */
using System;
using UnityEngine;

public class UnitStateStun : UnitStateForbiddenSpeedUp
{
    /// <summary>
    /// Also the pool key through ToString(). Changing it while the state is active would recycle
    /// under a different key than the one fetched.
    /// </summary>
    public EffectType effect;

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        // Re-disables skills every frame so nothing can turn them back on during the stun.
        unitlogic.ToggleAllSkills(false);
    }

    public override void EnterState()
    {
        unitlogic.ToggleAllSkills(false);
        unitlogic.BreakSkillPrepare(false);
        helperObj = HelperObjectPool.instance.GetObject(effect.ToString());
        GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer);
        if (effect == EffectType.Stun)
        {
            helperObj.transform.localPosition = new Vector3(3.0f, 24.0f, -20.0f);
            helperObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        }
        else if (effect == EffectType.Freeze)
        {
            helperObj.transform.localPosition = new Vector3(2.0f, 9.0f, -20.0f);
            helperObj.transform.localScale = Vector3.one;
            UnitStateChangeToAnimal unitstate = (UnitStateChangeToAnimal)unitlogic.HasState(UnitStateFactory.UnitStateID.ChangeToAnimal);
            if (unitstate != null)
            {
                // A transformed unit gets the effect shifted by that state's effectdelta.
                helperObj.transform.localPosition += unitstate.effectdelta;
            }
        }
        else if (effect == EffectType.StoneChange)
        {
            // The portrait is hidden with this state passed in, and LeaveState shows it again the
            // same way.
            unitlogic.ShowUnitProtrait(false,this);
            helperObj.transform.localPosition = new Vector3(2.0f, 7.0f, 0.0f);
            helperObj.transform.localScale = Vector3.one;
            string realanimationname = unitlogic.characteranimation;
            // Any name starting with "tian" or "skygirl" is reduced to that base name. For
            // example, "skygirl2" becomes "skygirl", so a child whose name ends in "skygirl" is
            // the one kept active.
            if (realanimationname.StartsWith("tian"))
            {
                realanimationname = "tiantian";
            }
            if (realanimationname.StartsWith("skygirl"))
            {
                realanimationname = "skygirl";
            }
            GameObjectVisitor.VisitChildren(helperObj, (go) =>
            {
                var animationname = go.name;
                // Children ending in the character name or in "normal" are enabled and started;
                // all others are disabled.
                if (animationname.EndsWith(realanimationname) || animationname.EndsWith("normal"))
                {
                    go.SetActive(true);
                    var anim = go.GetComponent<EffectAnimationObject>();
                    anim.StartAnimation();
                }
                else
                {
                    go.SetActive(false);
                }
            }, 0);
        }
        else if(effect == EffectType.SeeStun)
        {
            helperObj.transform.localPosition = new Vector3(10.0f,19.0f,-20.0f);
            helperObj.transform.localScale = Vector3.one;
            GameObject hiteffect = HelperObjectPool.instance.GetObject("SeeStun_Hit");
            GameObject_Hierarchy.ChangeParent(hiteffect, unitlogic.effectContainer);
            hiteffect.transform.localPosition = new Vector3(0.0f, -10.0f, 20.0f);
            // The extra hit effect is recycled after two seconds, separate from the main effect.
            DelayExecute.Perform(2.0f, () =>
            {
                 HelperObjectPool.instance.RecycleObject("SeeStun_Hit",hiteffect);
            });
        }
        unitlogic.FreezeUnitMove(true);
    }

    public override void UpdatePosition(Vector3 delta)
    {
        // The stone effect does not follow position deltas; the other effects move by delta.
        if (effect == EffectType.StoneChange)
        {
            return;
        }
        helperObj.transform.localPosition += delta;
    }

    public override void HideEffect()
    {
        if (effect == EffectType.StoneChange)
        {
            // For StoneChange this calls HideAllEffects with the stone object instead of the base
            // HideEffect.
            unitlogic.HideAllEffects(helperObj);
        }
        else
        {
            base.HideEffect();
        }
    }

    public override void LeaveState()
    {
        unitlogic.ToggleAllSkills(true);
        if (effect == EffectType.StoneChange)
        {
            // Shows the portrait again, matching the hide done on entry for StoneChange.
            unitlogic.ShowUnitProtrait(true,this);
        }
        HelperObjectPool.instance.RecycleObject(effect.ToString(),helperObj);
        unitlogic.CalSpeedX();
        unitlogic.StartAnimation();
        unitlogic.FreezeUnitMove(false);
    }

    //  眩晕，冰冻，石化
    public enum EffectType
    {
        Stun,
        Freeze,
        StoneChange,
        SeeStun,
    }
}
