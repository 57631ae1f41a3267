/*
 * Keeps a background rig locked to the camera's x in LateUpdate and measures the camera's speed.
 * While the camera moves right at 1 unit per second or faster, Update scrolls each ground layer
 * left at its own speed.
 */
using UnityEngine;

public class ScrollGroundManager : MonoBehaviour {
	
	public static ScrollGroundManager instance;
	
	public GameObject background;
	public GameObject[] scrollground;
	public float[] speedlist;
	public float ypos;
	
	private float cameraspeed; // 镜头移动速度
	private float preXPos;
	
	void Start () {
		instance = this;
		preXPos = this.gameObject.transform.position.x;
	}
	
	void Update () {
		// cameraspeed comes from the previous LateUpdate, so layers freeze when the camera stops
		// or moves left.
		if (cameraspeed < 1) {
			return;
		}
		float delta = Time.deltaTime;
		// speedlist must have at least as many entries as scrollground.
		for (int i = 0; i < scrollground.Length; ++i) {
			GameObject ground = scrollground[i];
			ground.transform.localPosition += Vector3.left * speedlist[i] * delta;
			// A layer that passes x -300 jumps to x 300 to repeat.
			if (ground.transform.localPosition.x < -300) {
				ground.transform.localPosition = new Vector3(300, ground.transform.localPosition.y, ground.transform.localPosition.z);
			}
		}
	}
	
	void LateUpdate () {
		
		float newPos = Camera.main.transform.position.x;
		
		this.gameObject.transform.position = new Vector3(newPos, ypos, 250);
		
		cameraspeed = (newPos - preXPos) / Time.deltaTime;
		preXPos = newPos;
	}
}
