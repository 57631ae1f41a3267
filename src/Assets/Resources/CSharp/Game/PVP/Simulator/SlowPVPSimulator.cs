/*
 * Exposes inspector-tunable values for run speed, jump speed, fly-buff consumption and gravity
 * through two listener interfaces. Start and OnEnable both register this object as the static
 * listener on CalculateBattleConfig and UnitLogic, so the instance enabled last supplies the
 * values.
 */
using UnityEngine;

public class SlowPVPSimulator : MonoBehaviour, CalculateBattleConfig.Listener, UnitLogic.Listener {
    public int baseRunningSpeedFixed = 20;
    public int baseJumpSpeed = 40;
    public int flyBuffConsumeSpeedCoff = 30;
    public int gravity = -30;
	
	int CalculateBattleConfig.Listener.GetBaseRunningSpeedFixed(){
		return baseRunningSpeedFixed;
	}
	int CalculateBattleConfig.Listener.GetBaseJumpSpeed(){
		return baseJumpSpeed;
	}
	int CalculateBattleConfig.Listener.GetFlyBuffConsumeSpeedCoff(){
		return flyBuffConsumeSpeedCoff;
	}
	int UnitLogic.Listener.GetGravity(){
		return gravity;
	}

	void Start (){
		CalculateBattleConfig.l = this;
		UnitLogic.l = this;
	}
	
	void OnEnable(){
		CalculateBattleConfig.l = this;
		UnitLogic.l = this;
	}
}
