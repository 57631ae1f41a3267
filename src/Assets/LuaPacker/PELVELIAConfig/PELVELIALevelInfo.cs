/// <summary>
/// Plain data record with an id, five item ids, energy, limitnum, recommenddata and three num
/// fields.
/// </summary>
public class PELVELIALevelInfo
{
  public int id ;
  public int itemid1;
  public int itemid2;
  public int itemid3;
  public int itemid4;
  public int itemid5;
  public int energy;
  public int limitnum;
  public int recommenddata;
  public int num1;
  public int num2;
  public int num3;
  
}
