/*
 * Runs a unit's death phase. Entry disables skills, freezes movement, starts a sprite flicker and
 * probes the terrain below the unit: a hit records a revive point, a miss spawns a spirit that
 * sinks over the state's duration. Once lasttime runs out, IsFinished flips the state into a
 * revive phase in which Update carries the unit forward and upward while it keeps probing terrain.
 * The state ends only when time is up and terrain has been found. LeaveState waits 0.1 s, then
 * restores skills, visuals and passive skills, adds a 0.5 s Immune state and may move the unit
 * into or out of zombie mode.
 */
using UnityEngine;

public class UnitStateDeath:UnitStateBase
{
    /// <summary>
    /// Upward acceleration, in units per second squared, added to speedy during the revive phase.
    /// </summary>
    float accelerate = 80;
    /// <summary>
    /// Local heights of the spirit above the unit: it starts at spiritStartY and reaches spiritEndY
    /// when lasttime runs out.
    /// </summary>
    float spiritStartY = 128f;
    float spiritEndY = 18f;
    TweenColor alpha;
    float hitypos;
    /// <summary>
    /// Set once any terrain probe returns an object; only EnterState clears it.
    /// </summary>
    bool found;
    /// <summary>
    /// Switched on by IsFinished, not by Update, and it selects which branch Update runs.
    /// </summary>
    bool startRevive = false;
    Vector3 speed;
    float speedx;
    float speedy;
    GameObject spirit;
    Vector3 spiritDownSpeed;

    public override bool CanEnterOtherState(UnitStateBase otherstate)
    {
        return false;
    }

    public override bool NeedRemoveOtherState(UnitStateBase otherstate)
    {
        // Every state except BombCharacter gets true here.
        if (otherstate.type == UnitStateFactory.UnitStateID.BombCharacter)
        {
            return false;
        }
        return true;
    }

    public override bool IsFinished()
    {
        // The first call after lasttime reaches zero starts the revive phase. Completion also
        // needs found, so a unit with no terrain beneath it keeps moving until a later probe hits.
        if (lasttime <= 0 && !startRevive)
        {
            startRevive = true;
        }
        return lasttime <= 0 && found;
    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        // Falling phase, which only runs when the entry probe missed terrain and spawned a spirit.
        // Example: with spiritEndY 13 and lasttime 2, the spirit moves (13 - 128) / 2 = -57.5 per
        // second and reaches 13 as time runs out.
        if (this.spirit != null && !startRevive)
        {
            this.spirit.transform.localPosition += spiritDownSpeed * deltatime;
            this.spirit.GetComponent<EffectAnimationSpirit>().PlayAnimation(EffectAnimationSpirit.AnimationType.Fly);
        }
        else if (startRevive)
        {
            // Revive phase: vertical speed grows by 80 each second from its start of 0.2 ×
            // flyspeed. Above yMaxPos it is zeroed for that frame, so the unit drifts
            // horizontally.
            speedy += accelerate * deltatime;
            if (unitlogic.transform.position.y > unitlogic.yMaxPos)
            {
                speedy = 0;
            }
            speed = new Vector3(speedx * deltatime, speedy * deltatime, 0);
            unitlogic.transform.position += speed;
            float xpos = this.unitlogic.gameObject.transform.position.x;
            float ypos = this.unitlogic.gameObject.transform.position.y;
            // Per-frame probe with isFirst false, which only sets found and does none of the entry
            // setup.
            checkRevivePosition(xpos, ypos, false);
            this.unitlogic.PlayAnimation(UnitLogic.AnimationType.Death);
            this.spirit.GetComponent<EffectAnimationSpirit>().PlayAnimation(EffectAnimationSpirit.AnimationType.Caught);
        }
    }

    public override void EnterState()
    {
        // Both flags are read by IsFinished and Update from the first frame, so they are cleared
        // before anything else.
        found = false;
        startRevive = false;
        speedx = 1f * this.unitlogic.originspeedvalue;
        speedy = 0.2f * this.unitlogic.flyspeed;
        unitlogic.bInDeath = true;
        unitlogic.ToggleAllSkills(false);
        unitlogic.RemoveMagnet();
        unitlogic.BreakSkillPrepare(true);
        float xpos = this.unitlogic.gameObject.transform.position.x;
        float ypos = this.unitlogic.gameObject.transform.position.y;
        string chr = unitlogic.characteranimation;
        // spiritEndY starts at 18 and is left there for liminkao, set to 8 for meinan and to 13
        // for any other character.
        if (chr == ObjectName.Character.meinan.ToString())
        {
            spiritEndY = 8;
        }
        else if (chr != ObjectName.Character.liminkao.ToString())
        {
            spiritEndY = 13;
        }
        // The entry probe decides between a recorded revive point and a spirit.
        checkRevivePosition(xpos, ypos, true);
        NotificationCenter.PostNotification(unitlogic, "OnDeath");
        GameObject attackeffect = HelperObjectPool.instance.GetObject("Death") as GameObject;
        GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer, false);
        attackeffect.transform.localPosition = new Vector3(0, 0, -20);
        // The death effect is recycled after a fixed 2 s, regardless of how long the state lasts.
        DelayExecute.Perform(2f, () =>
        {
            HelperObjectPool.instance.RecycleObject("Death", attackeffect);
        });
    }

    void checkRevivePosition(float xpos, float ypos, bool isFirst = true)
    {
        // hitypos is filled through the out parameter; a non-null object means terrain was hit.
        GameObject gameObject = this.unitlogic.IsHitTerrainForRevive(xpos, ypos, false, out hitypos);
        if (gameObject != null)
        {
            found = true;
        }
        if (isFirst)
        {
            if (found)
            {
                // The revive height is the higher of the unit's current y and the hit y, with 0
                // passed as the x value.
                float nypos = Mathf.Max(ypos, hitypos);
                unitlogic.SetRevivePosition(0, nypos);
            }
            else
            {
                spirit = HelperObjectPool.instance.GetObject("Spirit") as GameObject;
                GameObject_Hierarchy.ChangeParent(spirit, unitlogic.gameObject, false);
                spirit.transform.localPosition = new Vector3(-1f, spiritStartY, -20);
                spirit.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
                // Uses lasttime as read at entry, so the spirit arrives at spiritEndY exactly when
                // the countdown ends.
                spiritDownSpeed = new Vector3(0, (spiritEndY - spiritStartY) / lasttime, 0);
                spirit.GetComponent<EffectAnimationSpirit>().PlayAnimation(EffectAnimationSpirit.AnimationType.Fly);
            }
            GameObject go = unitlogic.GetSpriteAnimation().gameObject;
            // PingPong between opaque white and transparent white every 0.06 s makes the sprite
            // flicker. LeaveState and OnGameEnd destroy this tween and reset the material to
            // white, because the tween can leave it partly transparent.
            alpha = go.AddComponent<TweenColor>();
            alpha.style = UITweener.Style.PingPong;
            alpha.from = Color.white;
            alpha.to = new Color(1, 1, 1, 0);
            alpha.duration = 0.06f;
            foreach (PassiveSkill passiveskill in unitlogic.passiveskilllist)
            {
                passiveskill.EnterDeath();
            }
            unitlogic.FreezeUnitMove(true);
        }
    }

    public override void LeaveState()
    {
        // All restoration runs 0.1 s after leaving, not at the moment the state ends.
        DelayExecute.Perform(0.1f, () =>
        {
            if (spirit != null)
            {
                HelperObjectPool.instance.RecycleObject("Spirit", spirit);
            }
            unitlogic.ToggleAllSkills(true);
            unitlogic.StartAnimation();
            GameObject go = unitlogic.GetSpriteAnimation().gameObject;
            go.renderer.material.color = Color.white;
            GameObject.Destroy(alpha);
            unitlogic.ResetStates(true);
            if (unitlogic is PlayerLogic)
            {
                SoundManager.Instance.PlayFX_revive();
            }
            foreach (PassiveSkill passiveskill in unitlogic.passiveskilllist)
            {
                passiveskill.LeaveDeath();
            }
            // Grants 0.5 s of immunity right after revival.
            UnitStateImmune immune = (UnitStateImmune)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Immune);
            immune.lasttime = 0.5f;
            this.unitlogic.AddState(immune);
            // The two zombie checks are independent, so with both flags set the unit enters and
            // then leaves zombie mode.
            if (unitlogic.canEnterZombie)
            {
                BattleZombie.instance.EnterZombieState(unitlogic);
            }
            if (unitlogic.canLeaveZombie)
            {
                BattleZombie.instance.LeaveZombieState(unitlogic);
            }
        });
    }
    /// <summary>
    /// End-of-game cleanup: recycles the spirit and removes the flicker without running any revive
    /// steps.
    /// </summary>
    public void OnGameEnd()
    {
        if (spirit != null)
        {
            HelperObjectPool.instance.RecycleObject("Spirit", spirit);
        }
        GameObject go = unitlogic.GetSpriteAnimation().gameObject;
        go.renderer.material.color = Color.white;
        GameObject.Destroy(alpha);
    }
}
