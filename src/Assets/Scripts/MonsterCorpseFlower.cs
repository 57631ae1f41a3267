/*
 * Monster that, when hit or stamped after its cooldown, swallows the unit: it shows its eat
 * animation, attaches a health-draining state and an immunity state, then later spits the unit out
 * and returns to idle. curtime counts playing time since the last bite, and Awake starts it at
 * cdtime so the first contact bites at once. bClear stays false from the bite until spittime after
 * the spit begins, so Clear cannot remove the flower mid-meal.
 */
using UnityEngine;

public class MonsterCorpseFlower : MonsterBase
{
    private float curtime;
    private GameObject idle;
    private GameObject eat;
    private GameObject spit;
    private EffectAnimationObject idleEffect;
    private EffectAnimationObject eatEffect;
    private EffectAnimationObject spitEffect;
    
    public float cdtime = 7;
    public float lasttime = 2;
    public float hpratio = 0.2f;
    public Vector3 deltapos = Vector3.zero;
    private float spittime = 0.5f;

    private bool bClear = true;

    void Awake()
    {
        curtime = cdtime;
        idle = GameObjectVisitor.FindChild(this.gameObject, "CorpseFlower_idle");
        eat = GameObjectVisitor.FindChild(this.gameObject, "CorpseFlower_eat");
        spit = GameObjectVisitor.FindChild(this.gameObject, "CorpseFlower_spit");
        idleEffect = idle.GetComponent<EffectAnimationObject>();
        eatEffect = eat.GetComponent<EffectAnimationObject>();
        spitEffect = spit.GetComponent<EffectAnimationObject>();
        Reset();
    }

    void Update()
    {
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        if (curtime >= cdtime)
        {
            return;
        }
        // This only runs while playing and below cdtime, so the cooldown pauses with the game;
        // with cdtime 7 a new bite needs 7 s of play.
        curtime += Time.deltaTime;
    }

    public override void Reset()
    {
        idle.SetActive(true);
        eat.SetActive(false);
        spit.SetActive(false);
        idleEffect.StartAnimation();
    }

    public override void Hit()
    {
        if (curtime < cdtime)
        {
            return;
        }

        if(unit.bInImmuneState())
        {
            return;
        }

        if (unit.PassiveLincolnCaused())
        {
            gameObject.SetActive(false);
            return;
        }

        idle.SetActive(false);
        eat.SetActive(true);

        SoundManager.Instance.PlayFX_corpseflower_hit();

        spit.SetActive(false);
        eatEffect.StartAnimation();
        // Restarting the cooldown means further contacts during the eat and spit phases are
        // ignored.
        curtime = 0;
        bClear = false;
        UnitStateReduceHPByEating state = (UnitStateReduceHPByEating)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ReduceHPByEating);
        // The drain value is a fraction of max health: maxhp 100 with hpratio 0.2 gives 20.
        state.value = unit.maxhp * hpratio;
        state.lasttime = lasttime;
        unit.AddState(state);
        state.finishcallback = finishcallback;
        state.spittime = spittime;
        state.target = transform.position + deltapos;

        UnitStateImmune immunestate = (UnitStateImmune)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Immune);
        // Immunity covers the eating plus the spit delay: 2 + 0.5 = 2.5 s with the defaults.
        immunestate.lasttime = lasttime + spittime;
        immunestate.immunetype = UnitStateImmune.ImmuneType.None;
        unit.AddState(immunestate);

        if (unit is PlayerLogic)
        {
            PlayerLogic.instance.PostPlayerDead(lasttime);
        }
    }

    /// <summary>
    /// The eating state calls this when it ends; it shows the spit animation, permits Clear after
    /// spittime, and returns to idle after 0.9 s.
    /// </summary>
    private void finishcallback()
    {
        idle.SetActive(false);
        eat.SetActive(false);
        spit.SetActive(true);
        spitEffect.StartAnimation();

        DelayExecute.Perform(spittime, ()=>
        {
            bClear = true;
        });

        DelayExecute.Perform(0.9f, ()=>{
			Reset();
		});
    }

    public override void Stamp()
    {
        Hit();
    }

    public override void Clear()
    {
        if (bClear)
            gameObject.SetActive(false);
        else
            return;
    }
}
