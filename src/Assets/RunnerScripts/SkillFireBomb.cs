/*
 * Fire-bomb skill that aims at the unit GameManager.GetPrePlayer returns for the caster. On use it
 * applies OnHit and then launches a homing FireBomb obstacle at each target. Hits and misses share
 * one launch path; they differ only in the pvpHit flag written onto the bomb.
 */
using UnityEngine;

public class SkillFireBomb : SkillBase {
    /// <summary>
    /// Set from GetCalValue by UpdateConfig and copied into value1 of every bomb, so it stays 0
    /// until UpdateConfig has run.
    /// </summary>
    protected float ir;
    protected override void OnMissVisual(UnitLogic unit)
    {
        OnHitVisual(unit, false);
    }

    protected override void FixSkillTarget()
	{
		// Clearing first leaves at most one target. When there is no preceding unit the list stays
		// empty, and UseSkill's loop then does nothing.
		targets.Clear();
		UnitLogic prePlayer = GameManager.instance.GetPrePlayer(unitlogic);
		if (prePlayer == null)
        {
            return;
        }

        targets.Add(prePlayer);
	}
	
	protected override void UpdateSkillTrace()
	{
		// The trace is shown only when the single target is a PlayerLogic.
		if (targets[0] is PlayerLogic){
			AddSkillTrace();
		}else{
			RemoveSkillTrace();
		}
	}

    protected override void UseSkill()
    {
        base.UseSkill();

        foreach(UnitLogic ulogic in targets)
        {
			OnHit(ulogic);
			OnHitVisual(ulogic);
        }

		// Reset runs once, after every target has been hit and shown.
		Reset();
	}
	
	protected override void OnHitVisual(UnitLogic unit)
	{
        OnHitVisual(unit,true);
	}

    protected virtual void OnHitVisual(UnitLogic unit,bool hit)
    {
        OnShoot(Obstacle.ObstalceType.FireBomb, unit, hit);
        // The sound plays only when the caster is a PlayerLogic.
        if (unitlogic is PlayerLogic)
        {
            SoundManager.Instance.PlayFX_skill_fireball();
        }
    }

    protected virtual void OnShoot(Obstacle.ObstalceType obstalceType, UnitLogic unit, bool hit)
    {
        // The bomb spawns ahead of and above the caster: a caster at (100, 0) gives (100 +
        // Obstacle.obstacledistance, 5).
        var bullet = GameManager.instance.AddObstacle(obstalceType,
            unitlogic.gameObject.transform.position.x + Obstacle.obstacledistance, unitlogic.gameObject.transform.position.y + 5.0f, string.Empty);
        var bulletTrace = bullet.GetComponent<TraceTarget>();

        // TraceTarget steers the bomb toward the target's transform, at a minimum speed of 200.
        bulletTrace.target = unit.gameObject.transform;
        bulletTrace.minspeed = 200f;

        var bulletObstacle = bullet.GetComponent<Obstacle>();
        bulletObstacle.value1 = ir;
        bulletObstacle.immuneID = unitlogic.playerID;
        bulletObstacle.originID = unitlogic.playerID;
        bulletObstacle.targetID = unit.playerID;
        bulletObstacle.pvpHit = hit;
    }

    protected override void UpdateConfig(PELVELIASkillConfig config)
    {
        ir = GetCalValue();
    }
}
