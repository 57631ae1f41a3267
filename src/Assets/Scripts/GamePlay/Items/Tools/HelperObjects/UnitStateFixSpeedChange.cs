/// <summary>
/// Applies this state's value as the unit's speeddeltax and recomputes horizontal speed on entry,
/// then sets it back to 0 and recomputes on exit. It never reports itself finished. SpeedUp is an
/// alias with the same value as Up.
/// </summary>
public class UnitStateFixSpeedChange : UnitStateBase
{
    public enum ChangeType
    {
        Up,
        Down,
        SpeedUp = Up,
        Jump,
    }
    public ChangeType changeType;

    public UnitStateFixSpeedChange()
        : base()
    {

    }

    public override void EnterState()
    {
        unitlogic.speeddeltax = value;
        unitlogic.CalSpeedX();
    }

    public override void LeaveState()
    {
        unitlogic.speeddeltax = 0.0f;
        unitlogic.CalSpeedX();
    }

    public override bool IsFinished()
    {
        return false;
    }
}
