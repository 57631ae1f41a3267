/*
 * Offers a paid time extension during a time-trial battle. Closing ends the level as a loss, while
 * a successful payment followed by a successful server post adds trail time and resumes the game.
 */
using UnityEngine;

public class GetExtraTimePanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "CloseButton")).onClick = ButtonClick;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "PayForExtraTimeButton")).onClick = ButtonClick;
	}
	
	void OnEnable()
	{
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(this.gameObject, "PayForExtraTimeButton").transform.localPosition);
	}
	
	// Update is called once per frame
	void Update () {
		// Escape or the back key acts as Close, except while IsInFTUE is true.
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK)) {
			if (UserData.instance.IsInFTUE()) return;
			ButtonClick(GameObjectVisitor.FindChild(this.gameObject, "CloseButton"));
		}
	}
	
	void ButtonClick(GameObject button)
	{
		if (button.name == "CloseButton") {
			this.gameObject.SetActive(false);
			GameManager.instance.EndLevel(false, null);
			// Closing also hides the simulated mouse panel and turns off mouse input on the UI
			// camera.
			UIManager.instance.SimulatedMousePanel.SetActive(false);
			UIManager.instance.camera.GetComponent<UICamera>().useMouse = false;
		} else if (button.name == "PayForExtraTimeButton") {
			UnicomBehavior.Pay(UnicomBehavior.PaySMSType.Revive, delegate(string result){
				// Only a result string of "0" goes on to the server post; any other result leaves
				// the panel open. A non-zero post status ends the level as a loss.
				if(result == "0"){
					//Pay for extra time
					ActionParamPurchaseResourceByMoney param = new ActionParamPurchaseResourceByMoney();
					param.money = 2f;
				    NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret) {
						if (status != 0) {
							GameManager.instance.EndLevel(false, null);
							return;
						}
						
						//Update UI
						this.gameObject.SetActive(false);
						BattleTimeTrail.instance.AddTrailTime();
						GameManager.instance.ResumFromPayForExtraTime();
	        		});
				}
			});
		}
	}
}
