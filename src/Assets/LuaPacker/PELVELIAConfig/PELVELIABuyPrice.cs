/// <summary>
/// Plain data record of an id and integer prices, with separate 5 and 10 variants for coin and
/// skill point prices.
/// </summary>
public class PELVELIABuyPrice
{
  public int id ;
  public int energyprice ;
  public int coinprice ;
  public int coinprice5 ;
  public int coinprice10 ;
  public int skillpointprice ;
  public int skillpointprice5 ;
  public int skillpointprice10 ;
  public int laddercount ;
  public int laddershop ;
  public int warriorshop ;
  public int guildshop ;
  public int levelcount ;
}
