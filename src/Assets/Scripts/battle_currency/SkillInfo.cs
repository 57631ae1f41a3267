/*
 * Plain data for a skill: attacker and defender names and positions, a person count, bg and scale;
 * the constructor fills only the attacker side.
 */
using UnityEngine;

public class SkillInfo{
	public int personnum;
	public string attackname;
	public string defendname;
	public Vector3 attackpos = Vector3.zero;
	public Vector3 defendpos = Vector3.zero;
	public int bg =1 ;
	public Vector3 scale = Vector3.one;
	public SkillInfo(int personnum,string attackname,Vector3 pos,int bg = 1)
	{
		this.personnum = personnum;
		this.attackname = attackname;
		this.attackpos = pos;
		this.bg = bg;
	}
}
