/*
 * Quicksand variant of the sink pedal: the surface does not move. Each unit on it loses origin
 * speed at speeddown per second, and gets it back once it is off all special terrain.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainSinkDesert : TerrainSinkPedal
{
    public float speeddown = 30;
    
    Dictionary<UnitLogic, float> originspeedvalues = new Dictionary<UnitLogic, float>();

    /// <summary>
    /// Skips the base class movement, so the pedal stays in place.
    /// </summary>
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
                // The drain is capped at what remains: speeddown 30 with deltaTime 0.02 takes 0.6,
                // but only 0.4 if 0.4 is left. The total taken is remembered per unit.
                float taken = Mathf.Min(speeddown * Time.deltaTime, unit.originspeedvalue);
                originspeedvalues[unit] = (originspeedvalues.ContainsKey(unit) ? originspeedvalues[unit] : 0) + taken;
                unit.originspeedvalue -= taken;
                unit.CalOriginSpeedX();
                unit.CalSpeedX();
            }
            else if (unit.currentSpecialTerrain == null && originspeedvalues.ContainsKey(unit))
            {
                unit.originspeedvalue += originspeedvalues[unit];
                originspeedvalues.Remove(unit);
                unit.CalOriginSpeedX();
                unit.CalSpeedX();
            }
        }
    }
}
