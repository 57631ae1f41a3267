/*
 * While the game is playing, homes its object onto a point 5 units above target, snapping onto
 * that point instead of overshooting it. The speed is minspeed plus the target's forward x speed
 * when the target has a UnitLogic.
 */
using UnityEngine;

// 追踪目标的飞行物
public class TraceTarget : MonoBehaviour {
	public Transform target;
	public float minspeed;
	private Vector3 deltapos = new Vector3(0, 5, 0);

	protected virtual void Update () {
		if(target == null || !GameManager.instance.IsPlaying())
			return;
		
		UnitLogic unit = target.GetComponent<UnitLogic>();
		// A negative x speed counts as 0: with minspeed 10, a unit speed x of 6 gives 16, while an
		// x of -6 gives 10.
		float speed = minspeed + (unit != null ? Mathf.Max(unit.GetSpeed().x, 0) : 0);
		Vector3 direction = target.position + deltapos - gameObject.transform.position;
		float step = speed * Time.deltaTime;
		// When the remaining distance fits in one step, the object lands exactly on the point
		// rather than jittering around it.
		if(direction.magnitude <= step)
			gameObject.transform.position = target.position + deltapos;
		else
			gameObject.transform.position += direction.normalized * step;
	}
}
