/*
 * Computes a character's battle stats by combining character config values, optional
 * advanced-config values and equipment effect values read with Equipment.GetEffectValue. Every
 * method is static and stateless apart from the shared static listener l. When l is set, fly
 * consumption, base running speed and jump speed take their base numbers from it instead of the
 * built-in constants or the character config. Additive stats sum their sources, while reduction
 * effects scale a base by one minus the equipment value.
 */
using UnityEngine;

public class CalculateBattleConfig
{
    /// <summary>
    /// Supplies base values that override the defaults below when assigned to l; for example,
    /// GetFlyBuffConsumeSpeedCoff replaces the constant 60.
    /// </summary>
    public interface Listener
    {
        int GetBaseRunningSpeedFixed();
        int GetBaseJumpSpeed();

        int GetFlyBuffConsumeSpeedCoff();
    }

    /// <summary>
    /// Static and shared by every caller; null means the constant and config defaults are used.
    /// </summary>
    public static CalculateBattleConfig.Listener l;
    //角色当前血量 = 角色血量基础值 + 装备增加的血量

    public static int GetHP(PELVELIACharacterUpgradeStruct characterconfig, Equipment equipment, PELVELIACharacterAdvancedStruct characteradvancedconfig = null)
    {
        // A null advanced config adds nothing. Each term is cast to int separately, so fractions
        // are truncated before summing: hp 100.0, equipment 25.7 and advanced 10.9 give 100 + 25 +
        // 10 = 135.
        int advancedHP = characteradvancedconfig == null ? 0 : (int)characteradvancedconfig.hp;
        return (int)characterconfig.hp + (int)equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.HPAdd) + advancedHP;
    }
    //最大氣增量 = 基礎氣值 + 装备增加的最大气增量
    public static float GetMaxFlyBuffValue(PELVELIACharacterUpgradeStruct characterconfig, Equipment equipment, PELVELIACharacterAdvancedStruct characteradvancedconfig = null)
    {
        float advancedVal = characteradvancedconfig == null ? 0 : characteradvancedconfig.fb;
        // Kept as float, so unlike GetHP, fractional equipment values are not truncated.
        return characterconfig.fb + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.FlyAdd) + advancedVal;
    }
    /// <summary>
    /// 获取飞行状态气的消耗速度
	/// 气消耗速度 = 60 * (1 - 装备减少的气消耗比例)
    /// </summary>
    public static float GetFlyBuffConsumeSpeed(Equipment equipment)
    {
        // For example, a FlyComsumeReduce of 0.25 gives 60 * 0.75 = 45 without a listener; a
        // reduction of 1 or more makes the rate zero or negative.
        if(l != null)
            return l.GetFlyBuffConsumeSpeedCoff() * (1 - equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.FlyComsumeReduce));
        else
            return 60 * (1 - equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.FlyComsumeReduce));
    }
    /// <summary>
    /// 获取飞行状态气的增长速度
    /// </summary>
    public static float GetFlyBuffIncreaseSpeed()
    {
        return 20;
    }
    //最大加速增量 = 基礎加速值 + 装备增加的最大加速增量
    public static int GetMaxSpeedBuffValue(PELVELIACharacterUpgradeStruct characterconfig, Equipment equipment, PELVELIACharacterAdvancedStruct characteradvancedconfig = null)
    {
        // Same truncate-then-add pattern as GetHP.
        int advancedVal = characteradvancedconfig == null ? 0 : (int)characteradvancedconfig.sb;
        return (int)characterconfig.sb + (int)equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedBuffMaxAdd) + advancedVal;
    }
    /// <summary>
    /// 最大前进速度 = 基础前进速度 + 装备增加的最大移动速度
    /// </summary>
    public static float GetBaseRunningSpeed(PELVELIACharacterUpgradeStruct characterconfig, Equipment equipment, PELVELIACharacterAdvancedStruct characteradvancedconfig = null)
    {
        // With a listener, the character config and the advanced config are ignored, and only the
        // listener base plus the SpeedAdd effect is returned.
        if(l != null)
            return l.GetBaseRunningSpeedFixed() + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedAdd);
        else
        {
            float advancedVal = characteradvancedconfig == null ? 0 : characteradvancedconfig.speed;
            return characterconfig.speed + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedAdd) + advancedVal;
        }
    }
    /// <summary>
    /// 跳起 = 145 + 装备增加的左右移动速度
    /// </summary>
    public static int GetJumpSpeed(Equipment equipment)
    {
        if(l != null)
            return l.GetBaseJumpSpeed() + (int)equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.JumpSpeedAdd);
        else
            return 145 + (int)equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.JumpSpeedAdd);
    }
    /// <summary>
    /// 飞起 = 15 + 装备增加的左右移动速度
    /// </summary>
    public static int GetFlySpeed(Equipment equipment)
    {
        // Not affected by the listener; the result is always 15 plus the truncated FlySpeedAdd
        // effect.
        return 15 + (int)equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.FlySpeedAdd);
    }
    //冲刺 = (1.5 + 装备增加的冲刺能力) * 基础移动速度
    public static float GetSprintSpeedRatio(Equipment equipment)
    {
        // Returns a multiplier, not a speed; for example, SprintSpeedAdd 0.3 gives 1.8.
        return 1.5f + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SprintSpeedAdd);
    }
    //每秒恢复量 = 装备增加的恢复量
    public static float GetHPResumeValue(Equipment equipment)
    {
        return equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.HPResumeAdd);
    }
    //根据装备减伤计算收伤比例
    public static float GetDamageRatio(Equipment equipment)
    {
        // Fraction of incoming damage that is kept; for example, DamageReduce 0.2 gives 0.8.
        return 1.0f - equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.DamageReduce);
    }
    //根据装备计算死亡时间
    public static float GetDeathTime(Equipment equipment)
    {
        float config = ConfigManager.instance.GetInGameConfigByKey(PELVELIAInGameConfig.DEATH_TIME);
        // The base comes from the in-game config table through ConfigManager; for example, a base
        // of 10 with a reduction of 0.3 gives 7.
        return config * (1 - equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.DeadTimeReduce));
    }
    //升一级新增的移动速度 = 初始值 * (1 + 装备增加比例)
    public static float GetSpeedLevelValue(Equipment equipment)
    {
        // For example, SpeedLevelAdd 0.5 gives 0.08 * 1.5 = 0.12.
        return 0.08f * (1 + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedLevelAdd));
    }
    //加速戒指触发的移动速度比例 = 1 * (1 + 装备增加比例)
    public static float GetSpeedBuffAddRatio(Equipment equipment)
    {
        // For example, SpeedBuffAdd 0.3 gives a ratio of 1.3.
        return 1f * (1 + equipment.GetEffectValue(PELVELIAEquipConfig.Effecttype.SpeedBuffAdd));
    }

    public static float GetDefenseValue(SkillFactory.HitType htype, PELVELIACharacterUpgradeStruct characterconfig, Equipment equipment)
    {
        float config = 0;
        // Hit types not listed here take 0 from the character config, which leaves only the
        // equipment defense.
        switch (htype)
        {
            case SkillFactory.HitType.Stun:
                config = characterconfig.stun_defence;
                break;
            case SkillFactory.HitType.Transform:
                config = characterconfig.transform_defence;
                break;
            case SkillFactory.HitType.Distance:
                config = characterconfig.distance_defence;
                break;
            case SkillFactory.HitType.Disturb:
                config = characterconfig.disturb_defence;
                break;
        }
        
        return equipment.GetDefenseValue(htype) + config;
    }
}
