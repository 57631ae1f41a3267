/*
 * Creates timed unit states from an enum ID and gives them a shared lifetime model. CreateState
 * asks the factory for the class named "UnitState" plus the enum name, builds it by reflection and
 * stamps the ID on it. Each state counts lasttime down in Update and reports finished once
 * lasttime or totalcount reaches zero. Virtual hooks let subclasses decide how states stack.
 */
using System;
using System.Collections;
using UnityEngine;

// Pure Unit State Interface Class
// Create Class with UnitStateFactory.cs, it will automatically be loaded according to its state ID
public abstract class UnitStateBase
{
	public UnitStateFactory.UnitStateID type;
	public float lasttime = 1.0f;
	public float totalcount = 1f;
	public float value = 0f;
	public UnitLogic unitlogic;
	public GameObject helperObj = null;

	public static UnitStateBase CreateState(UnitStateFactory.UnitStateID type)
	{
		// Create returns null when no class matches the ID.
		UnitStateBase state = UnitStateFactory.Create((int)type);
		state.type = type;
		return state;
	}

	public virtual bool CanEnterOtherState(UnitStateBase state)
	{
		return true;
	}

	/// <summary>
	/// By default this returns true only for another state with the same ID.
	/// </summary>
	public virtual bool NeedRemoveOtherState(UnitStateBase state)
	{
		if(state.type == type)
		{
			return true;
		}
		return false;
	}

	public virtual void EnterState() {}
	public virtual void HideEffect()
	{
		unitlogic.HideAllEffects(null);
	}
	public virtual void LeaveState(){}
	public virtual void Update(float deltatime)
	{
		lasttime -= deltatime;
	}

	public virtual bool IsFinished()
	{
		// Example: lasttime 1.0 after three Update(0.4) calls is -0.2, so the state is finished.
		// totalcount is never lowered here.
		return (lasttime <= 0 || totalcount <= 0);
	}

	public virtual void UpdatePosition(Vector3 delta) {} 

	public UnitStateBase Copy()
	{
		// MemberwiseClone is shallow, so the copy shares unitlogic and helperObj with the
		// original.
		return (UnitStateBase)MemberwiseClone();
	}
}

public abstract class UnitStateFactory
{
	public enum UnitStateID
	{
		Death = 0,
		Stun,
		ChangeValue,
		Dreaming,
		ReduceHPByDistance,
		ReduceHPByTime,
		ReduceHPByEating,
		Shield,
		LightChain,
		Immune,
		ForbiddenFly,
		ForbiddenSpeedUp,
		ChangeToAnimal,
		Effect,
		ForbiddenUseSkill,
		TrackPrePlayer,
		FixSpeed,
		ElasticJump,
		FixSpeedChange,
		Paralyze,
		GetSoul,
		HitBack,
		Invisible,
		StateTransform,
		SoulChain,
		DragonFly,
		StunAndImmune,
		ForbiddenJump,
		SpeedupLightEffect,
		ImmuneBall,
		HitAnimation,
		ForbiddenSlowDown,
		Portal,
		SpeedbuffThunder,
		SpeedbuffSlowDown,
		BombCharacter,
		BombTrap,
		ZoomIn,
		Fog,
		CollisionShield,
		Sleep,
		SongOfTheSiren,
		ChangeToToy,
		None_Normal_Or_InvalidState
	};
	
	private static Hashtable lookupType = new Hashtable();
	public static UnitStateBase Create(object skilltype)
	{
		return Create((int) skilltype);
	}

	public static UnitStateBase Create(int id)
	{
		UnitStateBase pInstance = null;

		try
		{
			// For example, Stun maps to "UnitStateStun".
			string name = "UnitState" + ((UnitStateID)id).ToString();
			Type type = (Type) lookupType[name];
			lock (lookupType)
			{
				if (type == null)
				{
					type = Type.GetType(name);
					// The resolved type is stored under its name, so later calls skip
					// Type.GetType.
					lookupType[name] = type;
				}
			}
			
			if (type != null)
			{
				pInstance = Activator.CreateInstance(type) as UnitStateBase;
			}
		}
		catch (Exception e)
		{
			// Any failure is logged and null is returned.
			Debug.LogError("unit state create error:" + e);
		}

		return pInstance;
	}
}
