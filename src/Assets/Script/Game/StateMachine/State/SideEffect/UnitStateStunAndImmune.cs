/// <summary>
/// After the inherited stun is left, adds an Immune state whose duration is value2 of the
/// power-grid special terrain config entry.
/// </summary>
public class UnitStateStunAndImmune : UnitStateStun
{
    public override void LeaveState()
    {
        base.LeaveState();
        PELVELIASpecialTerrain SpecialConfig = ConfigManager.instance.GetSpecialTerrainByKey(PELVELIASpecialTerrain.TERRAIN_POWER_GRID);
        UnitStateImmune unitimmune = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Immune) as UnitStateImmune;
        unitimmune.lasttime = SpecialConfig.value2;
        unitlogic.AddState(unitimmune);
    }
}
