/*
 * Walks its object back and forth along local x around its starting x, turning once it is range or
 * more away from that start.
 */
using UnityEngine;

// 在出生点左右来回巡逻
public class Patrol : MonoBehaviour {
	public float speed = 5;
	public float range = 10;
	private float originx;
	/// <summary>
	/// Starts by moving toward negative x.
	/// </summary>
	private float dir = -1;

	void Start () {
		originx = gameObject.transform.localPosition.x;
	}

	void Update () {
		Vector3 pos = gameObject.transform.localPosition;
		pos.x += dir*speed*Time.deltaTime;
		if(Mathf.Abs(pos.x - originx) >= range)
			dir = Mathf.Sign(originx - pos.x);
		gameObject.transform.localPosition = pos;
	}
}
