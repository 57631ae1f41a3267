/*
 * Teleporting terrain: on Hit it gives the unit a Portal state aimed at nextPos, or retargets or
 * finishes an existing one, then flashes its hit visual. An end portal (isEnd) only finishes a
 * journey already under way; a unit arriving without that state is left alone.
 */
using UnityEngine;


public class Portal : TerrainBase
{
    private GameObject portal_Overlay;
    private GameObject portal_Normal;
    private GameObject portal_Hit;

    public bool isEnd = false;
    public Vector3 nextPos = Vector3.zero;
    public float times = 0.3f;

    void Awake()
    {
        portal_Overlay = GameObjectVisitor.FindChild(this.gameObject, "Portal_Overlay");
        portal_Normal = GameObjectVisitor.FindChild(this.gameObject, "Portal_Normal");
        portal_Hit = GameObjectVisitor.FindChild(this.gameObject, "Portal_Hit");

        effect = portal_Hit.GetComponent<EffectAnimationObject>();

    }

    public override void Reset()
    {
        portal_Overlay.SetActive(true);
        portal_Normal.SetActive(true);
        portal_Hit.SetActive(false);
    }

    public override void Hit()
    {
        // This is null when the unit is not already travelling between portals.
        UnitStatePortal stateportal = (UnitStatePortal)unit.HasState(UnitStateFactory.UnitStateID.Portal);
        if (unit is PlayerLogic)
        {
            SoundManager.Instance.PlayFX_portal();
        }
        if (stateportal == null)
        {
            if (isEnd)
            {
                // Returning here also skips the visual flash, so this end portal shows no effect.
                return;
            }
            stateportal = (UnitStatePortal)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Portal);
            unit.AddState(stateportal);
            // Converts nextPos from parent space to world space, exact when the parent is
            // unrotated and unscaled: parent at (100,0,0), portal local (5,0,0) and nextPos
            // (20,0,0) give (120,0,0).
            Vector3 newPosition = nextPos + this.gameObject.transform.position - this.gameObject.transform.localPosition;
            stateportal.UpdateSpeed(newPosition, times);

			unit.ResetToRun();
			unit.RemoveMagnet();

            if (unit is PlayerLogic)
            {
                // Grants skill immunity lasting the travel time, times seconds.
                PlayerLogic.instance.PostSkillImmune(times);
            }
        }
        else
        {
            if (isEnd)
            {
                stateportal.Finish();
            }
            else
            {
                Vector3 newPosition = nextPos + this.gameObject.transform.position - this.gameObject.transform.localPosition;
                stateportal.UpdateSpeed(newPosition, times);

                if (unit is PlayerLogic)
                {
                    PlayerLogic.instance.PostSkillImmune(times);
                }
            }
            
        }

        // bInHit limits the flash to one per 0.1 s window.
        if (!bInHit)
        {
            bInHit = true;
            portal_Overlay.SetActive(false);
            portal_Normal.SetActive(false);
            portal_Hit.SetActive(true);
            effect.StartAnimation();
            DelayExecute.Perform(0.1f, delegate()
            {
                bInHit = false;
                Reset();
            });
        }
    }
}
