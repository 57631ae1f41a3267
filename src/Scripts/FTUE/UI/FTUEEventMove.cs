/*
 * Horizontal run step that moves the character by speed per second until x reaches endPosX, plus
 * three variants that reuse that end test. SpeedUp rises toward y 20 at 50 units per second with a
 * speed-buff effect attached. FallDown plays the fly animation and sinks toward y -32 at the same
 * rate. Alert also shows the character's Skill child.
 */
using UnityEngine;

public class FTUEEventMove : FTUEEvent
{
    public float endPosX;
    public float speed;
    public FTUEEventMove (float endPosX, float speed)
	{
        this.endPosX = endPosX;
        this.speed = speed;
	}
    public override void Start()
    {
        base.Start();
        FTUELogic.instance.PlayAnimation(UnitLogic.AnimationType.Run);
    }

    public override void Update(float time)
    {
        var manager = FTUELogic.instance;

        manager.gameObject.transform.localPosition += new Vector3(speed * time, 0, 0);
    }

    public override bool IsFinished()
    {
        // With zero or negative speed, x never grows, so the step finishes only if it already
        // starts at or past endPosX.
        return FTUELogic.instance.gameObject.transform.localPosition.x >= endPosX;
    }
}
 class FTUEEventSpeedUp : FTUEEventMove
{
    GameObject fx;

    public FTUEEventSpeedUp(float endPosX, float speed)
        : base(endPosX, speed)
        {
        }
    public override void Start()
    {
        base.Start();
        // The effect is parented to the character at 8 units up so it follows it, and it is
        // destroyed on the first update that reaches endPosX.
        fx = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/Speedbuff_mihuazhu"));
        GameObject_Hierarchy.ChangeParent(fx, FTUELogic.instance.gameObject, false);
        fx.transform.localPosition = new Vector3(0,8,0);
    }

    public override void Update(float time)
    {
        var manager = FTUELogic.instance;
        var pos = manager.gameObject.transform.localPosition;
        float y = Mathf.Min(pos.y + 50 * time, 20);
        // z is forced to 0 here and in FallDown, while the base move keeps the current z.
        manager.gameObject.transform.localPosition = new Vector3(pos.x + speed * time, y, 0);

        // 因为下落动画有点儿问题，因此采用了提前上升的办法
        if (IsFinished())
        {
            GameObject.Destroy(fx);
            fx = null;
        }
    }

    
}

class FTUEEventFallDown : FTUEEventMove
{
    GameObject fx;

    public FTUEEventFallDown(float endPosX, float speed)
        : base(endPosX, speed)
        {
        }
    public override void Start()
    {
        base.Start();
        FTUELogic.instance.PlayAnimation(UnitLogic.AnimationType.Fly);
    }

    public override void Update(float time)
    {
        var manager = FTUELogic.instance;

        var pos = manager.gameObject.transform.localPosition;
        float y = Mathf.Max(pos.y - 50 * time, -32);

        manager.gameObject.transform.localPosition = new Vector3(pos.x + speed * time, y, 0);
    }
}

class FTUEEventAlert: FTUEEventMove
{

    public FTUEEventAlert(float endPosX, float speed)
        : base(endPosX, speed)
        {
        }
    public override void Start()
    {
        base.Start();
        GameObjectVisitor.FindChild(FTUELogic.instance.gameObject, "Skill").SetActive(true);
    }
}
