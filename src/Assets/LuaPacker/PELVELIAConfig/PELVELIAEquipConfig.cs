/*
 * Serializable equipment record. Each entry has a defense type and value, plus one effect picked
 * from Effecttype with a float amount. The enum values are set explicitly from 1 to 15, so a
 * stored number maps to the same name even if new names are inserted between existing ones.
 */
using JsonFx.Json;
using System;

[Serializable]
public class PELVELIAEquipConfig
{
	public enum Effecttype {
		HPAdd                 = 1,
		FlyAdd                = 2,
		SpeedBuffMaxAdd       = 3,
		SpeedBuffAdd          = 4,
		FlyComsumeReduce      = 5,
		SpeedLevelAdd         = 6,
		CoinAdd               = 7,
		DeadTimeReduce        = 8,
		DamageReduce          = 9,
		SkillCDReduce         = 10,
		SpeedAdd                 = 11,
		JumpSpeedAdd              = 12,
		FlySpeedAdd              = 13,
		HPResumeAdd              = 14,
		SprintSpeedAdd              = 15,
	};
  public int id;
  public int equipid;
  public string name;
  public int level;
  public int maxlevel;
  public SkillFactory.HitType defensetype;
  public int defensevalue;
  public Effecttype effecttype;
  public float effectvalue;
  public int cost;
  public int rate;
}
