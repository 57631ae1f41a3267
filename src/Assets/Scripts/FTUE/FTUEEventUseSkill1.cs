/*
 * Plays a scripted skill cast for the tutorial on a fixed timer and finishes three seconds after
 * Start, with no input needed. Start shows the cast effects beside the player, swaps them at 1.5 s
 * for a shield and bomb placed 4 units above the player, and at 2 s slides in a defense label.
 * Update counts the timer down and hides the shield and bomb once it passes zero.
 */
using UnityEngine;

public class FTUEEventUseSkill1 : FTUEEvent
{
	float lastime;
	bool bDisappear;
	GameObject bomb;

	public FTUEEventUseSkill1()
	{
	}

	public override void Start()
	{
		base.Start();

		// Seconds until finish; Update subtracts frame time, so at 60 frames per second the step
		// ends about 180 frames later.
		lastime = 3;
		FTUELogic logic = FTUELogic.instance;
		logic.PlayAnimation(UnitLogic.AnimationType.Attack);

		var cast = logic.GetAsset("Cast");
		// GetAsset instantiates each name once and reuses it, so positions set here persist into
		// later steps that fetch the same name.
		cast.transform.position = logic.gameObject.transform.position+new Vector3(8, 8, 0);
		cast.SetActive(true);
		var normalskill = logic.GetAsset("NormalSkill");
		normalskill.transform.position = logic.gameObject.transform.position+new Vector3(25, 17, 0);
		normalskill.SetActive(true);
		DelayExecute.Perform(1.5f, ()=> {
			cast.SetActive(false);
			normalskill.SetActive(false);
			logic.GetAsset("FireBomb").SetActive(false);
			
			Vector3 pos = logic.gameObject.transform.position+new Vector3(0, 4, 0);
			
			var shield = logic.GetAsset("Shield");
			shield.transform.position = pos;
			shield.SetActive(true);

			var obj = logic.GetAsset("Bomb");
			obj.transform.position = pos;
			obj.SetActive(true);
		});
		DelayExecute.Perform(2.0f, ()=> {
			GameObject label = logic.FindChild("DefenseLabel");
			label.SetActive(true);
			TweenPosition pos = label.GetComponent<TweenPosition>();
			pos.enabled = true;
			pos.PlayForward();
		});
	}

	public override void Update(float time)
	{
		base.Update(time);
		lastime -= time;
		// FTUELogic checks IsFinished right after this Update, so the hide normally runs on the
		// same frame the step ends.
		if (lastime < 0) {
			FTUELogic logic = FTUELogic.instance;
			logic.GetAsset("Bomb").SetActive(false);
			logic.GetAsset("Shield").SetActive(false);
		}
	}
	public override bool IsFinished()
	{
		return lastime < 0;
	}
}
