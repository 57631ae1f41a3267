/// <summary>
/// Plain data classes for the ladder reward and ladder standing replies.
/// </summary>
public class PELVELIALadderReward
{
	public int gem;
	public int coin;
	public int skillpoint;
	public int warriorcoin;
}

public class PELVELIALadderData
{
	public int ladderrank;
	public int lastladderrank;
	public int ladderscene;
}
