/*护盾*/
public class UnitStateCollisionShield:UnitStateBase
{
	/// <summary>
	/// Takes a pooled "CollisionShield" object, attaches it under the unit's effect container at a
	/// fixed local offset and hands its CollisionShield component this unit.
	/// </summary>
	public override void EnterState (){
		helperObj = HelperObjectPool.instance.GetObject("CollisionShield") as UnityEngine.GameObject;
		GameObject_Hierarchy.ChangeParent(helperObj, unitlogic.effectContainer, false);
		helperObj.transform.localPosition = new UnityEngine.Vector3(9.5f,7,-20); 
		helperObj.transform.localScale = UnityEngine.Vector3.one;
		CollisionShield shield = helperObj.GetComponent<CollisionShield>();
		shield.unit = unitlogic;
	}
	
	public override void LeaveState (){
		// Recycles under the same pool key used in EnterState, so the two strings must stay equal.
		HelperObjectPool.instance.RecycleObject("CollisionShield", helperObj);
	}
}
