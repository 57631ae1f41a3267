/*
 * Ballistic jump step. Update adds gravity to the vertical speed each frame and moves the
 * character by both speeds, with y held at -32 or above. It ends once the character is falling
 * below targetY.
 */
using UnityEngine;

public class FTUEEventJump : FTUEEvent {
    public FTUEEventJump(float speedx, float speedy, float gravity, float targetY = -31)
    {
        this.speedx = speedx;
        this.speedy = speedy;
        this.gravity = gravity;
        this.targetY = targetY;
    }

    public override void Start()
    {
        base.Start();
        FTUELogic.instance.PlayAnimation(UnitLogic.AnimationType.Jump);
    }
    public override void Update(float time)
    {
        var manager = FTUELogic.instance;

        speedy += gravity * time;

        var pos = manager.gameObject.transform.localPosition;
        float y = Mathf.Max(pos.y + speedy * time, -32);

        manager.gameObject.transform.localPosition = new Vector3(pos.x + speedx * time, y, pos.z);
    }

    public override bool IsFinished()
    {
        // Example: with speedy 50, gravity -100 and the default targetY -31, speedy turns negative
        // after 0.5 s. The step then ends when the descent passes -31.
        return speedy < 0 && FTUELogic.instance.gameObject.transform.localPosition.y < targetY;
    }

    private float speedy;
    private float speedx;
    private float gravity;
    private float targetY;
}
