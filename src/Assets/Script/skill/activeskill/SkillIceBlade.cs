/*
 * Fires a homing ice blade obstacle from just ahead of the caster toward the target, carrying
 * freezetime as value1. Subclasses reuse OnShoot and pass their own obstacle type.
 */
using UnityEngine;

// 冰刃
public class SkillIceBlade : SkillFireBomb
{
	protected float freezetime = 0f;
	
	/// <summary>
	/// The hit result is passed to the obstacle as pvpHit, not decided here.
	/// </summary>
	protected override void OnHitVisual(UnitLogic unit, bool hit)
	{
		OnShoot(Obstacle.ObstalceType.IceBlade, unit, hit);

		if(unitlogic is PlayerLogic) SoundManager.Instance.PlayFX_skill_iceblade();
	}

	protected override void OnShoot(Obstacle.ObstalceType obstalceType, UnitLogic unit, bool hit)
	{
		GameObject blade = GameManager.instance.AddObstacle(obstalceType, unitlogic.gameObject.transform.position.x + Obstacle.obstacledistance, unitlogic.gameObject.transform.position.y + 5f);
		TraceTarget target = blade.GetComponent<TraceTarget>();
		target.target = unit.gameObject.transform;
		target.minspeed = 200f;
		
		Obstacle obstacle = blade.GetComponent<Obstacle>();
		// value1 carries the freeze time from GetCalValue.
		blade.GetComponent<Obstacle>().value1 = freezetime;
		obstacle.immuneID = unitlogic.playerID;
		obstacle.originID = unitlogic.playerID;
		obstacle.targetID = unit.playerID;
		obstacle.pvpHit = hit;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		freezetime = GetCalValue();
	}
}
