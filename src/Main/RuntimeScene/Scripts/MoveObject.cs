/*
 * Moves its object by speed units per second in world space every frame, with no start flag and no
 * pause check.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {
	public Vector3 speed;

	void Update () {
		gameObject.transform.position += speed*Time.deltaTime;
	}
}
