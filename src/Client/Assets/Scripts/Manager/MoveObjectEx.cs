/*
 * Moves by speed per second while bobbing within a band maxYDistance tall. The vertical speed
 * grows by accelerate and resets at each edge of the band, where the direction flips. Init must
 * run first to place the band.
 */
using UnityEngine;

// 水平移动，同时在 maxYDistance 范围内上下起伏
public class MoveObjectEx : MonoBehaviour {
	public float maxYDistance;
	public Vector3 speed;
	public float accelerate;
	private float miny;
	private float yspeed;
	private bool bDown;

	public void Init(bool begindown, float ypos) {
		bDown = begindown;
		// Starting downward puts the band below ypos: ypos 10 with maxYDistance 4 gives 6 to 10.
		// Starting upward gives 10 to 14.
		miny = begindown ? ypos - maxYDistance : ypos;
		yspeed = 0;
	}

	void Update () {
		yspeed += accelerate * Time.deltaTime;
		Vector3 pos = transform.localPosition + speed * Time.deltaTime;
		pos.y += (bDown ? -yspeed : yspeed) * Time.deltaTime;
		if (pos.y <= miny || pos.y >= miny + maxYDistance) {
			// Clamping puts the object back on the edge it crossed, so it never drifts out of the
			// band.
			pos.y = Mathf.Clamp(pos.y, miny, miny + maxYDistance);
			bDown = !bDown;
			yspeed = 0;
		}
		transform.localPosition = pos;
	}
}
