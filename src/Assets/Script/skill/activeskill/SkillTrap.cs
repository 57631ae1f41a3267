/*
 * Places a SlowDownTrap obstacle ahead of the player that GetPrePlayer returns for the caster,
 * with no bHit check; the trap stores value as value1, lasttime as value2 and the caster's
 * playerID as originID.
 */
using UnityEngine;

// 减速陷阱
public class SkillTrap : TimeConsumeSkill
{
	private float value = 0f;

	protected override void FixSkillTarget()
	{
		targets.Clear();
		
		UnitLogic player = GameManager.instance.GetPrePlayer(unitlogic);
		if (player == null)
			return;
		
		targets.Add(player);
	}

	protected override void UseSkill()
	{
		base.UseSkill();
		
		foreach(UnitLogic t in targets)
		{
			OnHitVisual(t);
		}
		
		Reset();
	}

	protected override void OnHitVisual(UnitLogic player)
	{
		// Integer Random.Range excludes its maximum, so a target at x = 500 gets a trap between
		// 580 and 599, and none at all past its maxdistance.
		float randomdis = player.gameObject.transform.position.x + Random.Range(80, 100);
		if( randomdis > player.maxdistance )
		{
			return;
		}
		
		float newposy = 0f;
		GameObject terrainobj = unitlogic.IsHitTerrain(randomdis, player.gameObject.transform.position.y, out newposy);
		// With no terrain at that point, no trap is placed; otherwise the trap sits 5 above the
		// height that IsHitTerrain returns.
		if(terrainobj == null) return;
		
		GameObject obs = GameManager.instance.AddObstacle(Obstacle.ObstalceType.SlowDownTrap, randomdis, newposy+5);
		Obstacle obstacle = obs.GetComponent<Obstacle>();
		obstacle.value1 = value;
		obstacle.value2 = lasttime;
		obstacle.originID = unitlogic.playerID;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		// Scaled by 0.01, so a calculated value of 30 stores 0.3.
		value = GetCalValue() * 0.01f;
		lasttime = config.value1;
	}
}
