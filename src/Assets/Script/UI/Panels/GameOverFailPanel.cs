/*
 * Shows the defeat screen after a battle: it fills in the rewards and a list of up to four
 * players, and routes each button to a scene change. Start binds the five buttons once, while
 * OnEnable replays the entrance tweens, the fail sound and the SimulatedMouse position each time
 * the panel is shown. Callers pick the UpdateLabels overload for a PVP or a PVE result; both share
 * UpdatePlayerIndex and both decide whether the Again button is visible. Every button handler
 * calls GameManager.ClearScene before loading another scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameOverFailPanel : MonoBehaviour
{
	AudioSource audiosource;
	AudioClip audioclip;
	void Start()
	{
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "BackButton")).onClick = OnClickBackButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "AgainButton")).onClick = OnClickAgainButton;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "UpgradeEquipButton")).onClick = OnClickUpgradeEquip;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "UpgradeSkillButton")).onClick = OnClickUpgradeSkill;
		UIEventListener.Get(GameObjectVisitor.FindChild(this.gameObject, "GoToTreasureBox")).onClick = OnClickGoToTreasure;
	}
	
	void OnEnable()
	{
		// Every position, scale, alpha and rotation tween under the panel is rewound and played
		// forward, so the entrance animation restarts on each activation and not only the first.
		TweenPosition[] posList = this.gameObject.GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition tw in posList) {
			tw.ResetToBeginning();
			tw.PlayForward();
		}
		TweenScale[] sList =this.gameObject.GetComponentsInChildren<TweenScale>();
		foreach(TweenScale tw in sList) {
			tw.ResetToBeginning();
			tw.PlayForward();
		}
		TweenAlpha[] aList = this.gameObject.GetComponentsInChildren<TweenAlpha>();
		foreach (TweenAlpha tw in aList) {
			tw.ResetToBeginning();
			tw.PlayForward();
		}
		TweenRotation[] rList = this.gameObject.GetComponentsInChildren<TweenRotation>();
		foreach (TweenRotation tw in rList) {
			tw.ResetToBeginning();
			tw.PlayForward();
		}
		SoundManager.Instance.PlayFX_end_fail();
		SimulatedMouse.instance.setZuoBiao(new Vector3(898, -455, 0));
	}
	
	public void UpdateLabels(JSCPVPResult result)
	{
		UserData userdata = UserData.instance;
		// A null result leaves the reward labels as they were, but the player list and the Again
		// button are still refreshed.
		if(result != null) {
			GameObjectVisitor.FindChild(this.gameObject, "coinvalue").GetComponent<UILabel>().text = "+" + result.coin;
			GameObjectVisitor.FindChild(this.gameObject, "skillpointvalue").GetComponent<UILabel>().text = "+" + result.skillpoint;
			GameObjectVisitor.FindChild(this.gameObject, "expvalue").GetComponent<UILabel>().text = "+" + result.exp;
		}
		
		UpdatePlayerIndex(userdata);
		
		GameObject restartbutton = GameObjectVisitor.FindChild(this.gameObject, "AgainButton");
		restartbutton.SetActive(userdata.CheckIfCanRestart(false));
	}

	public void UpdateLabels(JSCPVEResult result)
	{
		UserData userdata = UserData.instance;
		
		if (result != null) {
			GameObjectVisitor.FindChild(this.gameObject, "coinvalue").GetComponent<UILabel>().text = "+" + result.coin;
			GameObjectVisitor.FindChild(this.gameObject, "skillpointvalue").GetComponent<UILabel>().text = "+" + result.skillpoint;
			GameObjectVisitor.FindChild(this.gameObject, "expvalue").GetComponent<UILabel>().text = result.exp.ToString();
		}
			
		UpdatePlayerIndex(userdata);
		
		GameObject restartbutton = GameObjectVisitor.FindChild(this.gameObject, "AgainButton");
		restartbutton.SetActive(userdata.CheckIfCanRestart(false));
	}
	
	void UpdatePlayerIndex(UserData userdata)
	{
		List<UnitLogic> playerlist = GameManager.instance.GetAllPlayers();
		// Slots are numbered from 1, so player i fills rankname(i+1) and HeadIcon(i+1). The player
		// whose name equals the local nickname gets the selected_board9 frame on that slot's
		// Sprite child.
		for (int i = 0; i < playerlist.Count; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "rankname"+(i+1).ToString()).GetComponent<UILabel>().text = playerlist[i].name;
			GameObjectVisitor.FindChild(this.gameObject, "HeadIcon"+(i+1).ToString()).GetComponent<UISprite>().spriteName = playerlist[i].icon;
			if (userdata.nickname == playerlist[i].name) {
				GameObjectVisitor.FindChild(GameObjectVisitor.FindChild(this.gameObject, "rankname"+(i+1).ToString()), "Sprite").GetComponent<UISprite>().spriteName = "selected_board9";
			}
		}
		// Hides the unused slots up to four; for example, with 2 players rankname3 and rankname4
		// are deactivated. Only the rankname objects are deactivated here.
		for (int i = playerlist.Count; i < 4; i++) {
			GameObjectVisitor.FindChild(this.gameObject, "rankname"+(i+1).ToString()).SetActive(false);
		}
	}
	
	void OnClickBackButton(GameObject button)
	{
		GameManager.instance.ClearScene();
		// PVE, KnockOut, TimeTrail and Zombie battles return to level selection, and every other
		// battle type returns to the PK panel. The link is stored in UserData before the ui scene
		// loads.
		if(UserData.instance.battletype == UserData.BattleType.PVE || UserData.instance.battletype == UserData.BattleType.KnockOut || UserData.instance.battletype == UserData.BattleType.TimeTrail || UserData.instance.battletype == UserData.BattleType.Zombie) {
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.LevelSelect);
		} else {
			UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PKPanel);
		}
		Application.LoadLevel("ui");
	}
	
	void OnClickAgainButton(GameObject go)
	{
		// Restarting loads the loading scene without setting a battle-finish link.
		GameManager.instance.ClearScene();
		
		Application.LoadLevel("loading");
	}
	
	void OnClickUpgradeEquip(GameObject go)
	{
		// The upgrade and treasure handlers follow the same pattern as Back, each storing its own
		// link (UpgradeEquip, UpgradeSkill, ShopPanel) before loading ui.
		GameManager.instance.ClearScene();
		UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.UpgradeEquip);
		Application.LoadLevel("ui");
	}
	
	void OnClickUpgradeSkill(GameObject go)
	{
		GameManager.instance.ClearScene();
		UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.UpgradeSkill);
		Application.LoadLevel("ui");
	}
	
	void OnClickGoToTreasure(GameObject go)
	{
		GameManager.instance.ClearScene();
		UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.ShopPanel);
		Application.LoadLevel("ui");
	}
}
