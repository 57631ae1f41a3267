/*
 * Homes like TraceTarget, but once its x is more than range past startX it drops target, which
 * stops base.Update, and removes itself from GameManager's obstacles by name.
 */
using UnityEngine;

// 超出距离后消失的追踪物
public class TraceTargetLimitRange : TraceTarget {
	public float range;
	public float startX;

	protected override void Update () {
		base.Update();
		if(gameObject.transform.position.x - startX > range)
		{
			target = null;
			// The x check repeats every later frame while the object stays past the limit, so this
			// call can run again with the same name.
			GameManager.instance.RemoveObstacle(gameObject.name);
		}
	}
}
