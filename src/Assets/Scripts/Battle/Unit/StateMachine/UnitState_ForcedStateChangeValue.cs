/*
 * Temporarily shifts one numeric stat of the unit, chosen by valuetype, by the base-class value.
 * EnterState adds the amount, LeaveState subtracts it, and both then recompute horizontal speed.
 * For a player, entry also checks whether horizontal speed fell by more than 5 and, if so, shows a
 * slow-down indicator for 1.5 s.
 */
using UnityEngine;

public class UnitStateChangeValue:UnitStateBase
{
	public enum ValueType
	{
		FlyBuffRatio,
        JumpSpeed,
        FlySpeed,
		SlowDownRatio,
		SpeedUpRatio,
		HP,
		FlyBuff,
		SpeedBuff,
		Accelerate,
		ReduceHP
	}
	public ValueType valuetype;
	public int skillid;
	float flybuffratio_delta;
	public override bool CanEnterOtherState (UnitStateBase otherstate)
	{
		// Answers false only when the other state has the same valuetype, this skillid is 2 and
		// the other's skillid differs.
		if(otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
		{
			UnitStateChangeValue state = (UnitStateChangeValue)otherstate;
			if(state.valuetype == this.valuetype)
			{
				if(this.skillid == 2 && this.skillid != state.skillid)
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public override bool NeedRemoveOtherState (UnitStateBase otherstate)
	{
		if(otherstate.type == UnitStateFactory.UnitStateID.ChangeValue)
		{
			UnitStateChangeValue state = (UnitStateChangeValue)otherstate;
			if(state.valuetype == this.valuetype)
			{
				// For the same valuetype the answer is true, except for SlowDownRatio and
				// SpeedUpRatio coming from a different skill.
				if(this.skillid != state.skillid)
				{
					if(valuetype == ValueType.SlowDownRatio || valuetype == ValueType.SpeedUpRatio)
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}
	public override void EnterState()
	{
		switch(valuetype)
		{
		case ValueType.FlyBuffRatio:
			if(skillid == 2)//彩虹
			{
				// Skill 2 drives the ratio to zero. Example: ratio 0.3, value 0.5 gives a delta of
				// 0.8, so the ratio changes by 0.5 - 0.8 = -0.3 and becomes 0. Leaving subtracts
				// the same -0.3 and restores 0.3. For other skills the delta is 0, so value is
				// added directly.
				flybuffratio_delta = value + unitlogic.flybuffconsumeratio;
			}
			unitlogic.flybuffconsumeratio += value - flybuffratio_delta;
			break;
		case ValueType.JumpSpeed:
			unitlogic.jumpspeed+= value;
			break;
		case ValueType.FlySpeed:
			unitlogic.flyspeed += value;
			break;
		case ValueType.SlowDownRatio:
			// The slow-down ratio is floored at 0 and the speed-up ratio at 1, both here and in
			// LeaveState.
			unitlogic.speeddownratio = Mathf.Max(unitlogic.speeddownratio + value, 0);
			break;
		case ValueType.SpeedUpRatio:
			unitlogic.speedupratio = Mathf.Max(unitlogic.speedupratio + value, 1);
			break;
		case ValueType.SpeedBuff:
			unitlogic.speedbuff += value;
			break;
		case ValueType.FlyBuff:
			unitlogic.flybuff += value;
			break;
		case ValueType.HP:
			// Raises the maximum by the truncated value and also heals by the full value.
			unitlogic.maxhp += (int)value;
			unitlogic.IncreaseHP(value);
			break;
		case ValueType.Accelerate:
			unitlogic.accelerate += value;
			break;
		}
        float speedx_old, speedx_new;
        // Speed is sampled before and after CalSpeedX. Example: 30 dropping to 22 is a fall of 8,
        // which is above 5 and shows the indicator attached to the main camera at (40, 0, -50).
        speedx_old = unitlogic.GetSpeed().x;
        unitlogic.CalSpeedX();
        speedx_new = unitlogic.GetSpeed().x;
        if (unitlogic is PlayerLogic)
        {
            if (speedx_old - speedx_new > 5f)
            {
                var slowDownIndicator = HelperObjectPool.instance.GetObject("SlowDownIndicator") as GameObject;
                GameObject_Hierarchy.ChangeParent(slowDownIndicator, Camera.main.gameObject, false);
                slowDownIndicator.transform.localPosition = new Vector3(40, 0, -50);
                DelayExecute.Perform(1.5f, () =>
                {
                    HelperObjectPool.instance.RecycleObject("SlowDownIndicator", slowDownIndicator);
                });
            }
        }
    }
	
	public override void LeaveState()
	{
		switch(valuetype)
		{
		case ValueType.FlyBuffRatio:
			unitlogic.flybuffconsumeratio -= value - flybuffratio_delta;
			// Cleared so a later non-rainbow use of this instance adds its value directly.
			flybuffratio_delta = 0f;
			break;
		case ValueType.JumpSpeed:
			unitlogic.jumpspeed -= value;
			break;
		case ValueType.FlySpeed:
			unitlogic.flyspeed -= value;
			break;
		case ValueType.SlowDownRatio:
			unitlogic.speeddownratio = Mathf.Max(unitlogic.speeddownratio - value, 0);
			break;
		case ValueType.SpeedUpRatio:
			unitlogic.speedupratio = Mathf.Max(unitlogic.speedupratio - value, 1);
			break;
		case ValueType.SpeedBuff:
			unitlogic.speedbuff -= value;
			break;
		case ValueType.FlyBuff:
			unitlogic.flybuff -= value;
			break;
		case ValueType.HP:
			unitlogic.maxhp -= (int)value;
			// After lowering the maximum, IncreaseHP is called with 0.
			unitlogic.IncreaseHP(0f);
			break;
		case ValueType.Accelerate:
			unitlogic.accelerate -= value;
			break;
		}
		// Recomputes horizontal speed after undoing the change, as EnterState does after applying
		// it.
		unitlogic.CalSpeedX();
	}
}
