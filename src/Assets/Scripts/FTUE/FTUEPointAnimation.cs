/*
 * While enabled, reveals the points one by one every 0.2 s, holds the full row briefly, then hides
 * them all and repeats. With three points, ticks 0 to 2 each show a point, ticks 3 and 4 show
 * nothing, and tick 5 hides all and restarts, giving a 1.2 s cycle.
 */
using UnityEngine;

public class FTUEPointAnimation : MonoBehaviour
{
	public GameObject[] pointlist;
	private int maxIndex;
	private int curindex;
	void Start()
	{
	}
	
	void Update()
	{
	}

	void OnEnable()
	{
		InvokeRepeating("ShowPoint", 0, 0.2f);
		curindex = 0;
		maxIndex = pointlist.Length - 1;
		foreach(var it in pointlist) {
			it.SetActive(false);
		}
	}

	void OnDisable()
	{
		// Stops the repeating call so that enabling again does not stack a second one.
		CancelInvoke();
	}

	void ShowPoint()
	{
		if (this.curindex <= maxIndex) {
			pointlist [this.curindex].SetActive(true);
		}
		if (this.curindex == maxIndex + 3) {
			this.curindex = 0;
			foreach(var it in pointlist) {
				it.SetActive(false);
			}
		} else {
			this.curindex += 1;
		}
	}
}
