/*
 * Slows nearby opponents once, on entry. Each other player that is not invisible, not immune and
 * within SkillBase.samescreendistance on x gets a -0.2 SlowDownRatio and a SlowDown_Hit effect
 * state. Both last as long as this state.
 */
using System;
using UnityEngine;

public class UnitStateSpeedbuffSlowDown : UnitStateBase
{
    private GameObject helper;

    public override void EnterState()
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
            // The bound is inclusive, so a player exactly samescreendistance away is affected.
            if (Mathf.Abs(v.gameObject.transform.position.x - curpos) <= SkillBase.samescreendistance)
            {
                UnitStateChangeValue unitstatechangevalue = (UnitStateChangeValue)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ChangeValue);
                unitstatechangevalue.lasttime = lasttime;
                unitstatechangevalue.valuetype = UnitStateChangeValue.ValueType.SlowDownRatio;
                unitstatechangevalue.skillid = -1;
                // The slow strength is fixed here, and skillid -1 marks it as coming from no
                // skill.
                unitstatechangevalue.value = -0.2f;
                v.AddState(unitstatechangevalue);

                UnitStateEffect unitstateeffect = (UnitStateEffect)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Effect);
                unitstateeffect.effect = UnitStateEffect.EffectType.SlowDown_Hit;
                unitstateeffect.lasttime = lasttime;
                v.AddState(unitstateeffect);
            }
        }
    }
}
