/*
 * Plays a hit overlay for up to three struck units. SetHitTargets supplies parallel lists of
 * targets and effects, and it must come before EnterState. EnterState shows the level's
 * hit-animation container, picks a background for the target count, builds one positioned portrait
 * group per target and slides the container in with its position tween. Half a second later each
 * group gets a pooled effect object, sometimes with an extra pooled animation. LeaveState returns
 * all of these to the pool, restores the original background and hides the container.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitStateHitAnimation : UnitStateBase
{
    /// <summary>
    /// Each member's ToString() is the pool key used to fetch and recycle its effect object, so
    /// renaming a member changes which pooled object is used.
    /// </summary>
    public enum EffectType{
        Sheep,
        GoldSheep,
        Frog,
        Fox,
        Rhinoceros,
        LockChain,
        Bomb,
        Freeze,
        HookFinish,     // 钩子
        SlowDown_Hit,
        OnFire_Hit,
        ThunderBarrier_Hit,
        BombTrapBomb,
        GravityTrap_Hit,
        Meteorite_Hit,
        Bloodlust,
        GetSoul_Hit,
        StoneHit,
        Track_Hit,
        Mark,
        MagicBomb_Hit,
        SeeStun_Hit,
        ForbiddenFly,       // 禁飞
        Thunder,
        LightChain_Hit,
        StoneChange,
        Silence,
        StoneRain_Hit,
        FlyBomb,            // 飞行器爆炸
        MagicArrow_Hit,
        Sleep_Hit,
        ArcaneBomb_Hit,
        DriftBomb_Hit,
        TrackBomb_Hit,
        ChampionCurse_Hit,
        DefenseEffect
    }
    /// <summary>
    /// The shared overlay root from LevelManager; it is shown on entry and hidden on leave.
    /// </summary>
    private GameObject hitAnimationContainer;
    private GameObject npcContainer;
    private GameObject bg;
    /// <summary>
    /// The background sprite seen at entry, kept so LeaveState can undo the swap made by InitBG.
    /// </summary>
    private Sprite origbg;
    /// <summary>
    /// targetlist and effectlist are parallel: effectlist[i] is the effect shown for targetlist[i].
    /// </summary>
    private List<UnitLogic> targetlist = new List<UnitLogic>();
    private List<EffectType> effectlist = new List<EffectType>();
    /// <summary>
    /// Base effect objects in the order PlayHitAnimation created them; LeaveState recycles
    /// baseAnims[i] under effectlist[i].ToString().
    /// </summary>
    private List<GameObject> baseAnims = new List<GameObject>();
    /// <summary>
    /// Maps each extra animation object to the pool name it was fetched under, so it can be
    /// recycled under the same key.
    /// </summary>
    private Dictionary<GameObject, string> extraAnimsDic = new Dictionary<GameObject, string>();

    public UnitStateHitAnimation()
    {
    }

    /// <summary>
    /// Refuses only a state whose type equals this state's type; every other type is allowed.
    /// </summary>
    public override bool CanEnterOtherState(UnitStateBase state)
    {
        if (state.type == type)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Never asks for another state to be removed.
    /// </summary>
    public override bool NeedRemoveOtherState(UnitStateBase state)
    {
        return false;
    }

    /// <summary>
    /// Stores the caller's list references without copying them, so LeaveState's targetlist.Clear()
    /// empties the caller's target list too.
    /// </summary>
    public void SetHitTargets(List<UnitLogic> targets, List<EffectType> effects)
    {
        targetlist = targets;
        effectlist = effects;
    }

    /// <summary>
    /// Order matters: bg must be found and its sprite saved before InitBG replaces it, and the
    /// tween is reset before playing so each entry starts from the tween's start point.
    /// </summary>
    public override void EnterState()
    {
        hitAnimationContainer = LevelManager.instance.hitAnimationContainer;
        hitAnimationContainer.SetActive(true);
        npcContainer = GameObjectVisitor.FindChild(hitAnimationContainer, "character");
        bg = GameObjectVisitor.FindChild(hitAnimationContainer, "bg");
        origbg = bg.GetComponent<SpriteRenderer>().sprite;
        InitBG();
        InitCharacter();
        TweenPosition tween = hitAnimationContainer.GetComponent<TweenPosition>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// Only counts of 2 and 3 load a different background; any other count keeps the current
    /// sprite, which is the one saved in origbg.
    /// </summary>
    void InitBG()
    {
        int count = targetlist.Count;
        if (count == 2)
        {
            bg.GetComponent<SpriteRenderer>().sprite = AssetManager.instance.LoadSprite("Images/HitCharacter/hit_two_npc");
        }
        else if (count == 3)
        {
            bg.GetComponent<SpriteRenderer>().sprite = AssetManager.instance.LoadSprite("Images/HitCharacter/hit_three_npc");
        }
    }

    /// <summary>
    /// For each target this builds a "group" under npcContainer, places it with UpdatePosition and
    /// adds a HitCharacter instance. The instance is named after target.characteranimation and
    /// shows the sprite found at that name. effectlist must hold at least as many entries as
    /// targetlist, or effectlist[i] throws.
    /// </summary>
    void InitCharacter()
    {
        // Clears the groups left by an earlier run before new ones are added.
        GameObjectVisitor.RemoveAllChildren(npcContainer);
        int index = 0;
        for(int i=0; i<targetlist.Count; i++)
        {
            UnitLogic target = targetlist[i];
            EffectType effect = effectlist[i];
            GameObject group = new GameObject("group");
            GameObject_Hierarchy.ChangeParent(group, npcContainer, false);
            group.transform.localScale = Vector3.one;
            UpdatePosition(group, index);
            GameObject hitcharacter = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/HitCharacter"));
            // The instance's name is read again in PlayHitAnimation to choose character-specific
            // sprites for BombTrapBomb and StoneChange.
            hitcharacter.name = target.characteranimation;
            GameObject_Hierarchy.ChangeParent(hitcharacter, group, false);
            hitcharacter.transform.localPosition = Vector3.zero;
            hitcharacter.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            SpriteRenderer image = hitcharacter.GetComponentInChildren<SpriteRenderer>();
            string path = "Images/HitCharacter/"+target.characteranimation;
            Sprite sprite = AssetManager.instance.LoadSprite(path);
            image.sprite = sprite;
            index++;
            // Each group's effect is scheduled separately; the effect plays 0.5 s after this call.
            DelayAnimation(group, hitcharacter, effect);
        }
    }

    void DelayAnimation(GameObject group, GameObject hitCharacter, EffectType effect)
    {
        DelayExecute.Perform(0.5f, ()=>{
            PlayHitAnimation(group, hitCharacter, effect);
        });
    }

    /// <summary>
    /// Sets a fixed layout by target count and slot. For example, with 2 targets, index 0 goes to
    /// (-5.5, -4.5) and index 1 to (6, 3). With 3 targets the slots are (-6, -4), (1, 6) and (7,
    /// -3). Any other count leaves localPosition unchanged.
    /// </summary>
    void UpdatePosition(GameObject go, int index)
    {
        int count = targetlist.Count;
        if (count == 1)
        {
            go.transform.localPosition = new Vector3(0, 0.5f, 0);
        }
        else if (count == 2)
        {
            if (index == 0)
            {
                go.transform.localPosition = new Vector3(-5.5f, -4.5f, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(6f, 3f, 0);
            }
        }
        else if (count == 3)
        {
            if (index == 0)
            {
                go.transform.localPosition = new Vector3(-6f, -4f, 0);
            }
            else if (index == 1)
            {
                go.transform.localPosition = new Vector3(1f, 6f, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(7f, -3f, 0);
            }
        }
    }

    /// <summary>
    /// Fetches the pooled object named after the effect and parents it to the group. The switch
    /// then sets a position and scale for each effect and, for some effects, hides the portrait or
    /// adds an extra animation. Afterwards the effect's EffectAnimationObject scripts are started
    /// and the object is recorded so LeaveState can recycle it. An effect with no case, such as
    /// FlyBomb, keeps the transform the pooled object already has.
    /// </summary>
    void PlayHitAnimation(GameObject group , GameObject hitCharacter ,EffectType effect)
    {
        // The pool key is the enum name; for example EffectType.Frog fetches "Frog".
        GameObject baseAnim = HelperObjectPool.instance.GetObject(effect.ToString());
        GameObject_Hierarchy.ChangeParent(baseAnim, group , false);
        GameObject extraAnim = null;
        string extraName = null;
        // Used as the z of most effect positions, placing them at -20 relative to the portrait at
        // z 0.
        int depth = -20;
        switch(effect)
        {
            case EffectType.LockChain:
                {
                    baseAnim.transform.localPosition = new Vector3(2f, 4f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1);
                    LockChainAnimationObject script = baseAnim.GetComponent<LockChainAnimationObject>();
                    script.gotofloor = true;
                    script.PlayAnimation(LockChainAnimationObject.AniType.Start);
                }
                break;
            // For the transformation effects the portrait is hidden, so only the effect object and
            // a "Transformation" animation at the group origin are visible.
            case EffectType.Sheep:
            case EffectType.GoldSheep:
                {
                    baseAnim.transform.localPosition = new Vector3(0, -1f, depth);
                    hitCharacter.SetActive(false);
                    extraName = "Transformation";
                    extraAnim = PlayExtraAnimation(extraName, new Vector3(0,0,depth),group);
                }
                break;
            case EffectType.Frog:
                {
                    baseAnim.transform.localPosition = new Vector3(8f, 0, depth);
                    baseAnim.transform.localScale = new Vector3(0.3f,0.3f,1f);
                    hitCharacter.SetActive(false);
                    extraName = "Transformation";
                    extraAnim = PlayExtraAnimation(extraName, new Vector3(0,0,depth),group);
                }
                break;
            case EffectType.Fox:
                {
                    // Fox puts its base effect at z 0 rather than depth; only its extra animation
                    // uses depth.
                    baseAnim.transform.localPosition = new Vector3(0, -1f, 0);
                    baseAnim.transform.localScale = new Vector3(0.3f,0.3f,1f);
                    hitCharacter.SetActive(false);
                    extraName = "Transformation";
                    extraAnim = PlayExtraAnimation(extraName, new Vector3(0,0,depth),group);
                }
                break;
            case EffectType.Rhinoceros:
                {
                    baseAnim.transform.localPosition = new Vector3(0, -3f, depth);
                    baseAnim.transform.localScale = new Vector3(0.3f,0.3f,1f);
                    hitCharacter.SetActive(false);
                    extraName = "Transformation";
                    extraAnim = PlayExtraAnimation(extraName, new Vector3(0,0,depth),group);
                }
                break;
            // MagicBomb_Hit adds a "Stun" extra animation at (1.5, 7) above the base effect.
            case EffectType.MagicBomb_Hit:
                {
                    baseAnim.transform.localPosition = new Vector3(0, -1f, depth);
                    extraName = "Stun";
                    extraAnim = PlayExtraAnimation(extraName, new Vector3(1.5f,7f,depth), group);
                }
                break;
            case EffectType.SeeStun_Hit:
                baseAnim.transform.localPosition = new Vector3(0, -12f, depth);
                extraName = "SeeStun";
                extraAnim = PlayExtraAnimation(extraName, new Vector3(6f,7f,depth), group);
                break;
            case EffectType.SlowDown_Hit:
            case EffectType.ChampionCurse_Hit:
                baseAnim.transform.localPosition = new Vector3(-1f, -4f, depth);
                break;
            case EffectType.ThunderBarrier_Hit:
                {
                    baseAnim.transform.localPosition = new Vector3(0.5f, 4.5f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                    hitCharacter.SetActive(false);
                }
                break;
            case EffectType.BombTrapBomb:
                {
                    baseAnim.transform.localPosition = new Vector3(6, -3, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                    // Replaces the sprite of the effect's "BombCharacter" child with a bomb
                    // picture chosen from the portrait's name.
                    GameObject b = GameObjectVisitor.FindChild(baseAnim, "BombCharacter");
                    SpriteRenderer image = b.GetComponentInChildren<SpriteRenderer>();
                    string path = "Images/BombTrap/bomb_";
                    string p = path+hitCharacter.name;
                    // Names starting "tian" or "skygirl" collapse to one shared sprite; for
                    // example a name "tian_2" loads "Images/BombTrap/bomb_tiantian". Any other
                    // name is appended as is.
                    if (hitCharacter.name.StartsWith("tian"))
                    {
                        p = path + "tiantian";
                    }
                    if (hitCharacter.name.StartsWith("skygirl"))
                    {
                        p = path + "skygirl";
                    }
                    Sprite sprite = AssetManager.instance.LoadSprite(p);
                    image.sprite = sprite;
                    hitCharacter.SetActive(false);
                }
                break;
            case EffectType.Meteorite_Hit:
                {
                    baseAnim.transform.localPosition = new Vector3(0, -3f, depth);
                }
                break;
            case EffectType.Bloodlust:
                baseAnim.transform.localPosition = new Vector3(1.5f, -3f, depth);
                break;
            case EffectType.GetSoul_Hit:
                baseAnim.transform.localPosition = new Vector3(0, 0, depth);
                break;
            case EffectType.StoneHit:
                {
                    baseAnim.transform.localPosition = new Vector3(4f, 6f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                }
                break;
            case EffectType.GravityTrap_Hit:
            case EffectType.Track_Hit:
            case EffectType.Mark:
                {
                    baseAnim.transform.localPosition = new Vector3(6, 6, depth);
                }
                break;
            case EffectType.Bomb:
            case EffectType.Freeze:
            case EffectType.HookFinish:
            case EffectType.OnFire_Hit:
            case EffectType.MagicArrow_Hit:
            case EffectType.Sleep_Hit:
            case EffectType.ArcaneBomb_Hit:
            case EffectType.DriftBomb_Hit:
            case EffectType.TrackBomb_Hit:
                {
                    baseAnim.transform.localPosition = new Vector3(0, 0, depth);
                }
                break;
            case EffectType.ForbiddenFly:
                {
                    baseAnim.transform.localPosition = new Vector3(-13, 0, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                }
                break;
            case EffectType.Thunder:
                {
                    baseAnim.transform.localPosition = new Vector3(2f, 5f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                }
                break;
            case EffectType.LightChain_Hit:
                {
                    baseAnim.transform.localPosition = new Vector3(4f, 5f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                }
                break;
            case EffectType.Silence:
                {
                    baseAnim.transform.localPosition = new Vector3(1f, 1.5f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                    StartTweenAnimation(baseAnim);
                }
                break;
            case EffectType.StoneChange:
                {
                    baseAnim.transform.localPosition = new Vector3(1.2f, -0.4f, depth);
                    baseAnim.transform.localScale = new Vector3(0.45f,0.45f,1f);
                    // The name is reduced in the same way as for BombTrapBomb, then used to pick
                    // which child variants stay visible.
                    string cname = hitCharacter.name;
                    if (hitCharacter.name.StartsWith("tian"))
                    {
                        cname = "tiantian";
                    }
                    if (hitCharacter.name.StartsWith("skygirl"))
                    {
                        cname = "skygirl";
                    }
                    // Keeps visible only the children whose names end with cname or with "normal"
                    // and hides the rest. For example, with cname "skygirl", a child ending
                    // "skygirl" stays visible and one ending "tiantian" is hidden.
                    GameObjectVisitor.VisitChildren(baseAnim, (GameObject go)=>{
                        if (go.name.EndsWith(cname) || go.name.EndsWith("normal"))
                        {
                            go.SetActive(true);
                        }
                        else
                        {
                            go.SetActive(false);
                        }
                    }, 0);
                    hitCharacter.SetActive(false);
                }
                break;
            case EffectType.StoneRain_Hit:
                baseAnim.transform.localPosition = new Vector3(0f, 2f, depth);
                baseAnim.transform.localScale = new Vector3(0.5f,0.5f,1);
                // Restarts the effect's position tween from (0, 5) to (0, -5) at the same depth.
                TweenPosition tween = baseAnim.GetComponent<TweenPosition>();
                tween.from = new Vector3(0, 5, depth);
                tween.to = new Vector3(0, -5, depth);
                tween.ResetToBeginning();
                tween.PlayForward();
                break;
            case EffectType.DefenseEffect:
                {
                    baseAnim.transform.localPosition = new Vector3(0.3f, -1.7f, depth);
                    baseAnim.transform.localScale = new Vector3(0.4f,0.4f,1f);
                    StartTweenAnimation(baseAnim);
                }
                break;
        } // end switch
        // Runs for every effect, including those with no case in the switch.
        StartAnimation(baseAnim);
        baseAnims.Add(baseAnim);

        // Only the effects that call PlayExtraAnimation set extraAnim, so only their extra objects
        // are tracked for recycling.
        if (extraAnim != null)
        {
            extraAnimsDic.Add(extraAnim, extraName);
        }
    }

    /// <summary>
    /// Sets the color of the first SpriteRenderer found under the effect to white, then restarts
    /// every position and scale tween under it and the first TweenSpriteColor. The object needs at
    /// least one SpriteRenderer and one TweenSpriteColor, or these calls hit null.
    /// </summary>
    void StartTweenAnimation(GameObject baseAnim)
    {
        baseAnim.GetComponentInChildren<SpriteRenderer>().color = Color.white;
        TweenPosition[] postweens = baseAnim.GetComponentsInChildren<TweenPosition>();
        foreach(TweenPosition t in postweens)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }

        TweenScale[] scaleweens = baseAnim.GetComponentsInChildren<TweenScale>();
        foreach(TweenScale t in scaleweens)
        {
            t.ResetToBeginning();
            t.PlayForward();
        }
        TweenSpriteColor alpha = baseAnim.GetComponentInChildren<TweenSpriteColor>();
        alpha.Restart();
    }

    /// <summary>
    /// Starts every EffectAnimationObject under the effect; with none found it returns and nothing
    /// is started.
    /// </summary>
    void StartAnimation(GameObject baseAnim)
    {
        var scripts = baseAnim.GetComponentsInChildren<EffectAnimationObject>();
        if (scripts.Length < 1)
        {
            return;
        }
        foreach (var script in scripts)
        {
            script.StartAnimation();
        }
    }

    /// <summary>
    /// Fetches the pooled object named ename, places it at pos inside the group and starts its
    /// animation scripts. The caller keeps ename with the returned object so it can be recycled
    /// under the same key.
    /// </summary>
    GameObject PlayExtraAnimation(string ename, Vector3 pos,GameObject group)
    {
        GameObject effect = HelperObjectPool.instance.GetObject(ename);
        GameObject_Hierarchy.ChangeParent(effect, group , false);
        effect.transform.localPosition = pos;
        var scripts = effect.GetComponentsInChildren<EffectAnimationObject>();
        foreach (var script in scripts)
        {
            script.StartAnimation();
        }
        return effect;
    }

    /// <summary>
    /// Undoes EnterState and PlayHitAnimation. Base effects are recycled under their effect names
    /// and extra animations under their stored names, the lists are emptied and the background is
    /// restored. effectlist itself is not cleared here.
    /// </summary>
    public override void LeaveState()
    {
        // Relies on baseAnims[i] having been created for effectlist[i]; only objects already added
        // to baseAnims are recycled.
        for(int i=0; i < baseAnims.Count; i++)
        {
            HelperObjectPool.instance.RecycleObject(effectlist[i].ToString(),baseAnims[i]);
        }
        foreach(var item in extraAnimsDic)
        {
            HelperObjectPool.instance.RecycleObject(item.Value, item.Key);
        }

        targetlist.Clear();
        baseAnims.Clear();
        extraAnimsDic.Clear();
        // Restores the background saved in EnterState, undoing the 2- or 3-target swap.
        bg.GetComponent<SpriteRenderer>().sprite = origbg;
        hitAnimationContainer.SetActive(false);
    }
}
