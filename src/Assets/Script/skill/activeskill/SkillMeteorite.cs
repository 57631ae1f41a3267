/*
 * A chain skill that drops a meteorite obstacle 10 units above the hit unit and keeps it following
 * that unit. After 0.6 seconds it makes the unit collide with the meteorite, removes the obstacle
 * and shows a pooled hit effect for one second.
 */
using UnityEngine;

class SkillMeteorite : SkillLockChain
{
	private float value;

	protected override void OnHitVisual(UnitLogic preplayer)
	{
		Vector3 prepos = preplayer.gameObject.transform.position;
		
		// create
		float px = 0f;
		float py = 10f;
		
		GameObject go = GameManager.instance.AddObstacle(Obstacle.ObstalceType.Meteorite, prepos.x + px, prepos.y + py);
		go.transform.localScale = Vector3.one;
		FollowMoveObjectForLwf follow = go.GetComponent<FollowMoveObjectForLwf>();
		// deltapos matches the spawn offset, so the meteorite stays 10 units above the target
		// while it follows.
		follow.deltapos = new Vector3(px, py, 0);
		follow.target = preplayer.gameObject.transform;
		
		// store value1
		Obstacle obstacle = go.GetComponent<Obstacle>();
		// value1 carries the calculated strength into the collision, and originID and targetID
		// name the caster and the target.
		obstacle.value1 = value;
		obstacle.originID = unitlogic.playerID;
		obstacle.targetID = preplayer.playerID;
		
		// disable collider
		BoxCollider box = go.GetComponent<BoxCollider>();
		// With the collider disabled, the impact comes only from the delayed ColliderWithObstacles
		// call.
		box.enabled = false;
		
		// tween
		TweenPosition tween = go.GetComponentInChildren<TweenPosition>();
		tween.ResetToBeginning();
		tween.PlayForward();
		
		// impact
		DelayExecute.Perform(0.6f, delegate(){
			// The collision is forced with the meteorite's collider before the obstacle is removed
			// by name.
			preplayer.ColliderWithObstacles( go.collider);
			
			GameManager.instance.RemoveObstacle(go.name);
			
			GameObject hiteffect = HelperObjectPool.instance.GetObject("Meteorite_Hit");
			GameObject_Hierarchy.ChangeParent(hiteffect, preplayer.effectContainer, false);
			hiteffect.transform.localPosition = new Vector3(0, 0f, -20f);
			
			DelayExecute.Perform(1f, delegate{
				HelperObjectPool.instance.RecycleObject("Meteorite_Hit", hiteffect);
			});
		});
	}
	
	protected override void UpdateConfig(PELVELIASkillConfig config)
	{
		value = GetCalValue();
	}
}
