/*
 * Shows a bomb in place of a unit while the state is active. Entering hides the unit's portrait
 * and takes a pooled bomb object. The bomb is placed on the unit's effect container at
 * deltaPosition, with a sprite chosen from the unit's character animation. Leaving restores the
 * portrait and returns the bomb to the same pool.
 */
using System;
using UnityEngine;

public class UnitStateBombCharacter : UnitStateBase
{

	/// <summary>
	/// UnitStateBombTrap sets this offset before calling this class's EnterState.
	/// </summary>
	public Vector3 deltaPosition = Vector3.zero;

	public UnitStateBombCharacter()
	{

	}

	public override void EnterState()
	{
		unitlogic.ShowUnitProtrait(false, this);

		helperObj = HelperObjectPool.instance.GetObject("BombTrapBomb");
		helperObj.ChangeParent(unitlogic.effectContainer,false);
		helperObj.transform.localPosition = deltaPosition;
		helperObj.transform.localScale = Vector3.one;

		GameObject bomb = GameObjectVisitor.FindChild(helperObj, "BombCharacter");
		SpriteRenderer render = bomb.GetComponentInChildren<SpriteRenderer>();
		
		string path = "Images/BombTrap/bomb_";
		string cPath = path + unitlogic.characteranimation;
		// Names starting with "tian" or "skygirl" share one sprite, so "tianxyz" loads
		// "Images/BombTrap/bomb_tiantian"; any other name loads bomb_ plus the full name.
		if (unitlogic.characteranimation.StartsWith("tian"))
		{
			cPath = path + "tiantian";
		}
		if (unitlogic.characteranimation.StartsWith("skygirl"))
		{
			cPath = path + "skygirl";
		}
		
		Sprite sprite = AssetManager.instance.LoadSprite(cPath);
		render.sprite = sprite;

		if(unitlogic is PlayerLogic)
		{
			SoundManager.Instance.PlayFX_bomb();
		}
	}

	public override void HideEffect()
	{
		// Passes this state's bomb object, where the base passes null.
		unitlogic.HideAllEffects(helperObj);
	}

	public override void LeaveState()
	{
		unitlogic.ShowUnitProtrait(true, this);

		HelperObjectPool.instance.RecycleObject("BombTrapBomb", helperObj);
	}
}
