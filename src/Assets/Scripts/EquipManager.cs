/*
 * Sends equipment actions (equip, unequip, reinforce, recycle, composite and automatic best-gear
 * equip) to the server and applies the returned user blob to UserData. Each action builds an
 * ActionParam object and posts it through NetClient. In the response callback it writes back only
 * the parts of the blob that the action changes, such as equipment, inventory, runner data or
 * coin. On a non-zero status the callback returns early, so finishcallback runs only after a
 * successful reply. Every action except FastEquip shows the indicator panel before posting and
 * hides it when the response arrives. GetReinforcementMaxLevel makes no request and simulates
 * level-ups against the player's current coin.
 */
using System;
using System.Collections.Generic;
using JsonFx;

public class EquipManager
{
    private static EquipManager _inst;

    /// <summary>
    /// Reference to UserData's Equipment, captured once in init when the singleton is created;
    /// FastEquip reads its items list for the currently equipped ids.
    /// </summary>
    private Equipment equipData;

    public EquipManager()
    {

    }

    /// <summary>
    /// Created lazily on first access, and init runs right after construction, so equipData is set
    /// before any other method can use it.
    /// </summary>
    public static EquipManager instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new EquipManager();
                _inst.init();
            }
            return _inst;
        }
    }

    void init()
    {
        equipData = UserData.instance.equipment;
    }

    public void Equip(int target, Action finishcallback)
    {
        ActionParamEquip param = new ActionParamEquip();
        // Equip sends a one-entry list; FastEquip uses the same param type to send several ids at
        // once.
        param.newequiplist.Add(target);

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
            {
                return;
            }
            UserData data = UserData.instance;

            data.UpdateData(UserData.UpdateType.Equipment, ret.equipment);
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            data.UpdateData(UserData.UpdateType.RunerData, ret.runnerdata, true);

            // Quest and notice data are refreshed only when the server reports a non-zero notice
            // type; otherwise they keep their current values.
            if (ret.noticetype != 0)
            {
                data.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                data.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
            }
            
            finishcallback();
        });
    }

    public void UnEquip(int target, Action finishcallback)
    {
        ActionParamUnEquip param = new ActionParamUnEquip();
        param.target = target;

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
            {
                return;
            }
            UserData data = UserData.instance;

            data.UpdateData(UserData.UpdateType.Equipment, ret.equipment);
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            data.UpdateData(UserData.UpdateType.RunerData, ret.runnerdata, true);

            finishcallback();
        });
    }

    public void Reinforce(int origin, int target, Action finishcallback)
    {
        ActionParamEquipReinforce param = new ActionParamEquipReinforce();
        param.origin = origin;
        param.target = target;

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int result, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (result != 0)
            {
                return;
            }

            UserData data = UserData.instance;

            data.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
            data.UpdateData(UserData.UpdateType.Equipment, ret.equipment);
            data.UpdateData(UserData.UpdateType.RunerData, ret.runnerdata, true);

            // Unlike Equip, the callback runs before the quest and notice update below, so it
            // still sees the old notice state.
            finishcallback();

            if (ret.noticetype != 0)
            {
                data.UpdateData(UserData.UpdateType.MainlineQuest, ret.mainlinequest);
                data.UpdateData(UserData.UpdateType.NoticeType, ret.noticetype, true);
            }    
        });
    }

    public void Recycle(string key, Action finishcallback)
    {
        ActionParamEquipRecycle param = new ActionParamEquipRecycle();
        param.item = key;

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int result, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (result != 0)
            {
                return;
            }
            UserData data = UserData.instance;

            // The gain must be computed before the next line overwrites data.coin; for example,
            // 100 held and 150 returned gives 50, which the reward panel then shows.
            int incremental = ret.coin - data.coin;

            data.UpdateData(UserData.UpdateType.Coin, ret.coin, true);
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

            finishcallback();

            MainUIManager.instance.ShowItemRewardPanel(new string[] { "coin", incremental.ToString() });
        });
    }

    public void Composite(int target, Action finishcallback)
    {
        ActionParamEquipComposite param = new ActionParamEquipComposite();
        param.target = target;

        MainUIManager.instance.ShowIndicatorPanel(true);

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            if (status != 0)
            {
                return;
            }

            UserData.instance.UpdateData(UserData.UpdateType.Inventory, ret.inventory);

            finishcallback();

            // The reward panel gets the composited target id with a quantity of 1.
            MainUIManager.instance.ShowItemRewardPanel(new string[] { target.ToString(), "1" });
        });
    }

    public void FastEquip(Action finishcallback)
    {
        // Maps each slot to the best equipment id found so far, seeded with what is equipped now;
        // Add throws if two equipped ids resolve to the same slot.
        Dictionary<Equipment.EquipType, int> equiplisttype = new Dictionary<Equipment.EquipType, int>();

        foreach (var item in equipData.items)
        {
            equiplisttype.Add(Equipment.GetEquipType(item), item);
        }

        Inventory inv = UserData.instance.inventory;
        Dictionary<string, int> itemdict = inv.GetItemsByType(PELVELIAItemConfig.Type.Equip);

        foreach (var item in itemdict)
        {
            // Every inventory item of type Equip is a candidate, and it replaces the slot's pick
            // only when its rate is strictly higher, so on a tie the earlier pick stays, starting
            // with the equipped item.
            PELVELIAEquipConfig config = ConfigManager.instance.GetEquipConfigByInventoryKey(item.Key);
            Equipment.EquipType type = Equipment.GetEquipType(config.id);
            if (equiplisttype.ContainsKey(type))
            {
                PELVELIAEquipConfig curequip = ConfigManager.instance.GetEquipConfigByEquipID(equiplisttype[type]);
                if (config.rate > curequip.rate)
                {
                    equiplisttype[type] = config.id;
                }
            }
            else
            {
                equiplisttype[type] = config.id;
            }
        }

        ActionParamEquip param = new ActionParamEquip();
        // Slots whose best pick is already equipped are skipped, so only changes are sent; the
        // request is still posted if the list ends up empty.
        foreach (var item in equiplisttype)
        {
            if (equipData.items.Contains(item.Value))
            {
                continue;
            }
            param.newequiplist.Add(item.Value);
        }

        NetClient.instance.Post<PELVELIAUserBlob>(param, delegate(int status, PELVELIAUserBlob ret)
        {
            if (status != 0)
            {
                return;
            }
            UserData data = UserData.instance;

            data.UpdateData(UserData.UpdateType.Equipment, ret.equipment);
            data.UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            data.UpdateData(UserData.UpdateType.RunerData, ret.runnerdata, true);

            finishcallback();
        });
    }

    /// <summary>
    /// Walks up one level at a time while coin is positive, the config's maxlevel isn't reached and
    /// the equip level is below the player level, paying the cost of each next level. Example:
    /// level 3, max 5, 250 coin, costs 100 and 200 for levels 4 and 5; level 4 leaves 150, level 5
    /// drives coin to -50, so 4 is returned. Coin landing exactly on 0 still counts that level, and
    /// starting at 0 coin returns the current level.
    /// </summary>
    public int GetReinforcementMaxLevel(PELVELIAEquipConfig currentEquip)
    {
        PELVELIAEquipConfig nextEquip = currentEquip;

        int coin = UserData.instance.coin;

        while (coin > 0 && nextEquip.level < nextEquip.maxlevel && nextEquip.level < UserData.instance.level)
        {
            nextEquip = ConfigManager.instance.GetEquipConfigByEquipLevel(nextEquip.equipid, nextEquip.level + 1);

            coin -= nextEquip.cost;

            if (coin < 0)
            {
                return nextEquip.level - 1;
            }
        }

        return nextEquip.level;
    }
}
