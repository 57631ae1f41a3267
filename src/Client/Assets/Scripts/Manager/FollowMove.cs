/*
 * Each frame, moves the local position toward target, with each axis stepping at most |speed| of
 * that axis per frame (not per second) and stopping exactly on target without overshooting.
 */
using UnityEngine;

// 每帧按速度移向目标位置
public class FollowMove : MonoBehaviour {
	public Vector3 target;
	public Vector3 speed;

	void Update () {
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.MoveTowards(pos.x, target.x, Mathf.Abs(speed.x)),
			Mathf.MoveTowards(pos.y, target.y, Mathf.Abs(speed.y)),
			Mathf.MoveTowards(pos.z, target.z, Mathf.Abs(speed.z)));
	}
}
