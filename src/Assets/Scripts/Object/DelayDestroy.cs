/*
 * Counts delay down by frame time and destroys its object once delay reaches zero; a delay of zero
 * or less destroys it on the first Update.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour {
	public float delay;

	void Update () {
		delay -= Time.deltaTime;
		if(delay <= 0)
			Destroy(gameObject);
	}
}
