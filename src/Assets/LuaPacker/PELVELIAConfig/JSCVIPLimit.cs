/// <summary>
/// Plain data record with a viplevel field, per-level limits, a gem amount, reward item fields and
/// seven numbered gold_ integers.
/// </summary>
public class JSCVIPLimit
{
	public int viplevel ;
	public int energylimit ;
	public int coinlimit ;
	public int skillpointlimit ;
	public int ladderlimit ;
	public int levellimit ;
	
	public int gemamount ;
	
	public int rewardcoin ;
	public int rewardskillpoint ;
	public int rewarditemid ;
	public int rewarditemnum ;
	
	public int gold_1 ;
	public int gold_2 ;
	public int gold_3 ;
	public int gold_5 ;
	public int gold_8 ;
	public int gold_10 ;
	public int gold_20 ;
}
