/*
 * Keeps a list of other units via AddOtherPlayer; entering and leaving do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
public class UnitStateStateTransform : UnitStateBase
{
	public List<UnitLogic> otherlist = new List<UnitLogic>();

	public override void EnterState()
	{
	}

	public override void LeaveState()
	{
	}

	public void AddOtherPlayer(UnitLogic other)
	{
		this.otherlist.Add(other);
	}
}
