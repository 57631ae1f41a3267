/*
 * Plain holder of three integer passive skill upgrade fields.
 */
using System;

public class PELVELIAPassiveSkillUpgradeData
{
    public Int32 upgradeCount;
    public Int32 currentLuckyValue;
    public Int32 lasttime;

}
