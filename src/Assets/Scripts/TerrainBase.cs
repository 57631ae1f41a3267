/*
 * Base for terrain pieces: the contacting unit, an effect, a busy flag, and empty Reset/Hit hooks.
 */
using UnityEngine;

public class TerrainBase : MonoBehaviour {
    protected EffectAnimationObject effect;
    protected bool bInHit = false;

    [HideInInspector]
    public UnitLogic unit;

    public virtual void Reset()
    {

    }

    public virtual void Hit()
    {

    }
}
