/*
 * Keeps its object at target's position plus deltapos, set in LateUpdate so it follows the
 * target's movement for that frame; with no target it stays put.
 */
using UnityEngine;

public class FollowMoveObjectForLwf : MonoBehaviour {
	public Transform target;
	public Vector3 deltapos;

	void LateUpdate () {
		if(target != null)
			gameObject.transform.position = target.position + deltapos;
	}
}
