/*
 * Bomb display that also freezes the unit's movement while it lasts.
 */
using UnityEngine;

public class UnitStateBombTrap : UnitStateBombCharacter
{

	public UnitStateBombTrap()
	{

		
	}

	public override void EnterState()
	{
		// Set before base.EnterState, which reads it when placing the bomb.
		deltaPosition = new Vector3(10, 2, 0);

		unitlogic.FreezeUnitMove(true);

		base.EnterState();
	}

	public override void LeaveState()
	{
		unitlogic.FreezeUnitMove(false);

		base.LeaveState();
	}
}
