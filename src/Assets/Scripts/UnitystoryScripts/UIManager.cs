/*
 * Runs the in-battle UI. On Start it builds the HUD, pause panel and start tip under the child
 * named Camera. The game then calls StartGame to fill the HUD, and one of the GameEnd overloads,
 * LadderFinished or GameEndError to hide it and show a result panel. Result panels are
 * instantiated on demand under the same camera and turn on the simulated mouse panel and UICamera
 * mouse input, while real-time PVP switches mouse input off at Start. The static instance is set
 * in Start, so other code can reach it only after that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour {
	public static UIManager instance;
	public GameObject hud;
	public GameObject pausepanel;

	public GameObject SimulatedMousePanel;

	public GameObject camera;
	private GameObject starttippanel;
	/// <summary>
	/// Set by HandleConnectionLost and read through isNetConnectionLost; nothing in this class
	/// clears it.
	/// </summary>
	private bool bConnectionLost = false;

	private JSCISPConfig ispconfig;
	// Use this for initialization

	void Start () 
	{
		instance = this;
		// A missing GamePadHand key, or any value other than "left", gives the right-handed HUD.
		if (!PlayerPrefs.HasKey("GamePadHand"))
		{
			hud = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/HUDRight")) as GameObject;
		}
		else 
		{
			if (PlayerPrefs.GetString ("GamePadHand").Equals ("left")) 
			{
				hud = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/HUDLeft")) as GameObject;
			}
			else 
			{
				hud = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/HUDRight")) as GameObject;
			}
		}
		pausepanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PausePanel")) as GameObject;

		starttippanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/StartTippanel")) as GameObject; 

		// Every panel is parented under this child with its local transform reset, so they all
		// render through the same UI camera.
		camera = GameObjectVisitor.FindChild(gameObject,"Camera");
		hud.ChangeParent(camera,false);
		pausepanel.ChangeParent(camera,false);
		starttippanel.ChangeParent(camera,false);

		hud.transform.localScale = Vector3.one;
		hud.transform.localPosition = Vector3.zero;

		pausepanel.transform.localScale = Vector3.one;
		pausepanel.transform.localPosition = Vector3.zero;

		starttippanel.transform.localScale = Vector3.one;
		starttippanel.transform.localPosition = Vector3.zero;

		pausepanel.SetActive(false);

		// Real-time PVP gets no start tip and no mouse input.
		if(UserData.instance.battletype == UserData.BattleType.RTPVP)
		{
			starttippanel.SetActive(false);
			SimulatedMousePanel.SetActive(false);
			camera.GetComponent<UICamera>().useMouse = false;
		}
	}

	void Update () {
	}

	public void StartGame()
	{
		hud.SetActive(true);
		UIHandler handler = hud.GetComponent<UIHandler>();
		handler.SetPlayerList(GameManager.instance.GetAllPlayers());

		SoundManager.isInGame = true;
		PlayerLogic player = PlayerLogic.instance;

		// Each skill slot index is sent to the HUD in order so its entries match the player's
		// skills.
		for(int i=0;i<player.GetSkillCount();i++)
		{
		    handler.UpdateSkillInfo(i,player.GetSkill(i));
		}

	}

	public void GameEnd(JSCPVEResult ret)
	{
		hud.SetActive(false);
		hud.GetComponent<UIHandler>().GameEnd();
		SoundManager.isInGame = false;
		// The result panel appears after a 3 second delay, and a null result shows nothing.
		DelayExecute.Perform(3f,()=>{
				if(ret != null)
				{
					// Any rewardstar above zero counts as success.
					if(GameManager.instance.rewardstar > 0)
					{
						GameObject gameoverpanel = GetGameSuccessPanel();
						gameoverpanel.GetComponent<GameOverSuccessPanel>().UpdateLabels(ret);
					}
					else
					{
						GameObject gameoverpanel = GetGameFailedPanel();
						gameoverpanel.GetComponent<GameOverFailPanel>().UpdateLabels(ret);
					}
				}
			});
	}

	public void GameEnd(JSCRTPVPResult ret,List<UnitLogic> playerlist)
	{
		hud.SetActive(false);
		hud.GetComponent<UIHandler>().GameEnd();
		SoundManager.isInGame = false;

		// Unlike the other endings, the PVP finish panel appears at once, with no delay.
		if(ret != null)
		{
				GameObject pvpfinishpanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/PVPFinishPanel")) as GameObject;
				pvpfinishpanel.ChangeParent(GameObjectVisitor.FindChild(gameObject,"Camera"),false);
				pvpfinishpanel.transform.localScale = Vector3.one;
				pvpfinishpanel.transform.localPosition = Vector3.zero;
				pvpfinishpanel.SetActive(true);
				pvpfinishpanel.GetComponent<PVPFinishPanel>().UpdateLabels(ret,playerlist);
		}
	}

	public void GameEnd(JSCPVPResult ret)
	{
		hud.SetActive(false);
		hud.GetComponent<UIHandler>().GameEnd();

		DelayExecute.Perform(3f,()=>{
			int index = PlayerLogic.instance.GetIndex();
			// GetIndex values 0 to 2 count as a win, except in WarriorRoad battles, where only 0
			// does.
			bool win = index < 3;
			if(UserData.instance.battletype == UserData.BattleType.WarriorRoad)
			{
				win = index == 0;
				Debug.Log ("WarriorRoad : "+win);
			}

			if(win)
			{
				GameObject gameoverpanel = GetGameSuccessPanel();
				gameoverpanel.GetComponent<GameOverSuccessPanel>().UpdateLabels(ret);
			}
			else
			{
				GameObject gameoverpanel = GetGameFailedPanel();
				gameoverpanel.GetComponent<GameOverFailPanel>().UpdateLabels(ret);
			}
		});

	}

	public void ShowLevelUpPanel(int oldlevel, int newlevel)
	{
		// Returns when the level did not rise.
		if(newlevel <= oldlevel)
		{
			return;
		}

		DelayExecute.Perform(4.5f,()=>{
			GameObject powerUpGo = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LevelUpPanel")) as GameObject;
			// Parented to the manager's first child rather than to the child found by the name
			// Camera.
			powerUpGo.ChangeParent(instance.gameObject.transform.GetChild(0).gameObject,false);
			powerUpGo.transform.localScale = Vector3.one;
			powerUpGo.transform.localPosition = Vector3.zero;
			powerUpGo.GetComponent<LevelUpPanel>().SetData(oldlevel, newlevel);
            powerUpGo.SetActive(true);
		});
	}

	public void LadderFinished(PELVELIALadderResult ret)
	{
		hud.SetActive(false);
		hud.GetComponent<UIHandler>().GameEnd();

		DelayExecute.Perform(3f, ()=>{
			// After 3 seconds, a non-null result opens the ladder panel and re-enables mouse
			// input.
			if(ret != null)
			{
				GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/LadderFinishPanel")) as GameObject;
				go.ChangeParent(GameObjectVisitor.FindChild(gameObject, "Camera"), false);
				go.transform.localScale = Vector3.one;
				go.GetComponent<LadderFinishPanel>().UpdateLabels(ret);
				UIManager.instance.SimulatedMousePanel.SetActive(true);
				camera.GetComponent<UICamera>().useMouse = true;
			}
		});
	}

	public void GameEndError()
	{
		hud.SetActive(false);
		hud.GetComponent<UIHandler>().GameEnd();

		// Opens the success panel without filling its labels.
		GameObject gameoverpanel = GetGameSuccessPanel();

		gameoverpanel.SetActive(true);
	}

	public void UpdateSkillState(UnitLogic player, float preparetime, string iconname)
	{
		// Forwards to the HUD's UIHandler, so Start must already have created the HUD.
		UIHandler handler = hud.GetComponent<UIHandler>();
		handler.UpdateSkillState(player, preparetime, iconname);
	}

	public void BreakPrepare(UnitLogic player)
	{
		UIHandler handler = hud.GetComponent<UIHandler>();
		handler.BreakPrepare(player);
	}

	public void HandleConnectionLost() 
	{
		bConnectionLost = true;

		// The lost-connection panel appears only while the HUD is active, which StartGame sets and
		// the endings here clear; the flag is set either way.
		if (this.hud.activeSelf)
		{
			GameObject go = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/ConnectionLostPanel")) as GameObject;
			go.ChangeParent(GameObjectVisitor.FindChild(gameObject,"Camera"),false);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.SetActive(true);

			// GameObject.Find sees only active objects, so an inactive LoadingRoot is left alone.
			GameObject.Destroy(GameObject.Find("LoadingRoot"));
		}
	}

	public bool isNetConnectionLost ()
	{
		return bConnectionLost;
	}

	private GameObject GetGameSuccessPanel()
	{
		GameObject gameoverpanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GameOverSuccessPanel")) as GameObject;
		gameoverpanel.ChangeParent(GameObjectVisitor.FindChild(gameObject,"Camera"),false);
		gameoverpanel.transform.localScale = Vector3.one;
		gameoverpanel.transform.localPosition = Vector3.zero;
		gameoverpanel.SetActive(true);
		UIManager.instance.SimulatedMousePanel.SetActive(true);
		camera.GetComponent<UICamera>().useMouse = true;
		return gameoverpanel;
	}

	private GameObject GetGameFailedPanel()
	{
		GameObject gameoverpanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GameOverFailPanel")) as GameObject;
		gameoverpanel.ChangeParent(GameObjectVisitor.FindChild(gameObject,"Camera"),false);
		gameoverpanel.transform.localScale = Vector3.one;
		gameoverpanel.transform.localPosition = Vector3.zero;
		camera.GetComponent<UICamera>().useMouse = true;
		SimulatedMousePanel.SetActive(true);
		gameoverpanel.SetActive(true);
		return gameoverpanel;
	}

	private void GoToBuyResourceGiftPackPanel()
	{
		// Does nothing during FTUE.
		if(UserData.instance.IsInFTUE())
		{
			return;
		}
		// The ISP config is read from the data file on every call, and its resourcepack entry
		// fills the panel.
		ispconfig = ReadFileTool.AddressToClass<JSCISPConfig>("Data/ISPConfig");

		GameObject buygiftpackpanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/BuyGiftPackPanel")) as GameObject;
		buygiftpackpanel.ChangeParent(GameObjectVisitor.FindChild(gameObject,"Camera"),false);
		buygiftpackpanel.transform.localScale = Vector3.one;
		buygiftpackpanel.transform.localPosition = Vector3.zero;
		buygiftpackpanel.SetActive(true);
		buygiftpackpanel.GetComponent<BuyGiftPackPanel>().ShowGiftPack(BuyGiftPackPanel.GiftPackType.Resource,ConfigManager.instance.GetMessageByKey("GIFTPACK_RESOURCE"),ispconfig.resourcepack,()=>{
			Debug.Log ("Resource GiftPack bought!!!");
		});
	}

    /// <summary>
    /// Returns the shown panel so the caller can fill it; mouse input is enabled as for the result
    /// panels.
    /// </summary>
    public GameObject GetExtraTimePanel()
    {
        GameObject extraInfoPanel = GameObject.Instantiate(AssetManager.instance.LoadAsset("UI/GetExtraTimePanel")) as GameObject;
        extraInfoPanel.ChangeParent(GameObjectVisitor.FindChild(gameObject, "Camera"), false);
        extraInfoPanel.transform.localScale = Vector3.one;
        extraInfoPanel.transform.localPosition = Vector3.zero;
        extraInfoPanel.SetActive(true);
        instance.SimulatedMousePanel.SetActive(true);
        camera.GetComponent<UICamera>().useMouse = true;
        return extraInfoPanel;
    }

}
