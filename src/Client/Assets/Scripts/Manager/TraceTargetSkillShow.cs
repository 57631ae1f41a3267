/*
 * Flies toward target plus deltapos at minspeed units per second. Within one frame's step it snaps
 * onto that point, so it never overshoots. It does nothing while there is no target.
 */
using UnityEngine;

// 技能展示中的追踪飞行物
public class TraceTargetSkillShow : MonoBehaviour {
	public Transform target;
	public float minspeed;
	public Vector3 deltapos;

	void Update () {
		if (target == null) {
			return;
		}
		Vector3 direction = target.position + deltapos - transform.position;
		float step = minspeed * Time.deltaTime;
		if (direction.magnitude <= step) {
			transform.position = target.position + deltapos;
		}
		else {
			transform.position += direction.normalized * step;
		}
	}
}
