/*
 * Bouncy terrain whose animation loops at rest; a Hit plays it once and ignores further hits until
 * the finish callback restores the loop.
 */
using UnityEngine;

public class TerrainElastic : TerrainBase
{

    private ElasticAnimationObject eff;

	public void Awake()
	{
		eff = base.gameObject.GetComponentInChildren<ElasticAnimationObject>();
        // Starts the loop once the animation has loaded.
        eff.loadcallback = delegate() {
            Reset();
        };
	}

    public override void Reset()
    {
        eff.PlayAnimation(ElasticAnimationObject.AniType.Loop);
    }

    public override void Hit()
    {
        if (bInHit)
        {
            return;
        }

        bInHit = true;
        eff.PlayAnimation(ElasticAnimationObject.AniType.Once);
        eff.finishcallback = delegate() {
            bInHit = false;
            Reset();
        };
    }
	

}
