/*
 * Serializable data holder with four int fields: itemid, quality, num and dropNum.
 */
using System;

[Serializable]
public class PELVELIASkillGift
{
	public int itemid;
	public int quality;
	public int num;
	public int dropNum;
}
