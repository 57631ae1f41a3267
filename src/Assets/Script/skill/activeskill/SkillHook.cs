/*
 * On a hit, spawns a hook obstacle just ahead of the caster that traces the hit unit. Its range is
 * set from distance, which comes from GetCalValue.
 */
using UnityEngine;

// 加速挂钩
public class SkillHook : SkillFireBomb
{
	protected override void OnHitVisual(UnitLogic unit)
	{
		GameObject hook = GameManager.instance.AddObstacle(Obstacle.ObstalceType.HookStart, unitlogic.gameObject.transform.position.x + Obstacle.obstacledistance, unitlogic.gameObject.transform.position.y + 5f);
		TraceTargetLimitRange target = hook.GetComponent<TraceTargetLimitRange>();
		target.target = unit.gameObject.transform;
		target.range = distance;
		target.startX = hook.transform.position.x;
		// startX records the x where the hook was spawned, next to the range it is given.
		target.minspeed = 200f;
		
		Obstacle obstacle = hook.GetComponent<Obstacle>();
		// The caster is marked immune to its own hook, and originID and targetID tie the hook to
		// the caster and the target.
		obstacle.immuneID = unitlogic.playerID;
		obstacle.originID = unitlogic.playerID;
		obstacle.targetID = unit.playerID;

		if(unitlogic is PlayerLogic) SoundManager.Instance.PlayFX_skill_hook();
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		distance = GetCalValue();
	}
}
