/*
 * Holds the ids of the equipped items and answers slot and stat questions by looking each id up in
 * ConfigManager. An item's slot is read from two digits of its config equipid, so every slot check
 * costs a config lookup. Add uses this to refuse an id whose slot is already taken. The stat
 * getters sum the defense or effect values of the equipped items that match a requested type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Equipment
{
    public List<int> items = new List<int>();

    public enum EquipType
    {
        Weapon,
        Head,
        Body,
        Waist,
        Leg,
        Neck,
        Arm,
        Hand,
        Lap,
        Ring
    }


    /// <summary>
    /// The slot is the second and third decimal digits of equipid; for example, 10305 gives "03",
    /// which is 3, Waist. An equipid with fewer than three digits makes Substring throw.
    /// </summary>
    public static Equipment.EquipType GetEquipType(PELVELIAEquipConfig equip)
    {
        string strtype = equip.equipid.ToString().Substring(1, 2);
        Equipment.EquipType ret = (Equipment.EquipType)int.Parse(strtype);
        return ret;
    }

    /// <summary>
    /// Same digit rule as the overload above, applied after resolving the id to its config.
    /// </summary>
    public static Equipment.EquipType GetEquipType(int id)
    {
        PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID(id);
        string strtype = equip.equipid.ToString().Substring(1, 2);
        Equipment.EquipType ret = (Equipment.EquipType)int.Parse(strtype);
        return ret;
    }

    /// <summary>
    /// Does nothing if any item in the same slot is already equipped, so it never replaces an
    /// existing item.
    /// </summary>
    public void Add(int id)
    {
        if (GetEquipped(id) < 0)
        {
            items.Add(id);
        }
    }

    public void Remove(int id)
    {
        if (items.Contains(id))
        {
            items.Remove(id);
        }
    }

    /// <summary>
    /// Returns the first equipped id in that slot, or -1 when the slot is empty.
    /// </summary>
    public int GetEquippedByType(EquipType type)
    {
        foreach (var item in items)
        {
            if (GetEquipType(item) == type)
            {
                return item;
            }
        }
        return -1;
    }

    /// <summary>
    /// Each equipped item becomes an inventory-style key with count 1; Add throws if two items
    /// format to the same key.
    /// </summary>
    public Dictionary<string,int> GetConvertToDictItems()
    {
        Dictionary<string, int> ret = new Dictionary<string, int>();

        foreach (var item in items)
        {
            int equipid = ConfigManager.instance.GetEquipConfigByEquipID(item).equipid;
            string strKey = ConfigManager.instance.GetFormatInventoryKey(equipid, item);
            ret.Add(strKey, 1);
        }
        return ret;
    }

    /// <summary>
    /// Returns the equipped item that shares id's slot, which may be id itself, or -1 if that slot
    /// is free.
    /// </summary>
    public int GetEquipped(int id)
    {
        foreach (var item in items)
        {
            if (GetEquipType(item) == GetEquipType(id))
            {
                return item;
            }
        }
        return -1;
    }

    public float GetDefenseValue(SkillFactory.HitType htype)
    {
        float ret = 0;
        foreach (var item in items)
        {
            PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID(item);
            if (equip.defensetype == htype)
            {
                ret += equip.defensevalue;
            }
        }
        return ret;
    }


    public float GetEffectValue(PELVELIAEquipConfig.Effecttype etype)
    {
        float ret = 0;
        foreach (var item in items)
        {
            PELVELIAEquipConfig equip = ConfigManager.instance.GetEquipConfigByEquipID(item);
            if (equip.effecttype == etype)
            {
                ret += equip.effectvalue;
            }
        }
        return ret;
    }
}
