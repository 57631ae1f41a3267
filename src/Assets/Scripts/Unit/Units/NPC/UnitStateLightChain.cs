/*
 * Damages the unit over time. The first tick comes after 0.4 s and later ticks every 0.9 s. Each
 * tick deals a random amount between lowvalue and highvalue credited to origin and uses up one
 * totalcount.
 */
using UnityEngine;

public class UnitStateLightChain : UnitStateBase
{
    GameObject helper;
    public float lowvalue;
    public float highvalue;
    public UnitLogic origin;

    float curtime;
    float interval;

    public UnitStateLightChain()
    {

    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        curtime += Time.deltaTime;
        if (curtime > interval)
        {
            unitlogic.ReduceHP(Random.Range(lowvalue, highvalue), origin,false,false);
            curtime = 0;
            totalcount--;
            interval = 0.9f;
        }
    }


    public override void EnterState()
    {
        interval = 0.4f;
    }
}
