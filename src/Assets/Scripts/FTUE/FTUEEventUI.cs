/*
 * One tutorial step that shows a localized prompt, plays a voice clip and highlights a control,
 * then waits for the matching player input before it reports itself finished. The constructor
 * fills a table that maps each step kind to a message key and a position argument. Start reads
 * that table, shows the prompt, and runs a switch for each kind that plays audio, activates
 * buttons and, after a short delay, shows pointer indicators. UIMessage, forwarded by FTUELogic,
 * sets bFinished only when the message matches the kind and tears down the prompt and indicators.
 * FTUELogic then polls IsFinished to advance to the next step.
 */
using System.Collections.Generic;

public class FTUEEventUI : FTUEEvent
{
	/// <summary>
	/// Welcome, Finish, FLY_FINISH, the two _Prepare kinds, Skill1_Finish, Skill2_Finish and
	/// Skill2_Fire finish on a background click; the other kinds need a specific control press.
	/// </summary>
	public enum UIType {
		Welcome,
		Jump,
		Jump2nd_1,
		Jump2nd_2,
		Fly_1,
		Fly_2,
		FLY_FINISH,
		Speedup_Prepare,
		SpeedUp,
		Skill1_Prepare,
		Skill1,
		Skill1_Finish,
		Skill2,
		Skill2_Fire,
		Skill2_Finish,
		Finish,
	};
	/// <summary>
	/// Holds a localization key and the position argument handed to FTUEUI.ShowConversation; the
	/// table uses -1 for the early jump and fly steps and 1 from Speedup_Prepare on.
	/// </summary>
	struct Conversation {
		public string msg;
		public int pos;
		public Conversation(string msg, int pos) {
			this.msg = msg;
			this.pos = pos;
		}
	};
	/// <summary>
	/// Fixed at construction; it selects the table entry and the behaviour in both Start and
	/// UIMessage.
	/// </summary>
	UIType uitype;
	/// <summary>
	/// Set by UIMessage and never cleared, so once set the step reports finished from then on.
	/// </summary>
	bool bFinished = false;
	/// <summary>
	/// Rebuilt for every instance, with one entry per kind except Skill2_Fire; Add would throw if a
	/// kind were listed twice.
	/// </summary>
	Dictionary<UIType, Conversation> convdict = new Dictionary<UIType, Conversation>();
	
	public FTUEEventUI(UIType type)
	{
		uitype = type;
		convdict.Add(UIType.Welcome, new Conversation("FTUE_WELCOME", -1));
		convdict.Add(UIType.Jump, new Conversation("FTUE_CLICK_JUMP", -1));
		convdict.Add(UIType.Jump2nd_1, new Conversation("FTUE_CLICK_JUMP2nd_1", -1));
		convdict.Add(UIType.Jump2nd_2, new Conversation("FTUE_CLICK_JUMP2nd_2", -1));
		convdict.Add(UIType.Fly_1, new Conversation("FTUE_CLICK_FLY_1", -1));
		convdict.Add(UIType.Fly_2, new Conversation("FTUE_CLICK_FLY_2", -1));
		convdict.Add(UIType.FLY_FINISH, new Conversation("FTUE_FLY_FINISH", -1));
		convdict.Add(UIType.Speedup_Prepare, new Conversation("FTUE_SPEEDUP_PREPARE", 1));
		convdict.Add(UIType.SpeedUp, new Conversation("FTUE_CLICK_SPEEDUP", 1));
		convdict.Add(UIType.Skill1_Prepare, new Conversation("FTUE_SKILL_1_PREPARE", 1));
		convdict.Add(UIType.Skill1, new Conversation("FTUE_CLICK_SKILL_1", 1));
		convdict.Add(UIType.Skill2, new Conversation("FTUE_CLICK_SKILL_2", 1));
		convdict.Add(UIType.Skill2_Finish, new Conversation("FTUE_SKILL_2_FINISH", 1));
		convdict.Add(UIType.Skill1_Finish, new Conversation("FTUE_SKILL_1_FINISH", 1));
		convdict.Add(UIType.Finish, new Conversation("FTUE_FINISH", 1));
	}

	public override void Start()
	{
		FTUEUI ui = FTUEUI.instance;
		base.Start();

		// Indicators appear this many seconds after the prompt, through DelayExecute, instead of
		// in the same frame.
		float audiotime = 0.1f;
		Conversation conv;
		// A kind missing from the table, here Skill2_Fire, gets no prompt from this lookup.
		if (convdict.TryGetValue(uitype, out conv)) {
			ui.ShowConversation(ConfigManager.instance.GetMessageByKey(conv.msg), conv.pos);
		}

		// Control-press kinds activate their button and schedule a pointer; background-click kinds
		// instead enable the conversation collider, which UIMessage disables again once the click
		// arrives.
		switch (uitype) {
		case UIType.Welcome:
			FTUEAudioManagement.Instance.PlayFX_Welcome();
			break;

		case UIType.Jump:
			FTUEAudioManagement.Instance.PlayFX_Jump();
			ui.jumpbutton.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.jumpbutton.transform.localPosition, 1.2f);
				ui.jump1indicator.SetActive(true);
			});
			break;
		case UIType.Jump2nd_1:
			FTUEAudioManagement.Instance.PlayFX_Jump2nd_1();
			ui.jumpbutton.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.jumpbutton.transform.localPosition, 1.2f);
				ui.jump2indicator.SetActive(true);
			});
			break;
		case UIType.Jump2nd_2:
			FTUEAudioManagement.Instance.PlayFX_Jump2nd_2();
			ui.jumpbutton.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.jumpbutton.transform.localPosition, 1.2f);
				ui.jump3indicator.SetActive(true);
			});
			break;

		case UIType.Fly_1:
			FTUEAudioManagement.Instance.PlayFX_Fly_1();
			ui.jumpbutton.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.jumpbutton.transform.localPosition, 1.2f);
				// Besides the jump button, this points at the first child of the fly buff bar
				// using its world position, unlike the button indicators, which use local
				// positions; dismissing FLY_FINISH hides this slider indicator.
				ui.ShowSliderIndicator(ui.flybuffbar.transform.GetChild(0).transform.position);
			});
			break;

		case UIType.Fly_2:
			FTUEAudioManagement.Instance.PlayFX_Fly_2();
			ui.jumpbutton.SetActive(true);
			ui.ShowConversation(ConfigManager.instance.GetMessageByKey("FTUE_CLICK_FLY_2"), -1);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.jumpbutton.transform.localPosition, 1.2f);
			});
			break;

		case UIType.FLY_FINISH:
			FTUEAudioManagement.Instance.PlayFX_FlyFinish();
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.Speedup_Prepare:
			FTUEAudioManagement.Instance.PlayFX_Prepare();
			ui.speedupbutton.SetActive(true);
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.SpeedUp:
			FTUEAudioManagement.Instance.PlayFX_SpeedUp();
			ui.speedupbutton.SetActive(true);
			// The button's Label child stays hidden while the speed-up prompt is shown.
			ui.speedupbutton.FindChild("Label").SetActive(false);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.speedupbutton.transform.localPosition, 0.8f);
			});
			break;

		case UIType.Skill1_Prepare:
			FTUEAudioManagement.Instance.PlayFX_Skill1Prepare();
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.Skill1:
			FTUEAudioManagement.Instance.PlayFX_Skill1();
			ui.skill1.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.skill1.transform.localPosition, 0.8f);
			});
			break;

		case UIType.Skill1_Finish:
			FTUEAudioManagement.Instance.PlayFX_Skill1Finish();
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.Skill2_Fire:
			FTUEAudioManagement.Instance.PlayFX_Skill2Prepare();
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.Skill2:
			FTUEAudioManagement.Instance.PlayFX_Skill2();
			ui.skill2.SetActive(true);
			DelayExecute.Perform(audiotime, ()=> {
				ui.ShowButtonIndicator(ui.skill2.transform.localPosition, 0.8f);
			});
			break;

		case UIType.Skill2_Finish:
			FTUEAudioManagement.Instance.PlayFX_Skill2Finish();
			FTUEUI.instance.EnableConversationCollider(true);
			break;

		case UIType.Finish:
			FTUEAudioManagement.Instance.PlayFX_Finish();
			FTUEUI.instance.EnableConversationCollider(true);
			break;
		// Only reached by values outside the declared enum, since each named kind has its own
		// case.
		default:
			FTUEUI.instance.EnableConversationCollider(true);
			break;
		}
	}
	

	public override void UIMessage(FTUEUI.UIMessageInfo msg)
	{
		// The five jump and fly kinds all complete when the jump control is released, not when it
		// is pressed, and share the same cleanup of all three jump indicators.
		bool isjumptype1 = uitype == UIType.Jump || uitype == UIType.Jump2nd_1 || uitype == UIType.Jump2nd_2 || uitype == UIType.Fly_1 || uitype == UIType.Fly_2;
		if (isjumptype1==true && msg == FTUEUI.UIMessageInfo.Msg_JumpPressUp) {
			bFinished = true;
			FTUEUI ui = FTUEUI.instance;
			ui.HideConversation();
			ui.HideButtonIndicator();

			ui.jump1indicator.SetActive(false);
			ui.jump2indicator.SetActive(false);
			ui.jump3indicator.SetActive(false);
		}
		if (uitype == UIType.SpeedUp && msg == FTUEUI.UIMessageInfo.Msg_SpeedUp) {
			bFinished = true;
			FTUEUI.instance.HideConversation();
			FTUEUI.instance.HideButtonIndicator();
			// Drains the speed-up charge that FTUELogic.OnTriggerEnter fills by 0.05 per
			// Speed_Ruby and hides Ready, so the button reads empty after use.
			FTUEUI.instance.speedupbutton.FindChild("Prepare").GetComponent<UISprite>().fillAmount = 0.0f;
			FTUEUI.instance.speedupbutton.FindChild("Ready").SetActive(false);
		}
		if (uitype == UIType.Skill1 && msg == FTUEUI.UIMessageInfo.Msg_Skill1) {
			bFinished = true;
			FTUEUI.instance.HideConversation();
			FTUEUI.instance.HideButtonIndicator();
		}
		if (uitype == UIType.Skill2 && msg == FTUEUI.UIMessageInfo.Msg_Skill2) {
			bFinished = true;
			FTUEUI.instance.HideConversation();
			FTUEUI.instance.HideButtonIndicator();
		}
		var onlyclickbgtype = uitype == UIType.Welcome || uitype == UIType.Finish || uitype == UIType.Speedup_Prepare || uitype == UIType.Skill1_Prepare || uitype == UIType.FLY_FINISH || uitype == UIType.Skill2_Finish || uitype == UIType.Skill1_Finish || uitype == UIType.Skill2_Fire;
		// Disables the collider that Start enabled for these kinds, then hides the prompt; two of
		// the kinds also remove extra scene elements.
		if (onlyclickbgtype==true && msg == FTUEUI.UIMessageInfo.ClickBg ) {
			bFinished = true;
			FTUEUI.instance.EnableConversationCollider(false);
			FTUEUI.instance.HideConversation();
			if (uitype == UIType.FLY_FINISH) {
				FTUEUI.instance.HideSliderIndicator();
			}
			if (uitype == UIType.Skill1_Prepare) {
				// Hides the Skill child of the FTUELogic object when the skill-one intro is
				// dismissed.
				FTUELogic.instance.gameObject.FindChild("Skill").SetActive(false);
			}
		}

		// Runs on every call once bFinished is true, including calls with unrelated messages that
		// arrive before FTUELogic moves on.
		if (bFinished == true) {
			SendStats();
		}
	}

	void SendStats()
	{

	}

	/// <summary>
	/// Polled by FTUELogic.Update each frame; true only after the matching input has arrived
	/// through UIMessage.
	/// </summary>
	public override bool IsFinished()
	{
		return bFinished;
	}
}
