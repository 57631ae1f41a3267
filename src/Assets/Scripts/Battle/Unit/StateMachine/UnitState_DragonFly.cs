/*
 * Carries the unit on a phoenix. Entry disables skills, plays a transformation effect and shows a
 * pooled phoenix with only this character's rider visible. It then freezes normal movement and
 * fixes a velocity from the current horizontal speed and flyspeed. Each Update moves the unit by
 * that velocity, caps its height and resets the unit's states once x reaches maxdistance.
 * LeaveState reverses the entry and resumes running.
 */
using UnityEngine;

public class UnitStateDragonFly:UnitStateBase
{
	GameObject helper;
	Vector3 speed;
	float maxYpos;
	public override bool CanEnterOtherState (UnitStateBase otherstate){
		return false;
	}
	public override bool NeedRemoveOtherState (UnitStateBase otherstate)
	{
		return true;
	}
	public override void Update (float deltatime)
	{
		base.Update (deltatime);
		unitlogic.UpdateFlyBuff();
		unitlogic.transform.position += deltatime * speed;
		// Height cap example: with deltaPos 5, maxYpos is 35, and any y above that is set back to
		// 35 while x and z are kept.
		if(unitlogic.transform.position.y>=maxYpos){
			unitlogic.transform.position 
				= new Vector3(unitlogic.transform.position.x,maxYpos,unitlogic.transform.position.z);
		}
		if(this.unitlogic.transform.position.x >= this.unitlogic.maxdistance)
		{
			// Reaching maxdistance ends the ride through ResetStates(false).
			this.unitlogic.ResetStates(false);
		}
	}
	
	public override void EnterState ()
	{
		// The cap is computed once at entry, so later changes to deltaPos do not move it.
		maxYpos = 30+this.unitlogic.deltaPos;
		unitlogic.ToggleAllSkills(false);
		if(unitlogic is PlayerLogic)
		{
			SoundManager.Instance.PlayFX_phoenix_hit();
		}
		GameObject transform = HelperObjectPool.instance.GetObject ("Transformation") as GameObject;
		GameObject_Hierarchy.ChangeParent (transform, unitlogic.effectContainer, false);
		transform.transform.localPosition = new Vector3(0f, 10f, -50f);
		transform.transform.localScale = new Vector3 (2f, 2f, 1f);
		EffectAnimationObject ani = transform.GetComponent<EffectAnimationObject> ();
		ani.StartAnimation ();
		// The transformation effect is recycled after 0.6 s.
		DelayExecute.Perform (0.6f, () => {
			HelperObjectPool.instance.RecycleObject ("Transformation", transform);
		});

		helper = HelperObjectPool.instance.GetObject("Phoenix") as GameObject;
		GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);
		helper.transform.localPosition = new Vector3(-15, -4, 0);
		helper.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		showCharacter(this.unitlogic.characteranimation);
		unitlogic.CalSpeedX();
		// The velocity is read after CalSpeedX, so its x reflects the unit's current modifiers,
		// and it stays fixed for the whole ride.
		speed = new Vector3(unitlogic.GetSpeed().x, unitlogic.flyspeed, 0);
		this.unitlogic.ShowUnitProtrait(false, null);
        this.unitlogic.FreezeUnitMove(true);
		unitlogic.FlyFinish();
	}
	void showCharacter(string animation)
	{
		GameObjectVisitor.VisitChildren(helper, delegate(GameObject go) {
			// Keeps every child whose name starts with "phoenix" plus the child named exactly
			// after the character animation, and hides the rest.
			if(go.name.StartsWith("phoenix") || go.name == animation)
			{
				go.SetActive(true);
			}
			else
			{
				go.SetActive(false);
			}
		}, 0);
	}
	
	public override void LeaveState ()
	{
		this.unitlogic.ToggleAllSkills(true);
		HelperObjectPool.instance.RecycleObject("Phoenix", helper);
		this.unitlogic.ShowUnitProtrait(true, null);
		this.unitlogic.FreezeUnitMove(false);
		unitlogic.CalSpeedX();
		unitlogic.FlyFinish();
		unitlogic.ResetToRun();
	}
}
