/// <summary>
/// Plain data row of per-level character stats, experience, defences and an unlock string.
/// </summary>
public class PELVELIACharacterUpgradeStruct
{
    public int level;
    public float exp;
    public float fb;
    public float maxenergy;
    public float hp;
    public float sb;
    public float speed;
    public float stun_defence;
    public float disturb_defence;
    public float transform_defence;
    public float distance_defence;
    public string functionunlock;
}
