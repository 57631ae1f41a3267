/*
 * Serializable card record with display strings (names, icons, animation, sound, image,
 * descriptions) plus price, gender and star integers, and no behavior.
 */
using System;

[Serializable]
public class PELVELIACardConfig
{
	public int id;
	public string name;
	public string headicon;
	public string animation;
	public string sound;
	public string image;
	public string frontanimation;
	public int price;
	public string description;
	public string specialskillicon;
	public string specialskill;
	public string specialskilldescription;
	public int gender;
	public int star;
}
