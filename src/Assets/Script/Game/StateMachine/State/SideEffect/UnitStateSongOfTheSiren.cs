/*
 * Shows a pooled "Sleep_Attack" effect on the caster. Every frame it checks each other player
 * within distance on x against curskill.bHit. In real-time PvP with a player caster, a hit is
 * recorded and sent through PvPGame. In all other cases a Sleep state lasting sleeplasttime is
 * added straight to the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitStateSongOfTheSiren : UnitStateBase
{
    /// <summary>
    /// Duration handed to each Sleep state or PvP message.
    /// </summary>
    public float sleeplasttime;
    /// <summary>
    /// Maximum x gap between caster and target; it is also copied into each Sleep state.
    /// </summary>
    public float distance;

    private List<UnitLogic> hitlist = new List<UnitLogic>();

    public SkillSongOfTheSiren curskill;
    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        var unitlist = GameManager.instance.GetOtherPlayers(unitlogic);
        foreach (var v in unitlist)
        {
            // Only the horizontal gap is tested; a target exactly distance away still counts.
            if (Mathf.Abs(unitlogic.gameObject.transform.position.x - v.gameObject.transform.position.x)
                > distance)
            {
                continue;
            }

            if (curskill.bHit(v))
            {
                // In this branch no state is added locally; the target's player ID and the
                // duration go through the PvP message.
                if (UserData.instance.battletype == UserData.BattleType.RTPVP && unitlogic is PlayerLogic)
                {
                    hitlist.Add(v);
                    PvPGame.instance.PostSongOfSingren(sleeplasttime, v.playerID);
                }
                else
                {
                    UnitStateSleep unitstatesleep = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Sleep) as UnitStateSleep;
                    unitstatesleep.lasttime = sleeplasttime;
                    unitstatesleep.unit = this.unitlogic;
                    unitstatesleep.distance = distance;
                    v.AddState(unitstatesleep);
                }
            }
        }
    }

    public override void EnterState()
    {
        helperObj = HelperObjectPool.instance.GetObject("Sleep_Attack");
        GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer);
        helperObj.transform.localPosition = new Vector3(0.0f, 10.0f, -20.0f);
    }

    public override void LeaveState()
    {
        HelperObjectPool.instance.RecycleObject("Sleep_Attack", helperObj);
    }
}
