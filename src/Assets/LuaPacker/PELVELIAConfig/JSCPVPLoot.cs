/// <summary>
/// Plain data record: an id, a name, a min and max score, and three daily amounts.
/// </summary>
public class JSCPVPLoot
{
  public int id;
  public string name;
  public int minscore;
  public int maxscore;
  public int dailycoin;
  public int dailyskillpoint;
  public int dailyreputation;
}
