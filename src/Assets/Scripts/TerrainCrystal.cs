/*
 * Crystal that plays its break animation once on Hit, ignores further hits meanwhile, and hides
 * itself 0.6 s later.
 */
using UnityEngine;

public class TerrainCrystal : TerrainBase {
    private GameObject crystal;

    void Awake()
    {
        crystal = GameObjectVisitor.FindChild(this.gameObject, "Crystal");
        effect = crystal.GetComponent<EffectAnimationObject>();
        // Keeps the crystal still after loading until the first hit.
        effect.loadcallback = delegate() {
            effect.StopAnimation();
        };
    }

    public override void Reset()
    {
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

        effect.StartAnimation();
        DelayExecute.Perform(0.6f, delegate()
        {
            bInHit = false;
            Reset();
        });
    }
}
