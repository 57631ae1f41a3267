/*
 * Sets bInFog on the unit while active. For a PlayerLogic unit it also takes a Fog object from the
 * pool, parents it to the main camera at z -20 and recycles it on leave.
 */
using UnityEngine;

public class UnitStateFog : UnitStateBase
{
    public UnitStateFog()
        : base()
    {

    }

    public override void EnterState()
    {
        unitlogic.bInFog = true;
        if (unitlogic is PlayerLogic)
        {
            helperObj = HelperObjectPool.instance.GetObject("Fog");
            GameObject_Hierarchy.ChangeParent(helperObj, Camera.main.gameObject, false);
            helperObj.transform.localPosition = new Vector3(0, 0, -20);
        }
    }

    public override void LeaveState()
    {
        unitlogic.bInFog = false;
        if (unitlogic is PlayerLogic)
        {
            HelperObjectPool.instance.RecycleObject("Fog", helperObj);
        }
    }

}
