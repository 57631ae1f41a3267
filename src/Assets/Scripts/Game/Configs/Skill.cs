/*
 * Keeps a player's equipped skill-upgrade ids and answers queries about them by looking up rows in
 * ConfigManager. UpdateDeativeItems rebuilds a second list: the level-1 upgrade rows for skills
 * that have no equipped level. The filters then narrow the equipped or unequipped list by skill
 * type and classify. Call UpdateDeativeItems before GetDeactiveByType or
 * GetDeactiveSkillIDListByType, because deactiveItems stays null until it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill
{
    /// <summary>
    /// Holds upgrade-config ids, which are keys for GetSkillupConfigByID, not skill ids. Several
    /// upgrade ids can map to the same skillId.
    /// </summary>
    public List<int> activeSkills = new List<int>();
    /// <summary>
    /// Holds level-1 upgrade ids whose skillId is not equipped. It is filled only by
    /// UpdateDeativeItems.
    /// </summary>
    private List<int> deactiveItems;

    public Dictionary<string, PELVELIAPassiveSkillUpgradeData> passiveItems = new Dictionary<string, PELVELIAPassiveSkillUpgradeData>();

    public Skill()
    {
    }

    public void UpdateDeativeItems()
    {
        // The list is created lazily and then cleared, so each call rebuilds it from scratch
        // instead of appending.
        if (null == deactiveItems)
            deactiveItems = new List<int>();

        deactiveItems.Clear();

        ConfigManager config = ConfigManager.instance;

        // used item
        List<int> usedItemSkillIdList = new List<int>();
        // Each equipped upgrade id is reduced to its base skillId, so any equipped level of a
        // skill excludes that skill below.
        foreach (int id in activeSkills)
        {
            PELVELIASkillUpgradeConfig cfg = config.GetSkillupConfigByID(id);
            usedItemSkillIdList.Add(cfg.skillId);
        }

        Dictionary<int, PELVELIASkillUpgradeConfig> clist = config.GetSkillupConfigDict();
        foreach (var node in clist)
        {            
            PELVELIASkillUpgradeConfig cfg = node.Value;
            // Only level-1 rows are kept, so each unequipped skill appears once, as its
            // entry-level row.
            if (cfg.level != 1)
                continue;

            // 过滤掉已装备的物品
            if (usedItemSkillIdList.Exists(element => element == cfg.skillId))
                continue;

            // The upgrade id is stored, not the skillId.
            deactiveItems.Add(cfg.id);
        }

        usedItemSkillIdList = null;
    }

    public static int GetSkillIDByItemID(int itemid)
    {
        // Takes the second to fourth decimal digits, e.g. 21050 -> "1050" -> Substring(1,3) =
        // "050" -> 50. A number with fewer than four characters makes Substring throw.
        return int.Parse(itemid.ToString().Substring(1, 3));
    }

    public SkillFactory.SkillID GetSkillId(int id)
    {
        PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(id);
        return (SkillFactory.SkillID)cfg.skillId;
    }

    public int GetActiveIdBySkillId(int skillid)
    {
        // Returns the first equipped upgrade id whose skillId matches, or -1 when none does.
        foreach (int id in activeSkills )
        {
           if ((int)GetSkillId(id) == skillid)
                return id;
        }
        return -1;
    }

    public int GetLevelBySkillId(int skillid)
    {
        // When the skill is not equipped, -1 is passed on to the config lookup.
        int unqid = GetActiveIdBySkillId(skillid);
        PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(unqid);
        return cfg.level;
    }

    // 技能当前是否能用
    public bool IsUsed(int id)
    {
        // Compares base skill ids, so this is true when any level of the same skill is equipped,
        // not only this exact id.
        foreach (int orign in activeSkills)
        {
            if (GetSkillId(orign) == GetSkillId(id))
                return true;
        }
        return false;
    }


    /// <summary>
    /// Maps each equipped skill of the given type to its item id (as a string) with count 1. This
    /// is the same shape that SkillManager.DecomposeAll takes. Two equipped entries resolving to
    /// the same item id would make Add throw.
    /// </summary>
    public Dictionary<string, int> GetConvertToDictItems(SkillFactory.SkillType type)
    {
        Dictionary<string, int> re = new Dictionary<string, int>();

        foreach (int id in activeSkills)
        {
            PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(id);
            if (cfg.skillType == (int)type)
            {
                string key = ConfigManager.instance.GetItemConfigBySkillId(cfg.skillId, false).id.ToString();
                re.Add(key, 1);
            }
        }
        return re;
    }

    public List<int> GetDeactiveByType(SkillFactory.SkillType type, int classify)
    {
        ConfigManager config = ConfigManager.instance;
        List<int> listReturnItem = new List<int>();
        foreach(int id in deactiveItems)
        {
            PELVELIASkillUpgradeConfig cfg = config.GetSkillupConfigByID(id);
            PELVELIASkillConfig real = ConfigManager.instance.GetSkillConfigBySkillID(cfg.skillId);
            if (cfg.skillType == (int)type)
            {
                // A classify of 0 turns off the classification filter.
                if (classify == 0 || real.classify == classify)
                {
                    listReturnItem.Add(id);
                }
                   
            }         
        }
        return listReturnItem;
    }

    /// <summary>
    /// Unlike GetDeactiveByType, this returns base skill ids rather than upgrade ids.
    /// </summary>
    public List<int> GetDeactiveSkillIDListByType(SkillFactory.SkillType type)
    {
        ConfigManager config = ConfigManager.instance;
        List<int> listReturnItem = new List<int>();
        foreach (int id in deactiveItems)
        {
            PELVELIASkillUpgradeConfig cfg = config.GetSkillupConfigByID(id);

            if (cfg.skillType == (int)type)
            {               
                    listReturnItem.Add(cfg.skillId);
            }
        }
        return listReturnItem;
    }

    /// <summary>
    /// Returns upgrade ids from the equipped list, filtered the same way as GetDeactiveByType.
    /// </summary>
    public List<int> GetActiveByType(SkillFactory.SkillType type, int classify)
    {
        List<int> listReturnItem = new List<int>();
        foreach (int id in activeSkills)
        {
            PELVELIASkillUpgradeConfig cfg = ConfigManager.instance.GetSkillupConfigByID(id);
            PELVELIASkillConfig real = ConfigManager.instance.GetSkillConfigBySkillID(cfg.skillId);
            if (cfg.skillType == (int)type)
            {
                if (classify == 0 || real.classify == classify)
                {
                    listReturnItem.Add(id);
                }
            }
        }
        return listReturnItem;
    }
}
