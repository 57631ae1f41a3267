/*
 * Platform that sinks by down units at speed units per second while any player stands on it,
 * carrying the unit with it, and rises back to its start when none do. Start records the resting
 * local position and the player list. Each LateUpdate first lets UpdateUnits set bdown, then moves
 * the pedal one step and clamps it at either end.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainSinkPedal : TerrainBase
{
    public float down = 30;
    public float speed = 15;

    protected Vector3 originPosition;
    protected bool bdown = false;
    protected List<UnitLogic> units = new List<UnitLogic>();

    public virtual void Start()
    {
        originPosition = this.gameObject.transform.localPosition;
        units = GameManager.instance.GetAllPlayers();
    }

    protected virtual void LateUpdate()
    {
        if (!GameManager.instance.IsPlaying())
        {
            return;
        }
        UpdateUnits();
        Vector3 lp = this.gameObject.transform.localPosition;
        Vector3 s = new Vector3(0, speed, 0);
        if (bdown)
        {
            // With down 30 and speed 15, the pedal reaches the bottom in 2 s and is clamped there.
            if (originPosition.y - lp.y >= down)
            {
                this.gameObject.transform.localPosition = originPosition - new Vector3(0, down, 0);
                return;
            }
            else
            {
                this.gameObject.transform.localPosition -= s * Time.deltaTime;
            }
        }
        else
        {
            if (lp.y >= originPosition.y)
            {
                this.gameObject.transform.localPosition = originPosition;
                return;
            }
            else
            {
                this.gameObject.transform.localPosition += s * Time.deltaTime;
            }
        }
    }

    protected virtual void UpdateUnits()
    {
        bool onthis = false;

        foreach (UnitLogic unit in units)
        {
            if (unit.currentSpecialTerrain == this.gameObject)
            {
                onthis = true;
                bdown = true;
                // A unit moving upward is left alone, and the return skips any remaining units
                // this frame.
                if (unit.speed.y > 0)
                {
                    return;
                }
                if (this.gameObject.transform.localPosition.y <= originPosition.y - down)
                {
                    unit.speed.y = 0;
                }
                else
                {
                    // Moves the unit down at the pedal's own speed; at the bottom its vertical
                    // speed becomes 0.
                    unit.speed.y = -speed;
                }
            }
        }
        if (!onthis)
        {
            bdown = false;
        }

    }
}
