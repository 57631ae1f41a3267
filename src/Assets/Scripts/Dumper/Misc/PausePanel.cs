/*
 * Runs the pause menu for a level in progress. Start sends the Play, Exit and Again buttons to one
 * handler. OnEnable resets a one-click guard and turns Exit and Again on or off. The handler
 * resumes, leaves or restarts the level through GameManager.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {
	#region MonoBehaviour overrides

	private void Start () {
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "PlayButton")).onClick = ButtonClick;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "ExitButton")).onClick = ButtonClick;
		UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "AgainButton")).onClick = ButtonClick;
	}
	
	private void Update () {
	}

	private void OnEnable()
	{
		// Reset each time the panel is enabled, so every showing acts on at most one button press;
		// later clicks are ignored until the panel is enabled again.
		bAlreadyHandle = false;
		bool disablebutton = UserData.instance.IsInFTUE ();
		GameObjectVisitor.FindChild(gameObject, "ExitButton").GetComponent<UIButton>().isEnabled = !(disablebutton);
		// Both buttons are off during FTUE, and Again also needs CheckIfCanRestart(true) to pass.
		GameObjectVisitor.FindChild(gameObject, "AgainButton").GetComponent<UIButton>().isEnabled = !(disablebutton) && UserData.instance.CheckIfCanRestart(true);
	}

	#endregion

	private void ButtonClick(GameObject button) 
	{
		if (bAlreadyHandle)
			return;
		bAlreadyHandle = true;

		if (button.name == "PlayButton")
		{
			GameManager.instance.ResumeGame();
			SoundManager.Instance.PlayFX_countdown_3 ();
		}
		else if (button.name == "ExitButton")
		{
			UserData.BattleType battletype = UserData.instance.battletype;
			// Sets where Exit leads afterwards: these four battle types go to level select and
			// every other type goes to the PK panel.
			if (battletype == UserData.BattleType.PVE || battletype == UserData.BattleType.TimeTrail || battletype == UserData.BattleType.KnockOut || battletype == UserData.BattleType.Zombie)
			{
				UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.LevelSelect);
			}
			else
			{
				UserData.instance.SetBattleFinishHyperLink(UserData.BattleFinishHyperLink.PKPanel);
			}

			// Ladder, CoinTemple and MagicSchool hide the panel and call EndLevel(false, null);
			// all other types call SkipLevel instead.
			if (battletype == UserData.BattleType.Ladder ||
			    battletype == UserData.BattleType.CoinTemple ||
			    battletype == UserData.BattleType.MagicSchool)
			{
				gameObject.SetActive(false);
				GameManager.instance.EndLevel(false, null);
			}
			else
			{
				GameManager.instance.SkipLevel();
			}
		}
		else if (button.name == "AgainButton")
		{
			GameManager.instance.RestartLevel ();
		}
	}

	bool bAlreadyHandle = false;
}
