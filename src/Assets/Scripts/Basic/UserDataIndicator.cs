/*
 * Keeps a set of flag bits that are recomputed from UserData. Each update type refreshes only its
 * own flags, and Set turns one bit on or off while leaving the others untouched. P2P chat is
 * driven separately by comparing a stamp with the stored one.
 */
using System;

public class UserDataIndicator
{
    public enum UpdateType
    {
        InventoryChange,
        EquipChange,
        SkillChange,
        Treasure,
    }

    /// <summary>
    /// The values are powers of two so that several flags fit in one value; for example,
    /// CharacterEquip plus FreeTreasure is 17.
    /// </summary>
    [Flags]
    public enum IndicatorType
    {
        None = 0,
        CharacterEquip = 1,
        PassiveSkill = 2,
        InitiveSkill = 4,
        EquipExchange = 8,
        FreeTreasure = 16,
        P2PChatNotification = 32,
    }

    public IndicatorType indicator = IndicatorType.None;

    public void UpdateIndicator(UpdateType type)
    {
        UserData data = UserData.instance;
        switch (type)
        {
            case UpdateType.InventoryChange:
                Set(IndicatorType.EquipExchange, data.inventory.GetCompositableEquipList().Count > 0);
                break;
            case UpdateType.EquipChange:
                // The flag is on when there are no equipped items and off once any exist.
                Set(IndicatorType.CharacterEquip, data.equipment.items.Count == 0);
                break;
            case UpdateType.SkillChange:
                Set(IndicatorType.InitiveSkill, data.skill.activeSkills.Count > 0 && data.initiativeskill != null && data.initiativeskill.Count == 0);
                Set(IndicatorType.PassiveSkill, data.skill.passiveItems.Count > 0 && data.passiveskill != null && data.passiveskill.Count == 0);
                break;
            case UpdateType.Treasure:
                DateTime now = data.GetCurrentTime();
                // Free when bronzetime is at least 10 minutes old or silvertime at least 48 hours
                // old, measured against GetCurrentTime. For example, a bronzetime of 1000 becomes
                // free at epoch second 1600.
                bool free = NetClient.instance.GetLocalTime(data.bronzetime + 10 * 60) <= now || NetClient.instance.GetLocalTime(data.silvertime + 48 * 60 * 60) <= now;
                Set(IndicatorType.FreeTreasure, free);
                break;
        }
    }

    public void UpdateP2PChatStamp(int stamp)
    {
        Set(IndicatorType.P2PChatNotification, stamp > UserData.instance.p2pchatstamp);
    }

    void Set(IndicatorType flag, bool on)
    {
        if (on)
            indicator |= flag;
        else
            indicator &= ~flag;
    }
}
