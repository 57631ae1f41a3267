/*
 * Keeps the player's item counts keyed by inventory key and filters them through item configs.
 * SetItemDict replaces the contents with a copy sorted by type, then by descending quality, then
 * by id, and inserts the entries in that order. The query methods walk itemDict and build new
 * dictionaries, so callers never receive the internal one.
 */
using System;
using System.Collections.Generic;
using JsonFx;
using UnityEngine;

public class Inventory
{
    Dictionary<string, int> itemDict = new Dictionary<string, int>();

    public int GetItemCount(string id)
    {
        // Keys not present count as 0 rather than throwing.
        if (itemDict.ContainsKey(id))
        {
            return itemDict[id];
        }
        return 0;
    }

    public void SetItemDict(Dictionary<string, int> dict)
    {
        List<KeyValuePair<string, int>> itemlist = new List<KeyValuePair<string, int>>(dict);
        // Example: two items of equal type with quality 3 and 5 put the quality-5 one first; equal
        // quality falls back to ascending id.
        itemlist.Sort(delegate(KeyValuePair<string, int> x, KeyValuePair<string, int> y)
        {
            PELVELIAItemConfig configx = ConfigManager.instance.GetItemConfigByInventoryKey(x.Key);
            PELVELIAItemConfig configy = ConfigManager.instance.GetItemConfigByInventoryKey(y.Key);

            if (configx.type != configy.type)
            {
                return configx.type.CompareTo(configy.type);
            }
            if (configx.quality != configy.quality)
            {
                return configy.quality.CompareTo(configx.quality);
            }
            return configx.id.CompareTo(configy.id);
        });

        // Cleared only after sorting succeeds, so if the comparer throws, the old contents remain.
        itemDict.Clear();

        foreach (var item in itemlist)
        {
            itemDict.Add(item.Key,item.Value);
        }
    }

    public void ClearDict()
    {
        itemDict.Clear();
    }


    public Dictionary<string, int> GetItemsByCategory(PELVELIAItemConfig.Category category)
    {
        Dictionary<string, int> ret = new Dictionary<string, int>();
        foreach (var item in itemDict)
        {
            PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(item.Key);

            // All matches any item whose category is not None; any other value, None included,
            // needs an exact match.
            if ( (category == PELVELIAItemConfig.Category.All && config.category != PELVELIAItemConfig.Category.None) || config.category == category)
            {
                ret.Add(item.Key, item.Value);
            }
        }
        return ret;
    }

    public Dictionary<string, int> GetItemsByType(PELVELIAItemConfig.Type type)
    {
        Dictionary<string, int> ret = new Dictionary<string, int>();
        foreach (var item in itemDict)
        {
            PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(item.Key);

            if (type == config.type)
            {
                ret.Add(item.Key, item.Value);
            }
        }
        return ret;
    }

    public Dictionary<string, int> GetCompositableEquipList()
    {
        Dictionary<string, int> ret = new Dictionary<string, int>();

        foreach (var item in itemDict)
        {
            PELVELIAItemConfig config = ConfigManager.instance.GetItemConfigByInventoryKey(item.Key);
            if (config.type == PELVELIAItemConfig.Type.EquipFragment)
            {
                // The composable equipment is the fragment's config id plus one, at level 1; two
                // fragments resolving to the same key would make Add throw.
                int id = config.id + 1;
                PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipLevel(id, 1);

                string key = ConfigManager.instance.GetFormatInventoryKey(equip.equipid, equip.id);
                ret.Add(key, 1);
            }
        }

        return ret;
    }
}
