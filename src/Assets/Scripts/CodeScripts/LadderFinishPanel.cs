/*
 * Result panel for a finished ladder run. On enable it replays every position, scale and alpha
 * tween in its children and points the simulated mouse at the OK button. UpdateLabels fills the
 * reward, distance and best-distance labels from a ladder result and loads the current card's
 * front animation into the portrait. The OK button, or Escape or back while IsInFTUE is false,
 * clears the scene, sets the PK panel as the battle-finish hyperlink and loads the "ui" level.
 */
using UnityEngine;

public class LadderFinishPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"OKButton")).onClick 
			= OnClickBackButton;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(UICamera.KEYCODE_BACK))
		{
			if(UserData.instance.IsInFTUE())
			{
				return;
			}
			
			OnClickBackButton(null);
		}	
	}
	
	void OnEnable()
	{
		TweenPosition [] positions = gameObject.GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition position in positions)
		{
			// Resetting before playing makes each tween start again from its start value every
			// time the panel is enabled, instead of staying at its end state.
			position.ResetToBeginning();
			position.PlayForward();
		}
		
		TweenScale[] scales = gameObject.GetComponentsInChildren<TweenScale>();
		foreach(TweenScale scale in scales)
		{
			scale.ResetToBeginning();
			scale.PlayForward();
		}
		
		TweenAlpha[] alphas = gameObject.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha alpha in alphas)
		{
			alpha.ResetToBeginning();
			alpha.PlayForward();
		}
		
		SimulatedMouse.instance.setZuoBiao(GameObjectVisitor.FindChild(gameObject,"OKButton").transform.localPosition);
	}
	
	public void UpdateLabels(PELVELIALadderResult result)
	{
		GameObjectVisitor.FindChild(gameObject,"coinvalue").GetComponent<UILabel>().text = "+"+result.coin.ToString();
		GameObjectVisitor.FindChild(gameObject,"skillpointvalue").GetComponent<UILabel>().text = "+"+result.skillpoint.ToString();
		GameObjectVisitor.FindChild(gameObject,"reputationvalue").GetComponent<UILabel>().text = "+"+result.warriorcoin.ToString();
		
		GameObjectVisitor.FindChild(gameObject,"distance").GetComponent<UILabel>().text = result.distance.ToString();
		GameObjectVisitor.FindChild(gameObject,"BestResultLabel").GetComponent<UILabel>().text = 
			result.bestdistance==-1?"0":result.bestdistance.ToString();;
		GameObjectVisitor.FindChild(gameObject,"RankChange").GetComponent<UILabel>().text = string.Empty;
		
		UserData userData = UserData.instance;
		PELVELIACardConfig config = ConfigManager.instance.GetCardConfigByID (userData.cardlist[userData.curcardindex]);
		AssetManager.instance.LoadLWFCharacterAssets(config.frontanimation, GameObjectVisitor.FindChild(gameObject,"CharacterPortrait"));
	}
	
	void OnClickBackButton(GameObject button)
	{
		GameManager.instance.ClearScene ();
		UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PKPanel);
		Application.LoadLevel("ui");
		// After the level load is requested, the simulated mouse panel is hidden and mouse input
		// on the UI camera is turned off.
		UIManager.instance.SimulatedMousePanel.SetActive(false);
		UIManager.instance.camera.GetComponent<UICamera>().useMouse = false;		
	}
}
