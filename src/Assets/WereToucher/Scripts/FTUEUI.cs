/*
 * Runs the HUD for a session controlled by FTUELogic. Start wires NGUI listeners and Update maps
 * keys to the same handlers, and every handler forwards a UIMessageInfo value to
 * FTUELogic.UIMessage. Each frame, Update also refills and redraws the fly bar, but only while
 * FTUELogic reports playing and not waiting on UI. The public Show/Hide, GameEnd and collider
 * methods only change panels; they hold no game rules.
 */
using UnityEngine;

public class FTUEUI : MonoBehaviour {

	public static FTUEUI instance;
	public UILabel hplabel;

	public UILabel charactername;
	public UISprite charactericon;
	/// <summary>
	/// Start replaces this default with the user's max fly buff value. It only scales the label
	/// text, because flybuff itself is kept between 0 and 1.
	/// </summary>
	private float flybuffmax = 100;

	private UILabel flylabel;
	public GameObject jumpbutton;
	public GameObject speedupbutton;
	public GameObject skill1;
	public GameObject skill2;

	public GameObject flybuffbar;

	public GameObject conversation;
	public GameObject gameendpanel;
	public GameObject buttonindicator;
	public GameObject sliderindicator;

	public GameObject jump1indicator;
	public GameObject jump2indicator;
	public GameObject jump3indicator;
	bool isPlayed = false;

	public float flybuff {
		get;set;
	}
	
	/// <summary>
	/// instance is assigned first, then labels and the icon are filled from UserData. The icon is
	/// the card config of the card id at curcardindex in cardlist. Listeners are assigned rather
	/// than added, so they replace any earlier ones on those objects.
	/// </summary>
	void Start () {
		instance = this;
		// Hidden for the run; GameEnd shows it again when a result arrives.
		SimulatedMouse.instance.gameObject.SetActive(false);
		hplabel.text = UserData.instance.GetHP().ToString();
		charactername.text = UserData.instance.nickname;
		charactericon.spriteName = ConfigManager.instance.GetCardConfigByID(UserData.instance.cardlist[UserData.instance.curcardindex]).headicon;
		flybuffmax = UserData.instance.GetMaxFlyBuffValue();
		flylabel = GameObjectVisitor.FindChild(flybuffbar, "Label").GetComponent<UILabel>();
		UIEventListener.Get(jumpbutton).onPress = OnPressJumpButton;
		UIEventListener.Get(speedupbutton).onClick = OnClickSpeedUpButton;
		UIEventListener.Get(skill1).onClick = OnClickSkill1;
		UIEventListener.Get(skill2).onClick = OnClickSkill2;
		UIEventListener.Get(GameObjectVisitor.FindChild(conversation, "CharacterImage")).onClick = OnClickConversation;
	}


	/// <summary>
	/// Created on the first show or hide call and reused after that, so repeated calls restart the
	/// same tweens instead of stacking new components.
	/// </summary>
	TweenPosition tweenpos1;
	TweenAlpha tweenalpha1;

	TweenPosition tweenpos2;
	TweenAlpha tweenalpha2;

	/// <summary>
	/// The chain stops at the first match, so at most one handler fires per frame. Space release
	/// and JoystickButton0 press always reach speed-up. On the DPAD and vendor OK keys, pressing
	/// triggers speed-up and releasing triggers the conversation click, and so does releasing
	/// Return.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(UICamera.DPAD_CENTER) || Input.GetKeyDown(UICamera.MiGu_OK)
		    || Input.GetKeyDown(UICamera.TongFang_OK) || Input.GetKeyDown(UICamera.TongFang_OK_66)) {
			OnClickSpeedUpButton(null);
		} else if (Input.GetKeyDown(KeyCode.UpArrow)) {
			OnPressJumpButton(null, true);
		} else if (Input.GetKeyUp(KeyCode.UpArrow)) {
			OnPressJumpButton(null, false);
		} else if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			OnClickSkill1(null);
		} else if (Input.GetKeyUp(KeyCode.DownArrow)) {
			OnClickSkill2(null);
		} else if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(UICamera.DPAD_CENTER)
		           || Input.GetKeyUp(UICamera.MiGu_OK) || Input.GetKeyUp(UICamera.TongFang_OK) || Input.GetKeyUp(UICamera.TongFang_OK_66)) {
			OnClickConversation(null);
		}

		if (!FTUELogic.instance.IsPlaying() || FTUELogic.instance.IsWaitingUI()) return;
		// The bar refills at 0.5 per second while not flying, so an empty bar fills in 2 seconds.
		// This method never lowers it except by clamping.
		if(!FTUELogic.instance.IsFlying()) flybuff += Time.deltaTime * 0.5f;
		flybuff = Mathf.Clamp(flybuff, 0.0f, 1.0f);
		flybuffbar.GetComponent<UISlider>().value = flybuff;
		// Shows the absolute amount, truncated: flybuffmax 150 at flybuff 0.333 gives 49.
		flylabel.text = ((int)(flybuffmax * flybuff)).ToString();
		
	}

	/// <summary>
	/// No explicit numbers, so these run from 0 to 5 in declaration order.
	/// </summary>
	public enum UIMessageInfo {
		Msg_JumpPressDown,
		Msg_JumpPressUp,
		Msg_SpeedUp,
		Msg_Skill1,
		Msg_Skill2,
		ClickBg
	}

	void OnPressJumpButton(GameObject go, bool bPress) {
		if(bPress) {
			FTUELogic.instance.UIMessage(UIMessageInfo.Msg_JumpPressDown);
		} else {
			FTUELogic.instance.UIMessage(UIMessageInfo.Msg_JumpPressUp);
		}
	}

	void OnClickSpeedUpButton(GameObject button) {
		FTUELogic.instance.UIMessage(UIMessageInfo.Msg_SpeedUp);
	}

	void OnClickSkill1(GameObject button) {
		FTUELogic.instance.UIMessage(UIMessageInfo.Msg_Skill1);
	}
	void OnClickSkill2(GameObject button) {
		if(!isPlayed) {
			FTUEAudioManagement.Instance.PlayFX_sing();
			isPlayed = true;
		}
		FTUELogic.instance.UIMessage(UIMessageInfo.Msg_Skill2);
	}

	/// <summary>
	/// Replays a 0.3 s slide up from 100 units below, with a fade-in. The same image path loads on
	/// every call, and it is placed at x = 650 × side: 1 gives 650, -1 gives -650, 0 centres it.
	/// </summary>
	public void ShowConversation(string content, int side) {
		conversation.SetActive(true);

		float tweentime = 0.3f;
		if(tweenpos1 == null){
			tweenpos1 = conversation.AddComponent<TweenPosition>();
			tweenpos1.duration = tweentime;
			tweenpos1.from = new Vector3(0, -100, 0);
			tweenpos1.to = new Vector3(0, 0, 0);

			tweenalpha1 = conversation.AddComponent<TweenAlpha>();
			tweenalpha1.duration = tweentime;
			tweenalpha1.from = 0;
			tweenalpha1.to = 1;
		}

		// Resetting before playing restarts from the start values even if the last run is still
		// going.
		tweenpos1.ResetToBeginning();
		tweenpos1.PlayForward();

		tweenalpha1.ResetToBeginning();
		tweenalpha1.PlayForward();

		UIHelper.LoadTextureFromBytes("Images/ConversationImage/mihua", GameObjectVisitor.FindChild(conversation, "CharacterImage"));
		GameObjectVisitor.FindChild(conversation, "CharacterImage").transform.localPosition = new Vector3(650 * side, -380, 0);
		GameObjectVisitor.FindChild(conversation, "Content").GetComponent<UILabel>().text = content;
	}

	/// <summary>
	/// Plays a 0.2 s slide up by 100 with a fade-out on the same object as the show tweens. It
	/// never deactivates the panel, so the panel stays active at alpha 0.
	/// </summary>
	public void HideConversation() {
		float tweentime = 0.2f;
		if(tweenpos2 == null){
			tweenpos2 = conversation.AddComponent<TweenPosition>();
			tweenpos2.duration = tweentime;
			tweenpos2.from = new Vector3(0, 0, 0);
			tweenpos2.to = new Vector3(0, 100, 0);

			tweenalpha2 = conversation.AddComponent<TweenAlpha>();
			tweenalpha2.duration = tweentime;
			tweenalpha2.from = 1;
			tweenalpha2.to = 0;
		};

		
		tweenpos2.ResetToBeginning();
		tweenpos2.PlayForward();

		tweenalpha2.ResetToBeginning();
		tweenalpha2.PlayForward();
	}

	public void ShowButtonIndicator(Vector3 pos, float scale = 1.2f) {
		buttonindicator.SetActive(true);
		buttonindicator.transform.localPosition = pos;
	}
	public void HideButtonIndicator() {
		buttonindicator.SetActive(false);
	}

	public void ShowSliderIndicator(Vector3 pos) {
		sliderindicator.SetActive(true);
		sliderindicator.transform.position = pos;
	}
	public void HideSliderIndicator() {
		sliderindicator.SetActive(false);
	}

	/// <summary>
	/// The end panel is shown even for a null result. Only a non-null result hides the HUD, fills
	/// the finish labels and brings back the simulated mouse hidden in Start.
	/// </summary>
	public void GameEnd(JSCPVEResult ret) {
		gameendpanel.SetActive(true);
		if(ret != null) {
			GameObjectVisitor.FindChild(gameObject, "HUD").SetActive(false);
			gameendpanel.GetComponent<FTUEFinishPanel>().UpdateLabels(true, ret);
			SimulatedMouse.instance.gameObject.SetActive(true);
		}
	}

	public void OnClickConversation(GameObject button) {
		FTUELogic.instance.UIMessage(UIMessageInfo.ClickBg);
	}

	/// <summary>
	/// This collider is the click target wired to OnClickConversation in Start. Disabling it blocks
	/// clicks, but the key releases in Update still send ClickBg.
	/// </summary>
	public void EnableConversationCollider(bool benable) {
		GameObjectVisitor.FindChild(conversation, "CharacterImage").collider.enabled = benable;
	}

}
