/*
 * Strikes opponents on entry and then once a second. Each other player that is not invisible, not
 * immune and within SkillBase.samescreendistance on x loses a fifth of the value from its HP() and
 * shows a one second Thunder effect.
 */
using UnityEngine;

public class UnitStateSpeedbuffThunder : UnitStateBase
{
    private GameObject helper;
    private float basetime = 0.0f;

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        basetime += deltatime;
        // Timer resets to zero rather than subtracting, so strikes come at least one second apart.
        if (basetime >= 1.0f)
        {
            Thunder();
            basetime = 0.0f;
        }
    }
    void Thunder()
    {
        var others = GameManager.instance.GetOtherPlayers(unitlogic);
        var curpos = unitlogic.gameObject.transform.position.x;
        foreach (var v in others)
        {
            if (v.HasState(UnitStateFactory.UnitStateID.Invisible) != null)
            {
                continue;
            }
            if (v.bInImmuneState())
            {
                continue;
            }
            if (Mathf.Abs(v.gameObject.transform.position.x - curpos) <= SkillBase.samescreendistance)
            {
                // For example, an HP() of 500 means 100 damage. The call passes no origin.
                v.ReduceHP(v.HP() * 0.2f);
                UnitStateEffect unitstateeffect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
                unitstateeffect.effect = UnitStateEffect.EffectType.Thunder;
                unitstateeffect.lasttime = 1.0f;
                v.AddState(unitstateeffect);
            }
        }
    }

    public override void EnterState()
    {
        Thunder();
    }
}
