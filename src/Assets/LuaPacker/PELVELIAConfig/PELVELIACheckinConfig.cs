/*
 * Serializable record pairing a date and type with an item id, a count and a vipdouble value.
 */
using System;

[Serializable]
public class PELVELIACheckinConfig
{
	public int date;
	public int type;
	public int itemid;
	public int num;
	public int vipdouble;
}
