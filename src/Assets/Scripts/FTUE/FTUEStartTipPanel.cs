/*
 * Intro panel that starts the tutorial on the first click or confirm key accepted at least one
 * second after it becomes active. Both Update and the collider's click go to OnClickPanel, which
 * hides the panel and calls FTUELogic.StartFTUE only on step 0.
 */
using UnityEngine;

public class FTUEStartTipPanel : MonoBehaviour {
	public GameObject group1;
	public GameObject group2;
	private int curstep;
	private float lasttime;

	void Start () {
		var collider = gameObject.GetComponentInChildren<BoxCollider>();
		UIEventListener.Get(collider.gameObject).onClick = OnClickPanel;
		
		group1.SetActive(true);
		group2.SetActive(false);
		UIHelper.LoadTextureFromBytes("Images/ConversationImage/mihua", group1);
	}

	void Update()
	{
		// Accumulates time since Start so OnClickPanel can ignore presses in the first second.
		lasttime += Time.deltaTime;
		if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyUp (KeyCode.Space) || Input.GetKeyUp (UICamera.DPAD_CENTER) || Input.GetKeyUp (UICamera.MiGu_OK) || Input.GetKeyUp (UICamera.TongFang_OK) || Input.GetKeyUp (UICamera.TongFang_OK_66)) {
			OnClickPanel(null);
		}
	}

	void OnClickPanel(GameObject button)
	{
		if (this.lasttime < 1) {
			return ;
		}
		if (curstep == 0) {
			gameObject.SetActive(false);
			FTUELogic.instance.StartFTUE();
		}
		// Counts every accepted press, so later presses never call StartFTUE again.
		curstep++;
	}
}
