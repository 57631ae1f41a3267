/*
 * Drops a gravity trap obstacle on the terrain ahead of the hit unit. The obstacle stores the
 * square root of the config strength and the trap duration.
 */
using UnityEngine;

// 重力陷阱
public class SkillGravityTrap : SkillTrap
{
	private float value = 0f;

	protected override void OnHitVisual(UnitLogic player)
	{
		// With int arguments Random.Range leaves out the upper bound, so the offset runs from 80
		// to 99.
		float randomdis = player.gameObject.transform.position.x + Random.Range(80, 100);
		float posy = player.gameObject.transform.position.y;
		
		// 越过了最大距离类
		if( randomdis > player.maxdistance )
		{
			return;
		}
		
		// 创建陷阱
		float newposy = 0f;
		// newposy receives the terrain height at that x. If no terrain is found, no trap is made.
		GameObject terrainobj = unitlogic.IsHitTerrain(randomdis, posy, out newposy);
		if(terrainobj == null) return;
		
		// The name joins the type name, the x position and the current time, so that traps made
		// one after another get distinct names.
		string obstaclename = ObstacleManager.instance.GetNameByType(Obstacle.ObstalceType.GravityTrap) + randomdis.ToString() + "_" + Time.time.ToString();
		GameObject obs = GameManager.instance.AddObstacle(Obstacle.ObstalceType.GravityTrap, randomdis, newposy+5, obstaclename);
		GameObjectVisitor.VisitChildren( obs, delegate(GameObject go){
			// The colour is set now and set again when the child finishes loading, so children
			// that load late also get it.
			go.GetComponent<EffectAnimationObject>().loadcallback = delegate(){
				UpdateColor(go);
			};
			UpdateColor(go);
		}, 0);

		Obstacle obstacle = obs.GetComponent<Obstacle>();
		obstacle.value1 = Mathf.Sqrt(value);
		obstacle.value2 = lasttime;
		obstacle.originID = unitlogic.playerID;
	}

	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		// For example, a config value of 400 gives a value of 4, which is stored on the obstacle
		// as value1 = 2.
		value = config.value1 / 100f;
		lasttime = GetCalValue();
	}
}
