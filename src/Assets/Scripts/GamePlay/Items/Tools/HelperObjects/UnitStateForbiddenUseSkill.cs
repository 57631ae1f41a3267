/// <summary>
/// Keeps all skills disabled: turns them off on entry together with BreakSkillPrepare(true), turns
/// them off again on every Update, and turns them all back on when leaving.
/// </summary>
public class UnitStateForbiddenUseSkill : UnitStateBase
{
    public UnitStateForbiddenUseSkill()
        : base()
    {

    }

    public override void Update(float deltatime)
    {
        base.Update(deltatime);
        unitlogic.ToggleAllSkills(false);
    }

    public override void EnterState()
    {
        unitlogic.ToggleAllSkills(false);
        unitlogic.BreakSkillPrepare(true);
    }

    public override void LeaveState()
    {
        unitlogic.ToggleAllSkills(true);
    }
}
