/// <summary>
/// Plain data record pairing an id with a randomlevel string, with no behavior.
/// </summary>
public class PELVELIAWarriorLevelConfig
{
  public int id;
  public string randomlevel;
}
