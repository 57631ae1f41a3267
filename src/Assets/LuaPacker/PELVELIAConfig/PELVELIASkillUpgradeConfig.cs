/*
 * Serializable per-level skill upgrade record with no behavior. It holds point and item costs,
 * plus separate min/max fragment ranges for normal and lucky upgrades.
 */
using System;

[Serializable]
public class PELVELIASkillUpgradeConfig
{
  public int id;
  public int skillId;
  public int skillType;
  public int level;
  public int skillquality;
  public int requireLevel;
  public int consumePoint;   //技能点的消耗
  public int itemId;  //  技能升级与继承等任务中的道具
  public int itemCount;   //升级用的道具消耗  除了升级任务其他与此无关
  public int upgradeMinCount;   //升级的时候，技能碎片最小消耗量
  public int upgradeMaxCount;  //升级的时候，技能碎片最大的消耗量
  public string successInfo;
  public int luckyMin;  //幸运升级的时候最小消耗技能碎片数
  public int luckyMax;   //幸运升级的时候最大的消耗技能碎片
  public int luckyValue;   //幸运值，满该值的时候可以升级
}
