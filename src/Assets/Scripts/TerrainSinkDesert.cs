using UnityEngine;
using System.Collections.Generic;

public class TerrainSinkDesert : TerrainSinkPedal
{
    public float speeddown = 30;
    
    Dictionary<UnitLogic, float> originspeedvalues = new Dictionary<UnitLogic, float>();

    public override void Start()
    {
        base.Start();
        foreach (UnitLogic unit in units)
        {
            originspeedvalues.Add(unit, unit.originspeedvalue);
        }
    }

    protected override void LateUpdate()
    {
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }

        UpdateUnits();
    }

    protected override void UpdateUnits()
    {
        foreach (UnitLogic unit in units)
        {
            if (unit.currentSpecialTerrain == this.gameObject)
            {
                unit.originspeedvalue = Mathf.Max(unit.originspeedvalue - speeddown * Time.deltaTime, 0);
                unit.CalOriginSpeedX();
                unit.CalSpeedX();
            }
            else if (unit.currentSpecialTerrain == null)
            {
                unit.originspeedvalue = originspeedvalues[unit];
                unit.CalOriginSpeedX();
                unit.CalSpeedX();
            }
        }
    }
}
