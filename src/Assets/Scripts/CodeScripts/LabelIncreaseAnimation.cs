/*
 * Counts a label's number from a start value to an end value over a set time. PlayAnimation sets
 * the per-second rate, and Update steps it each frame, then finishes by showing the exact end
 * value.
 */
using UnityEngine;

public class LabelIncreaseAnimation : MonoBehaviour {

	float 	lasttime;
	float 	curvalue;
	float 	dstvalue;
	float 	delta;
	bool 	bInAnimation;

	UILabel label;
	string strformat;

	void Start () {
		label = gameObject.GetComponent<UILabel> ();
	}

	void Update () {
		if(bInAnimation == false)
		{
			return;
		}

		lasttime -= Time.deltaTime;
		curvalue += delta*Time.deltaTime;
		label.text = string.Format(strformat,curvalue);
		if(lasttime<0)
		{
			label.text = string.Format(strformat,dstvalue);
			bInAnimation = false;
		}
	}

	public void PlayAnimation(float start,float end,float time,string format)
	{
		bInAnimation = true;
		curvalue = start;
		dstvalue = end;
		// E.g. 0 to 100 over 2 seconds gives 50 per second.
		delta = (end - start) / time;
		strformat = format;

		lasttime = time;
	}
}
