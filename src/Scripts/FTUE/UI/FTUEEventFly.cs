/*
 * Tutorial step where pressing jump starts flight. Update then climbs at flyspeed while flybuff is
 * positive, draining it by 0.6 per second, and after that falls under gravity. Releasing jump
 * while flybuff remains pauses the flight and shows the prompt again. The step ends once the
 * character is falling below targetY.
 */
using UnityEngine;

public class FTUEEventFly : FTUEEvent
{
    public FTUEEventFly(float speedx, float speedy, float gravity, float targetY = -31)
    {
        this.speedx = speedx;
        this.flyspeed = speedy;
        this.gravity = gravity;
        this.targetY = targetY;
    }

    public override void Start()
    {
        base.Start();
        FTUEUI.instance.ShowConversation(ConfigManager.instance.GetMessageByKey("FTUE_CLICK_FLY_3"), -1);
        FTUEAudioManagement.Instance.PlayFX_Fly_3();
        FTUEUI.instance.ShowButtonIndicator(FTUEUI.instance.jumpbutton.transform.localPosition, 1.2f);
    }
    public override void Update(float time)
    {
        if (!bInfly)
        {
            return;
        }
        var manager = FTUELogic.instance;

        if (FTUEUI.instance.flybuff > 0)
        {
            var pos = manager.gameObject.transform.localPosition;
            // y has a floor of -32 both while climbing and while falling.
            float y = Mathf.Max(pos.y + flyspeed * time, -32);

            manager.gameObject.transform.localPosition = new Vector3(pos.x + speedx * time, y, pos.z);
            FTUEUI.instance.flybuff -= time * 0.6f;
        }
        else
        {
            // speedy starts at zero, because the constructor's speedy goes into flyspeed. The fall
            // therefore begins from rest, and IsFinished needs it to turn negative.
            speedy += gravity * time;

            var pos = manager.gameObject.transform.localPosition;
            float y = Mathf.Max(pos.y + speedy * time, -32);

            manager.gameObject.transform.localPosition = new Vector3(pos.x + speedx * time, y, pos.z);
        }
    }

    bool bInfly;

    public override bool IsFinished()
    {
        return speedy < 0 && FTUELogic.instance.gameObject.transform.localPosition.y < targetY;
    }

    private Vector3 startpos;
    private float flyspeed;
    private float speedy;
    private float speedx;
    private float gravity;
    private float targetY;

    public override void UIMessage(FTUEUI.UIMessageInfo msg)
    {
        if (!bInfly && msg == FTUEUI.UIMessageInfo.Msg_JumpPressDown)
        {
            bInfly = true;
            FTUELogic.instance.PlayAnimation(UnitLogic.AnimationType.Fly);
            FTUEUI.instance.HideConversation();
            FTUEUI.instance.HideButtonIndicator();
        }

        // Release pauses flight only while flybuff remains; once it is used up, releases are
        // ignored and the fall continues.
        if (FTUEUI.instance.flybuff > 0 && bInfly && msg == FTUEUI.UIMessageInfo.Msg_JumpPressUp)
        {
            bInfly = false;
            FTUEUI.instance.ShowConversation(ConfigManager.instance.GetMessageByKey("FTUE_CLICK_FLY_3"), -1);
            FTUEUI.instance.ShowButtonIndicator(FTUEUI.instance.jumpbutton.transform.localPosition, 1.2f);
        }
    }
}
