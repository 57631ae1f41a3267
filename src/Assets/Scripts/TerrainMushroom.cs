/*
 * Mushroom terrain that swaps its idle child for three simultaneous hit animations on Hit, then
 * returns to idle 0.7 s later.
 */
using UnityEngine;

public class TerrainMushroom : TerrainBase
{
    private GameObject mushroom_idle;
    private GameObject mushroom_hit1;
    private GameObject mushroom_hit2;
    private GameObject mushroom_hit3;

    private EffectAnimationObject hit1;
    private EffectAnimationObject hit2;
    private EffectAnimationObject hit3;


    void Awake()
    {
        mushroom_idle = GameObjectVisitor.FindChild(this.gameObject, "mushroom_idle");
        mushroom_hit1 = GameObjectVisitor.FindChild(this.gameObject, "mushroom_hit1");
        mushroom_hit2 = GameObjectVisitor.FindChild(this.gameObject, "mushroom_hit2");
        mushroom_hit3 = GameObjectVisitor.FindChild(this.gameObject, "mushroom_hit3");

        hit1 = mushroom_hit1.GetComponent<EffectAnimationObject>();
        hit2 = mushroom_hit2.GetComponent<EffectAnimationObject>();
        hit3 = mushroom_hit3.GetComponent<EffectAnimationObject>();

        // Awake calls Reset, so only the idle child shows before any hit.
        Reset();
    }
    
    /// <summary>
    /// Reset leaves the object active, unlike the crystal and desert terrains.
    /// </summary>
    public override void Reset()
    {
        mushroom_idle.SetActive(true);
        mushroom_hit1.SetActive(false);
        mushroom_hit2.SetActive(false);
        mushroom_hit3.SetActive(false);
    }

    public override void Hit()
    {
        if (bInHit)
        {
            return;
        }
        // bInHit blocks overlapping hits for the 0.7 s the animations play; Reset runs when the
        // flag clears.
        bInHit = true;

        mushroom_idle.SetActive(false);
        mushroom_hit1.SetActive(true);
        mushroom_hit2.SetActive(true);
        mushroom_hit3.SetActive(true);

        hit1.StartAnimation();
        hit2.StartAnimation();
        hit3.StartAnimation();

        DelayExecute.Perform(0.7f, delegate()
        {
            bInHit = false;
            Reset();
        });
    }
}
