/*
 * Forces the unit into the animal form chosen by animaltype. Entry saves the BoxCollider size and
 * centre, hides the portrait, plays a transformation effect and takes a pooled helper named after
 * the enum value. It then applies per-animal offsets, scales, collider shapes and sounds, plus a
 * 20% jump boost for Camel. LeaveState restores the saved collider, removes the camel boost,
 * recycles the helper and shifts effects back by effectdelta.
 */
using UnityEngine;

/* 强制变身成角色类型 */
public class UnitStateChangeToAnimal:UnitStateBase
{
	/// <summary>
	/// The enum names are used as pool keys through ToString, so renaming a value changes which
	/// pooled object is fetched and recycled.
	/// </summary>
	public enum AnimalType
	{
		Sheep,
		Rabit,
		Fox,
		Frog,
		Rhinoceros,
		Camel,
		Crab,
		GoldSheep
	}
	public AnimalType animaltype ;
	GameObject helper ;
	Vector3 originSize;
	Vector3 originCenter;
	/// <summary>
	/// Added to effect positions on entry and subtracted on leave, then zeroed, so it must be set
	/// before each entry.
	/// </summary>
	public Vector3 effectdelta = Vector3.zero;
	/// <summary>
	/// Stores the exact jump bonus given to Camel so LeaveState removes that same amount.
	/// </summary>
	float jumpratio;
	public override bool CanEnterOtherState (UnitStateBase otherstate)
	{
		// Only FixSpeedChange answers false.
		if(otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
			return false;
		return true;
	}
	
	public override bool NeedRemoveOtherState (UnitStateBase otherstate)
	{
		// Another ChangeToAnimal or FixSpeedChange is always removed, whatever the animal.
		if(otherstate.type == UnitStateFactory.UnitStateID.ChangeToAnimal ||
			otherstate.type == UnitStateFactory.UnitStateID.FixSpeedChange)
		{
			return true;
		}
		else if(otherstate.type == UnitStateFactory.UnitStateID.Immune ||
			otherstate.type == UnitStateFactory.UnitStateID.Invisible)
		{
			// Immune and Invisible are removed only for Camel and Crab.
			if(animaltype == AnimalType.Camel || animaltype == AnimalType.Crab)//头上有东西
			{
				return true;
			}
		}
		else if(animaltype == AnimalType.Sheep || animaltype == AnimalType.GoldSheep)
		{
			if(otherstate.type == UnitStateFactory.UnitStateID.ForbiddenFly)//飞禁止
			{
				UnitStateForbiddenFly forbidfly = (UnitStateForbiddenFly)otherstate;
				// Sheep forms remove only ForbiddenFly and ForbiddenJump states whose fromAnimal
				// flag is set.
				if(forbidfly.fromAnimal)
				{
					return true;
				}
			}
			else if(otherstate.type == UnitStateFactory.UnitStateID.ForbiddenJump)
			{
				UnitStateForbiddenJump forbidjump = (UnitStateForbiddenJump)otherstate;
				if(forbidjump.fromAnimal)//跳禁止
				{
					return true;
				}
			}
		}
		else if(animaltype == AnimalType.Camel || animaltype == AnimalType.Crab)
		{
			if(otherstate.type == UnitStateFactory.UnitStateID.ForbiddenJump)
			{
				UnitStateForbiddenJump forbidjump = (UnitStateForbiddenJump)otherstate;
				if(forbidjump.fromAnimal)
				{
					return true;
				}
			}
		}
		else
		{
			// Frog, Fox, Rhinoceros and Rabit remove any remaining state type while a Flywing
			// effect is present.
			if(unitlogic.HasEffect(UnitStateEffect.EffectType.Flywing)!=null)
			{
				//翅膀时无法变成动物
				return true;
			}
		}
		return false;
	}
	
	public override void EnterState ()
	{
		// The collider is saved before any branch reshapes it, since LeaveState restores from
		// these two fields.
		BoxCollider boxcollider = this.unitlogic.gameObject.GetComponent<BoxCollider>();
		this.originSize = boxcollider.size;
		this.originCenter = boxcollider.center;
		unitlogic.ShowUnitProtrait(false, null);
		GameObject transform = HelperObjectPool.instance.GetObject ("Transformation") as GameObject;
		GameObject_Hierarchy.ChangeParent (transform, unitlogic.effectContainer, false);
		transform.transform.localPosition = new Vector3 (0f, 10f, -50f);
		transform.transform.localScale = Vector3.one;
		EffectAnimationObject ani = transform.GetComponent<EffectAnimationObject> ();
		ani.StartAnimation ();
		// The transformation effect is recycled after 0.6 s.
		DelayExecute.Perform (0.6f, () => {
			HelperObjectPool.instance.RecycleObject ("Transformation", transform);
		});

		helper = HelperObjectPool.instance.GetObject (animaltype.ToString()) as GameObject;
		GameObject_Hierarchy.ChangeParent(helper, unitlogic.effectContainer, false);
		if(animaltype == AnimalType.Sheep || animaltype == AnimalType.GoldSheep)
		{
			helper.transform.localPosition = new Vector3(1f, 4f, 0f);
			helper.transform.localScale = new Vector3(2f, 2f, 1f);
			boxcollider.size = new Vector3(14f, 12f, 500f);
			boxcollider.center = new Vector3(0f, 6f, 0f);
			if(unitlogic is PlayerLogic)
			{
				SoundManager.Instance.PlayFX_skill_changeanimal();
			}
		}
		else if(animaltype == AnimalType.Camel)
		{
			// Camel and Crab enlarge the transformation effect to 1.5.
			transform.transform.localPosition = new Vector3(0f, 10f, -50f);
			transform.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			helper.transform.localPosition = new Vector3(0f, 13f, 0f);
			helper.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			boxcollider.size = new Vector3(12f, 20f, 500f);
			boxcollider.center = new Vector3(0f, 12f, 0f);
			showAnimation("camel", "camel");
			// Example: jumpspeed 50 gives jumpratio 10 and raises jumpspeed to 60. Leaving
			// subtracts exactly 10, even if jumpspeed changed in between.
			jumpratio = (unitlogic.jumpspeed * 0.2f);
			unitlogic.jumpspeed += jumpratio;
		}
		else if(animaltype == AnimalType.Crab)
		{
			transform.transform.localPosition = new Vector3(0f, 10f, -50f);
			transform.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			helper.transform.localPosition = new Vector3(0f, 5f, 0f);
			helper.transform.localScale = new Vector3(0.45f, 0.45f, 1f);
			boxcollider.size = new Vector3(12f, 20f, 500f);
			boxcollider.center = new Vector3(0f, 8f, 0f);
			// Crab shows the children ending in "up" or "down" together with the character's own
			// child.
			showAnimation("up", "down");
		}
		else if(animaltype == AnimalType.Frog)
		{
			if(unitlogic is PlayerLogic)
			{
				SoundManager.Instance.PlayFX_skill_frog();
			}
			helper.transform.localPosition = new Vector3(16f, 10f, 0f);
			helper.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
			boxcollider.size = new Vector3(8f, 20f, 500f);
			boxcollider.center = new Vector3(-2f, 10f, 0f);
		}
		else if(animaltype == AnimalType.Fox)
		{
			if(unitlogic is PlayerLogic)
			{
				SoundManager.Instance.PlayFX_skill_fox();
			}
			helper.transform.localPosition = new Vector3(-6f, 7f, 0f);
			helper.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}
		else if(animaltype == AnimalType.Rhinoceros)
		{
			if(unitlogic is PlayerLogic)
			{
				SoundManager.Instance.PlayFX_skill_rhino();
			}
			helper.transform.localPosition = new Vector3(0f, 2f, 0f);
			helper.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			// Of the declared values only Rabit reaches here; it keeps the pooled scale and the
			// unit's collider.
			helper.transform.localPosition = new Vector3(-6f, 6f, 0f);
		}
		unitlogic.UpdateEffectPositon(effectdelta);
	}
	void showAnimation(string param1, string param2)
	{
		// Keeps children whose names end with the character animation or either parameter, and
		// hides all others.
		GameObjectVisitor.VisitChildren(helper, delegate(GameObject go) {
			if(go.name.EndsWith(unitlogic.characteranimation) ||
				go.name.EndsWith(param1) ||
				go.name.EndsWith(param2))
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
		BoxCollider boxcollider = this.unitlogic.gameObject.GetComponent<BoxCollider>();
		boxcollider.size = originSize;
		boxcollider.center = originCenter;
        unitlogic.ShowUnitProtrait(true, null);
		// Only Camel added jumpratio, so only Camel takes it back.
		if(animaltype == AnimalType.Camel)
		{
			unitlogic.jumpspeed -= jumpratio;
		}
		HelperObjectPool.instance.RecycleObject (this.animaltype.ToString (), this.helper);
		// Applying the negated delta undoes the entry shift; zeroing afterwards stops a stale
		// delta from carrying into the next entry.
		unitlogic.UpdateEffectPositon(-effectdelta);
		effectdelta = Vector3.zero;
	}
}
