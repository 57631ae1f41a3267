/*
 * Tutorial step that tweens the FireBomb asset from start to end over the given time, then hides
 * it when bDisappear is set.
 */
using UnityEngine;

public class FTUEEventFxFireBomb : FTUEEvent
{
    public FTUEEventFxFireBomb(Vector3 start, Vector3 end, float time, bool bDisappear)
    {
        this.endPoint = end;
        this.startPoint = start;
        this.time = time;
        this.bDisappear = bDisappear;
    }

    Vector3 startPoint;
    Vector3 endPoint;
    float time;
    bool bDisappear;
    GameObject fx;

    public override void Start()
    {
        base.Start();
        fx = FTUELogic.instance.GetAsset("FireBomb");
        fx.SetActive(true);
        // An existing tween is reused, with every setting overwritten here.
        var tweenpos = fx.GetOrCreateComponent<TweenPosition>();
        tweenpos.from = startPoint;
        tweenpos.to = endPoint;
        tweenpos.duration = time;
        tweenpos.enabled = true;
        tweenpos.PlayForward();
    }

    public override void Update(float time)
    {
        base.Update(time);
        if (IsFinished())
        {
            fx.SetActive(!bDisappear);
        }
    }
    
    public override bool IsFinished()
    {
        // Counts as finished once within 3 units of endPoint, which is also when Update applies
        // bDisappear.
        return Vector3.Distance(fx.transform.position, endPoint) < 3;
    }
}
