/*
 * Crumbling platform: the first Hit starts its break animation, drops its collider after delay
 * seconds, and after 0.6 s resets, which hides the whole object.
 */
using UnityEngine;

public class TerrainBrokenDesert : TerrainBase
{
    public float delay = 0.3f;

    void Awake()
    {
        effect = this.gameObject.GetComponentInChildren<EffectAnimationObject>();
        // Stops the animation once loaded, so the platform rests intact until hit.
        effect.loadcallback = delegate() {
            effect.StopAnimation();
        };
    }

    public override void Reset()
    {
        base.gameObject.GetComponent<BoxCollider>().enabled = true;
        effect.StopAnimation();
        this.gameObject.SetActive(false);
    }

    public override void Hit()
    {
        if (bInHit)
        {
            return;
        }
        bInHit = true;
        // Units still collide with it for delay seconds (0.3 by default) before the collider turns
        // off.
        DelayExecute.Perform(delay, delegate()
        {
            base.gameObject.GetComponent<BoxCollider>().enabled = false;
        });

		if(unit is PlayerLogic)
		{
			SoundManager.Instance.PlayFX_brokendesert_hit();
		}

        effect.StartAnimation();
        DelayExecute.Perform(0.6f, delegate()
        {
            bInHit = false;
            Reset();
        });
    }
}
