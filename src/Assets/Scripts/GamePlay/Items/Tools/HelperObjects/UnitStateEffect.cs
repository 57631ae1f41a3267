/*
 * Shows a pooled visual effect on a unit for as long as this state is active. EnterState uses the
 * enum name of effect as the pool key, takes that object from HelperObjectPool, parents it and
 * sets its local position, scale and any tweens. Most effects go under the unit's effectContainer,
 * StoneRain goes under the camera follower root and NormalSkill under the unit's own GameObject.
 * LeaveState returns the object to the pool under the same key, so it and HideEffect depend on
 * EnterState having filled helpername and helperObj first. Thunder-type effects also switch the
 * unit portrait off during the state and back on when it ends.
 */
using UnityEngine;

public class UnitStateEffect : UnitStateBase
{
    /// <summary>
    /// Each member name doubles as a pool key and, for the speed buffs, as a string prefix.
    /// EnterState looks up the helper object by ToString(), and LeaveState and
    /// UnitStateForbiddenSpeedUp test names with StartsWith("Speedbuff"). Renaming a member, or
    /// adding one that begins with Speedbuff, therefore changes which prefab loads or which rules
    /// apply to it.
    /// </summary>
    public enum EffectType
    {
        HPEffect,
        LockChain,
        LightChain,
        StoneRain,
        SpeedParticle,
        Thunder,
        ThunderBarrier_Hit,
        Flywing,
        HPBuff,
        Bloodlust,
        Bomb,
        Cast,
        Speedup,
        Speedbuff,
        Speedbuff_mihuazhu,
        Speedbuff_mihua,
        Speedbuff_meinan,
        Speedbuff_liminkao,
        Speedbuff_tiantian,
        HookFinish,
        Teleport,
        TransformPosition,
        TransformPosition_Hit,
        NormalSkill,
        PortalMan,
        DeadTouch,
        SlowDown_Hit,
        LightChain_Hit,
        EnergyPress,
        GravityTrap_Hit,
        Paralyze,
        OnFire_Hit,
        ArcaneBomb_Hit,
        DriftBomb_Hit,
        TrackBomb_Hit,
        ChampionCurse_Hit,
    }

    /// <summary>
    /// Read when EnterState runs, so it has to hold the intended value by then; left unset it is
    /// HPEffect, the first member.
    /// </summary>
    public EffectType effect;

    /// <summary>
    /// Only read by the NormalSkill case, where it is cast to SkillFactory.SkillID to build the
    /// sprite path.
    /// </summary>
    public int skillid;

    /// <summary>
    /// Pool key captured on entry; LeaveState recycles under this name, so the object goes back
    /// under the key it was taken with even if the public effect field changes later.
    /// </summary>
    private string helpername;

    /// <summary>
    /// Local z values for the helper: each case uses either up (-20) or multi (0) as its z
    /// coordinate, and both are reset on every EnterState.
    /// </summary>
    int up;
    int multi;

    public UnitStateEffect()
        : base()
    {

    }

    /// <summary>
    /// Flags another Effect state for removal only when it shows the same EffectType, so a second
    /// HPEffect flags an earlier HPEffect, while a Bomb and a Thunder effect are not flagged
    /// against each other. The cast relies on type Effect meaning the object is a UnitStateEffect.
    /// </summary>
    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        if (otherstate.type == UnitStateFactory.UnitStateID.Effect)
        {
            if (((UnitStateEffect)otherstate).effect == this.effect)
                return true;
        }
        return false;
    }

    public override void EnterState()
    {
        // For example, effect Speedbuff_meinan gives the key "Speedbuff_meinan", which is both the
        // pool name used here and the one LeaveState recycles under.
        helpername = effect.ToString();
        up = -20;
        multi = 0;
        switch (effect)
        {
            // Parented to the level's camera follower root rather than the unit, so it does not
            // follow the unit's transform.
            case EffectType.StoneRain:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, LevelManager.instance.camerafollowerroot, false);
                helperObj.transform.localPosition = new Vector3(-6, 0, up);
                break;
            case EffectType.SpeedParticle:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(1, 6, up);
                break;
            // The position tween is re-enabled, reset and played forward and the color tween
            // restarted, so a reused pooled object replays from the start instead of keeping its
            // tweens' last state.
            case EffectType.HPEffect:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-6, 6, up);

                TweenPosition tws = helperObj.GetComponent<TweenPosition>();
                tws.enabled = true;
                tws.ResetToBeginning();
                tws.PlayForward();
                TweenSpriteColor twss = helperObj.GetComponent<TweenSpriteColor>();
                twss.Restart();
                break;
            case EffectType.HPBuff:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 12, multi);
                break;
            // Scale is set to one explicitly instead of relying on the pooled object's last scale;
            // the chain then plays its Start animation.
            case EffectType.LockChain:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(8, 19, up);
                helperObj.transform.localScale = Vector3.one;
                helperObj.GetComponent<LockChainAnimationObject>().PlayAnimation(LockChainAnimationObject.AniType.Start);
                break;
            case EffectType.LightChain:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-6, 6, up);
                helperObj.transform.localScale = Vector3.one;
                break;
            // Switches the unit portrait off with ShowUnitProtrait(false, this); LeaveState calls
            // it with true, and HideEffect routes this effect through HideAllEffects instead of
            // the base.
            case EffectType.Thunder:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(2.5f, 21, up);
                helperObj.transform.localScale = Vector3.one;
                unitlogic.ShowUnitProtrait(false, this);
                break;
            // Same placement and portrait handling as Thunder; the two cases differ only in the
            // pool key taken from their names.
            case EffectType.ThunderBarrier_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(2.5f, 21, up);
                helperObj.transform.localScale = Vector3.one;
                unitlogic.ShowUnitProtrait(false, this);
                break;
            case EffectType.Flywing:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-2, 12, multi);
                break;
            case EffectType.Bloodlust:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(4, 4, up);
                helperObj.transform.localScale = Vector3.one;
                break;
            // Four bomb effects share one placement (0, 6, -20) at unit scale, but each still
            // loads its own prefab because the key comes from its own name.
            case EffectType.Bomb:
            case EffectType.ArcaneBomb_Hit:
            case EffectType.DriftBomb_Hit:
            case EffectType.TrackBomb_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 6, up);
                helperObj.transform.localScale = Vector3.one;
                break;
            case EffectType.Cast:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-3, 12, multi);
                break;
            case EffectType.Speedup:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 6, multi);
                break;
            case EffectType.Speedbuff:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-4, 6, multi);
                break;
            case EffectType.Speedbuff_mihuazhu:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 8.5f, up);
                break;
            case EffectType.Speedbuff_mihua:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(3, 9, up);
                break;
            case EffectType.Speedbuff_meinan:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(2, 9, multi);
                break;
            case EffectType.Speedbuff_liminkao:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(4, 8, multi);
                break;
            case EffectType.Speedbuff_tiantian:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(3, 10, up);
                break;
            case EffectType.HookFinish:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-6, 6, up);
                helperObj.transform.localScale = Vector3.one;
                break;
            case EffectType.Teleport:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 8, up);
                break;
            case EffectType.TransformPosition:
            case EffectType.TransformPosition_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 8, up);
                break;
            // Parented to the unit's own GameObject instead of effectContainer and placed at (-23,
            // -128.4, -20) in that object's local space.
            case EffectType.NormalSkill:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.gameObject, false);
                helperObj.transform.localPosition = new Vector3(-23f, -128.4f, up);
                SpriteRenderer sp = helperObj.GetComponentInChildren<SpriteRenderer>();

                // The child sprite is swapped per skill: the path is this folder plus the SkillID
                // name, e.g. StoneWall gives "LWF/Objects/NormalSkill/Replace/StoneWall". When no
                // sprite loads for skillid, the null result falls back to the StoneWall sprite.
                string fpath = "LWF/Objects/NormalSkill/Replace/";
                string spath = fpath + ((SkillFactory.SkillID)skillid).ToString();

                Sprite s_sprite = AssetManager.instance.LoadSprite(spath);
                if (s_sprite == null)
                {
                    s_sprite = AssetManager.instance.LoadSprite(fpath + SkillFactory.SkillID.StoneWall.ToString());
                }

                sp.sprite = s_sprite;
                // Color is set back to opaque white before the tweens run, so a tint left from a
                // previous use does not carry over.
                sp.color = Color.white;
                // Every child TweenPosition is restarted, while only the first TweenScale and the
                // first TweenSpriteColor found in the children are.
                TweenPosition[] tps = helperObj.GetComponentsInChildren<TweenPosition>();
                for (int i = 0; i < tps.Length; i++)
                {
                    TweenPosition tp = tps[i];
                    tp.enabled = true;
                    tp.ResetToBeginning();
                    tp.PlayForward();
                }
                TweenScale ts = helperObj.GetComponentInChildren<TweenScale>();
                ts.enabled = true;
                ts.ResetToBeginning();
                ts.PlayForward();
                TweenSpriteColor tssp = helperObj.GetComponentInChildren<TweenSpriteColor>();
                tssp.Restart();
                break;
            case EffectType.PortalMan:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(-1, -16, up);
                break;
            case EffectType.DeadTouch:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(3, 20, up);
                break;
            // Both hit effects sit at the container origin (0, 0, -20) with unit scale.
            case EffectType.SlowDown_Hit:
            case EffectType.ChampionCurse_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 0, up);
                helperObj.transform.localScale = Vector3.one;
                break; 
            // Drawn 1.2 times larger in x and y; the z scale stays 1.
            case EffectType.LightChain_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(15, 26, up);
                helperObj.transform.localScale = new Vector3(1.2f, 1.2f, 1);
                break;
            // EnergyPress and GravityTrap_Hit use multi, so their z is 0 rather than -20.
            case EffectType.EnergyPress:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(15, 20, multi);
                helperObj.transform.localScale = new Vector3(1.2f, 1.2f, 1);
                break;
            case EffectType.GravityTrap_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(11, 20, multi);
                helperObj.transform.localScale = Vector3.one;
                break;
            case EffectType.Paralyze:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 8, up);
                break;
            case EffectType.OnFire_Hit:
                helperObj = HelperObjectPool.instance.GetObject(helpername);
                GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
                helperObj.transform.localPosition = new Vector3(0, 8, up);
                break;
        }
    }

    /// <summary>
    /// Thunder effects hand their helper object to the unit's HideAllEffects; every other effect
    /// uses the base class's hiding.
    /// </summary>
    public override void HideEffect()
    {
        if (effect == EffectType.Thunder || effect == EffectType.ThunderBarrier_Hit)
        {
            unitlogic.HideAllEffects(helperObj);
        }
        else
        {
            base.HideEffect();
        }
    }

    /// <summary>
    /// The prefix test matches Speedbuff and all five Speedbuff_ variants, for example
    /// "Speedbuff_tiantian". It does not match "Speedup", which differs at the sixth letter. Only
    /// the matching effects call ResumeGravity on leave.
    /// </summary>
    public override void LeaveState()
    {
        if (effect.ToString().StartsWith(EffectType.Speedbuff.ToString()))
        {
            unitlogic.ResumeGravity();
        }
        else if (effect == EffectType.Thunder || effect == EffectType.ThunderBarrier_Hit)
        {
            unitlogic.ShowUnitProtrait(true, this);
        }

        // Recycled under the name captured on entry, for every effect type, including those that
        // also ran a branch above.
        HelperObjectPool.instance.RecycleObject(helpername, helperObj);
    }
}
