/*
 * Lets a unit chase the player ahead of it by raising its own accelerate each frame, and if bSlow
 * is set, lowering the target's. Both totals are recorded so LeaveState can subtract exactly what
 * was added. Attack and hit effects sit on the chaser and the target. The chase ends when time
 * runs out, the target falls behind on x, dies or becomes immune.
 */
using UnityEngine;

public class UnitStateTrackPrePlayer : UnitStateBase
{
    public float speed;
    public UnitLogic preplayer;
    public bool bSlow;
    /// <summary>
    /// Total added to this unit's accelerate, removed on leave.
    /// </summary>
    private float speedupvalue;
    /// <summary>
    /// Total taken from preplayer's accelerate. It grows only on frames where the slow was applied,
    /// so the restore matches.
    /// </summary>
    private float slowdownvalue;

    private GameObject attackeffect;
    private GameObject hiteffect;

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        // For example, a speed of 20 held for 1.5 seconds adds 30, and LeaveState subtracts 30.
        speedupvalue += speed * deltatime;
        this.unitlogic.accelerate += speed * deltatime;
        this.unitlogic.CalSpeedX();

        // The target is not slowed while it is in HitBack, and those frames are not counted in
        // slowdownvalue.
        if (bSlow && preplayer.HasState(UnitStateFactory.UnitStateID.HitBack) == null)
        {
            slowdownvalue += speed * deltatime;
            preplayer.accelerate -= speed * deltatime;
            preplayer.CalSpeedX();
        }
    }

    public override bool IsFinished()
    {
        return lasttime <= 0.0f ||
        preplayer.transform.position.x < unitlogic.gameObject.transform.position.x ||
            preplayer.bInDeath ||
               preplayer.bInImmuneState();
    }

    public override void EnterState()
    {
        speedupvalue = 0.0f;
        slowdownvalue = 0.0f;

        attackeffect = HelperObjectPool.instance.GetObject("Track_Attack");
        GameObject_Hierarchy.ChangeParent(attackeffect, unitlogic.effectContainer);
        attackeffect.transform.localPosition = new Vector3(11.0f, 20.0f, -20.0f);

        hiteffect = HelperObjectPool.instance.GetObject("Track_Hit");
        // The hit effect is attached under the target's effect container, not the chaser's.
        GameObject_Hierarchy.ChangeParent(hiteffect, preplayer.effectContainer);
        hiteffect.transform.localPosition = new Vector3(11.0f, 20.0f, -20.0f);
        hiteffect.transform.localScale = Vector3.one;
    }

    public override void LeaveState()
    {
        HelperObjectPool.instance.RecycleObject("Track_Attack", attackeffect);
        HelperObjectPool.instance.RecycleObject("Track_Hit", hiteffect);
        this.unitlogic.accelerate -= speedupvalue;
        this.unitlogic.CalSpeedX();
        if (bSlow)
        {
            preplayer.accelerate += slowdownvalue;
            preplayer.CalSpeedX();
        }
    }
}
