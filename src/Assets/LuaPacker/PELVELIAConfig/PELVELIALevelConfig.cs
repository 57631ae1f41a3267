/*
 * Serializable level record: distance, gravity, lists of terrain, benefit and background names,
 * and a list of npc ids. Defaults: monsterlevel 10, jumpminpos -34 and benifittype None.
 */
using System;

[Serializable]
public class PELVELIALevelConfig
{
  /// <summary>
  /// These are plain numbers, not bit flags: CoinAndSkill is 4, not Coin | Skill, and All is 7.
  /// </summary>
  public enum Benifittype {
    None = 0,
    Coin = 1,
    Skill = 2,
    Gem = 3,
    CoinAndSkill = 4,
    CoinAndGem = 5,
    SkillAndGem = 6,
    All = 7,
  };

  public string name;
  public string description;
  public float distance;
  public float gravity;
  public string loadingpage;

  public string scrolllayer;
  public string startterrain;
  public string[] terrainlist;
  public string endterrain;
  public string startbenefit;
  public string[] benefitlist;
  public string startfixbg;
  public string[] fixbglist;
  public int[] npclist;

  public int monsterlevel = 10;
  public float jumpminpos = -34;
  public float windspeed;
  public Benifittype benifittype = Benifittype.None;
  public float ymaxpos;
  public float yminpos;
  public string bullet;
  public string bulletypos;

  public string knockouttime;
  public string timetrail;
  public float timetrailstarttime;
  public string zombietime;
  public float zombiebuffratio;
  public string tips;
}
