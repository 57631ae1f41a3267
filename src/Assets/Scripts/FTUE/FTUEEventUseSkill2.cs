/*
 * Tutorial step for the second skill, driven by a small state machine in step: 0 waits for a
 * background click, 1 plays the fire-bomb effect and counts down, and 2 means finished. Start
 * plays the cast effects and, after 1.5 s, shows the fire prompt and enables the conversation
 * collider. The click arrives through UIMessage, which hides the prompt and calls StartFireBomb.
 * StartFireBomb tweens a fire bomb 50 units right, replaces it with the Bomb asset at its end
 * point, and then swaps the named target for a pooled object with a new sprite.
 */
using UnityEngine;

public class FTUEEventUseSkill2 : FTUEEvent
{
	float lastime;
	bool bDisappear;
	GameObject bomb;
	GameObject target;
	int step;

	public FTUEEventUseSkill2()
	{
	}
	
	public override void Start()
	{
		base.Start();
		
		// Only counts down in step 1, so the Bomb asset is hidden 1.5 s after the click, not 1.5 s
		// after Start.
		lastime = 1.5f;
		FTUELogic logic = FTUELogic.instance;
		logic.PlayAnimation(UnitLogic.AnimationType.Attack);

		var cast = logic.GetAsset("Cast");
		cast.transform.position = logic.gameObject.transform.position+new Vector3(8, 8, 0);
		cast.SetActive(true);
		var normalskill = logic.GetAsset("NormalSkill");
		normalskill.transform.position = logic.gameObject.transform.position+new Vector3(25, 17, 0);
		normalskill.SetActive(true);
		DelayExecute.Perform(1.5f, ()=> {
			FTUEUI.instance.ShowConversation(ConfigManager.instance.GetMessageByKey("FTUE_SKILL_2_FIRE"), 1);
			FTUEUI.instance.EnableConversationCollider(true);
			cast.SetActive(false);
			normalskill.SetActive(false);
		});
		// Looked up by name once here; the 0.7 s callback in StartFireBomb uses this reference, so
		// the object has to be in the scene when the step starts.
		this.target = GameObject.Find("tianrutian");
	}
	

	
	public override void Update(float time)
	{
		base.Update(time);
		if (step == 0) {
			return ;
		}
		lastime -= time;
		if (lastime < 0 && step == 1) {
			FTUELogic logic = FTUELogic.instance;
			logic.GetAsset("Bomb").SetActive(false);
			step = 2;
		}
	}

	public override void UIMessage(FTUEUI.UIMessageInfo msg)
	{
		// Any background click is accepted; the prompt that invites it is shown by the 1.5 s
		// callback in Start.
		if (msg == FTUEUI.UIMessageInfo.ClickBg) {
			FTUEUI.instance.HideConversation();
			StartFireBomb();
			step = 1;
		}
	}

	void StartFireBomb()
	{
		FTUELogic logic = FTUELogic.instance;
		GameObject firebomb = logic.GetAsset("FireBomb");
		firebomb.SetActive(true);
		firebomb.transform.position = new Vector3(logic.gameObject.transform.position.x, -25, 0);	
		TweenPosition pos = firebomb.GetOrCreateComponent<TweenPosition>();
		pos.from = new Vector3(logic.gameObject.transform.position.x, -25, 0);
		pos.to = new Vector3(logic.gameObject.transform.position.x+50, -25, 0);
		pos.duration = 0.5f;
		pos.enabled = true;
		// GetOrCreateComponent may return a tween that has already played, so it is rewound before
		// playing from the new from point.
		pos.ResetToBeginning();
		pos.PlayForward();
		firebomb.SetActive(true);
		
		DelayExecute.Perform(0.5f, ()=> {
			firebomb.SetActive(false);
			
			GameObject obj = logic.GetAsset("Bomb");
			obj.transform.position = new Vector3(logic.gameObject.transform.position.x+50, -25, 0);
			obj.SetActive(true);
			
		});
		
		
		// Runs 0.2 s after the Bomb asset appears at the tween's end point, x+50; the pooled
		// object is placed at the target's local position offset by (8,4,0).
		DelayExecute.Perform(0.7f, ()=> {
			target.SetActive(false);
			
			var newobj = HelperObjectPool.instance.GetObject("BombTrapBomb");
			newobj.transform.localPosition = target.transform.localPosition + new Vector3(8,4,0);
			newobj.transform.localScale = Vector3.one;
			var character = newobj.FindChild("BombCharacter");
			var sprite = character.GetComponentInChildren<SpriteRenderer>();
			var s2 = AssetManager.instance.LoadSprite("Images/BombTrap/bomb_tiantian");
			sprite.sprite = s2;
		});
	}

	/// <summary>
	/// True once Update has seen the countdown drop below zero while in step 1.
	/// </summary>
	public override bool IsFinished()
	{
		return step == 2;
	}
}
