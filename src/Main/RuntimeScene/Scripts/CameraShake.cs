/*
 * DoShake starts a shake lasting shaketime seconds. Until it ends, each LateUpdate adds a random
 * offset of up to amplitude in x and y to the position. Subclasses change the offset through
 * GetOffset.
 */
using UnityEngine;

// 摄像机震动
public class CameraShake : MonoBehaviour {
	public float shaketime = 0.3f;
	public float amplitude = 1f;
	private float curtime;

	public void DoShake () {
		// Calling it during a shake restarts the full time instead of adding to it.
		curtime = shaketime;
	}

	protected virtual Vector3 GetOffset () {
		return new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
	}

	void LateUpdate () {
		if(curtime <= 0)
			return;
		curtime -= Time.deltaTime;
		// Each offset is added to the current position and is not taken back here.
		gameObject.transform.position += GetOffset();
	}
}
