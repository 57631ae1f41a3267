/// <summary>
/// Adds no behavior beyond the base class; fromAnimal is just a public flag.
/// </summary>
public class UnitStateForbiddenJump : UnitStateBase
{
    public bool fromAnimal;

    public UnitStateForbiddenJump()
        : base()
    {

    }
}
