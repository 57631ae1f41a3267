/*
 * Loads game configuration tables on first use and serves lookups from them through one shared
 * instance. Each table is read with ReadFileTool.AddressToClasses from a Data/ resource path and
 * cached in a private field, mostly as a dictionary keyed by id; a null check on that field guards
 * the load, so a table loaded successfully is never read again. Inventory entries are addressed by
 * string keys of the form itemid@equipid, which GetFormatInventoryKey builds and the inventory-key
 * lookups split again. Most getters index the cached dictionary or array directly, so a missing
 * key or an out-of-range index throws, while a few search and return null instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfigManager
{
    /// <summary>
    /// Separator between the item id and the equip config id in inventory keys.
    /// </summary>
    private const string INVENTORY_SPLIT = "@";
    private static ConfigManager _inst;
    public static ConfigManager instance
    {
        get
        {
            // Created on first access and reused afterwards.
            if(_inst == null)
            {
                _inst = new ConfigManager();
            }
            return _inst;
        }
    }
    public ConfigManager()
    {
        // Maps currency keys to icon names; the dictionary is public, so other code can read or
        // extend it.
        icondict.Add("exp","icon_exp");
        icondict.Add("coin","icon_coin");
        icondict.Add("gem","icon_gem");
        icondict.Add("skillpoint","icon_skillPoint");
		icondict.Add("reputation","icon_reputation");
		icondict.Add("warriorcoin","icon_warriorcoin");
		icondict.Add("devotion","icon_devotion");
		icondict.Add("energy","icon_energy");
    }
    #region Equip
    public void InitEquipConfig()
    {
        // Already loaded; returning early avoids a second load, where Dictionary.Add would throw
        // on the repeated ids.
        if(equipconfigdict != null)
        {
            return;
        }
        equipconfigdict = new Dictionary<int, PELVELIAEquipConfig>();
        PELVELIAEquipConfig[] equipconfiglist = ReadFileTool.AddressToClasses<PELVELIAEquipConfig>("Data/equip");
        foreach(PELVELIAEquipConfig equipconfig in equipconfiglist)
        {
            // Keyed by the config's own id. A duplicate id in the data makes Add throw and leaves
            // the dictionary partly filled but non-null, so later calls do not retry the load.
            equipconfigdict.Add(equipconfig.id, equipconfig);
        }
    }
    #endregion
    #region SkillUpgrade
    public void InitSkillUpgradeConfig()
    {
        if(skillupconfigdict != null)
        {
            return;
        }
        // Same lazy pattern as InitEquipConfig, applied to the skills upgrade table.
        skillupconfigdict = new Dictionary<int, PELVELIASkillUpgradeConfig>();
        PELVELIASkillUpgradeConfig[] array = ReadFileTool.AddressToClasses<PELVELIASkillUpgradeConfig>("Data/skillsUpgrade");
        foreach(var item in array)
        {
            skillupconfigdict.Add(item.id, item);
        }
    }
    #endregion
    #region Skill
    /// <summary>
    /// Private, so callers reach the skill table only through the getters below, each of which
    /// calls this first.
    /// </summary>
    private void InitSkillConfig()
    {
        if(skillconfigdict != null)
        {
            return;
        }
        skillconfigdict = new Dictionary<int, PELVELIASkillConfig>();
        PELVELIASkillConfig[] skillconfiglist = ReadFileTool.AddressToClasses<PELVELIASkillConfig>("Data/skills");
        foreach(PELVELIASkillConfig skillconfig in skillconfiglist)
        {
            skillconfigdict.Add(skillconfig.id, skillconfig);
        }
    }
    public void InitItemConfig()
    {
        if(itemconfigdict != null)
        {
            return;
        }
        itemconfigdict = new Dictionary<int, PELVELIAItemConfig>();
        PELVELIAItemConfig[] itemconfiglist = ReadFileTool.AddressToClasses<PELVELIAItemConfig>("Data/item");
        int count = 0;
        foreach(PELVELIAItemConfig itemconfig in itemconfiglist)
        {
            // Derives each item's category from its type, overwriting any category the data held:
            // currency gets None, equip and equip fragments get Equip, the three skill types get
            // Skill, and anything else gets Other.
            switch(itemconfig.type)
            {
                case PELVELIAItemConfig.Type.Currency:
                    itemconfig.category = PELVELIAItemConfig.Category.None;
                    break;
                case PELVELIAItemConfig.Type.Equip:
                case PELVELIAItemConfig.Type.EquipFragment:
                    itemconfig.category = PELVELIAItemConfig.Category.Equip;
                    break;
                case PELVELIAItemConfig.Type.Skill:
                case PELVELIAItemConfig.Type.SkillFragment:
                case PELVELIAItemConfig.Type.SkillTicket:
                    itemconfig.category = PELVELIAItemConfig.Category.Skill;
                    break;
                default :
                    itemconfig.category = PELVELIAItemConfig.Category.Other;
                    break;
            }
            ++ count;
            // index is a 1-based position in file order, so the first row gets 1 and the tenth
            // gets 10.
            itemconfig.index = count;
            itemconfigdict.Add(itemconfig.id, itemconfig);
        }
    }
    public Dictionary<string, int> GetAllExchangeEquip()
    {
        Dictionary<string, int> dictobj = new Dictionary<string, int>();

        // Reads itemconfigdict without calling InitItemConfig, so InitItemConfig or another item
        // getter must have run first; otherwise the null dictionary makes this throw.
        foreach (var item in itemconfigdict)
        {
            if (item.Value.type == PELVELIAItemConfig.Type.Equip)
            {
                int cid = getEquipmentByLevel(item.Value.id);
                string inventorykey = GetFormatInventoryKey(item.Value.id, cid);
                // Keeps only items that have a level-1 equip config (cid > 0) and a quality of 2
                // or 3; each key maps to a count of 1.
                if (cid > 0 && item.Value.quality > 1 && item.Value.quality < 4)
                {
                    dictobj.Add(inventorykey, 1);
                }
            }
        }

        return dictobj;
    }

    public Dictionary<string, int> GetRecommendEquip(int quality, int equipType)
    {
        Dictionary<string, int> dictobj = new Dictionary<string, int>();

        foreach (var item in itemconfigdict)
        {
            if (item.Value.type == PELVELIAItemConfig.Type.Equip)
            {
                int cid = getEquipmentByLevel(item.Value.id);
                string inventorykey = GetFormatInventoryKey(item.Value.id, cid);
                if (cid > 0)
                {
                    // Takes the second and third decimal digits of the item id as the equip type;
                    // for example, item id 10305 gives "03", which parses to 3. Ids shorter than
                    // three digits make Substring throw.
                    int equipitemid = int.Parse(item.Value.id.ToString().Substring(1,2));
                    // Requires a quality strictly above the given one and below 4; for example, a
                    // quality argument of 1 accepts 2 and 3.
                    if (equipitemid == equipType && item.Value.quality > quality && item.Value.quality < 4)
                    {
                        dictobj.Add(inventorykey, 1);
                    }
                }
            }
        }

        return dictobj;
    }

    public string GetFormatInventoryKey(int first, int second)
    {
        // For example, first 1001 and second 2001 give "1001@2001".
        return first + INVENTORY_SPLIT + second;
    }

    public int GetIndexOfInventorySplitKey(string key)
    {
        // Returns -1 when the key has no separator.
        return key.IndexOf(INVENTORY_SPLIT);
    }

    /// <summary>
    /// Scans linearly for the equip config whose equipid and level match and returns its dictionary
    /// key, or 0 when none matches.
    /// </summary>
    private int getEquipmentByLevel(int equipid, int level = 1)
    {
        InitEquipConfig();
        foreach (var item in equipconfigdict)
        {
            if (item.Value.equipid == equipid && item.Value.level == level)
            {
                return item.Key;
            }
        }

        return 0;
    }
    public PELVELIAItemConfig GetItemConfigByInventoryKey(string key)
    {
        InitItemConfig();
        int index = key.IndexOf(INVENTORY_SPLIT);
        int itemid;
        if(index < 0)
        {
            // A plain number without a separator is taken as the item id itself.
            itemid = int.Parse(key);
        }
        else
        {
            // The item id is the text before the first separator; for example, "1001@2001" gives
            // 1001.
            itemid = int.Parse(key.Substring(0, index));
        }
        return itemconfigdict[itemid];
    }
    public PELVELIAEquipConfig GetEquipConfigByInventoryKey(string key)
    {
        InitEquipConfig();
        int index = GetIndexOfInventorySplitKey(key);
        // The equip config id is the text after the separator. With no separator the index is -1,
        // so Substring(0) parses the whole key.
        int equipid = int.Parse(key.Substring(index + 1));
        return equipconfigdict[equipid];
    }
    public PELVELIASkillConfig GetSkillConfigBySkillID(int id)
    {
        InitSkillConfig();
        // Throws KeyNotFoundException for an unknown id.
        return skillconfigdict[id];
    }
    public Dictionary<int, PELVELIASkillConfig> GetSkillConfigDict()
    {
        InitSkillConfig();
        // Returns the cached dictionary itself, so any change the caller makes affects every later
        // lookup.
        return skillconfigdict;
    }
    public int GetSkillNumber()
    {
        InitSkillConfig();
        return skillconfigdict.Count;
    }
    public int GetSkillActiveNumber()
    {
        InitSkillConfig();
        int count = 0;
        foreach(var item in skillconfigdict)
        {
            // Counts only the entries whose skilltype equals 1.
            if(item.Value.skilltype == 1)
            {
                ++count;
            }
        }
        return count;
    }
    public PELVELIAItemConfig GetItemConfigByItemID(int id)
    {
        InitItemConfig();
        return itemconfigdict[id];
    }
    public Dictionary<int, PELVELIAItemConfig>.KeyCollection GetAllItemKeys()
    {
        InitItemConfig();
        // A live key view of the item dictionary, not a copy.
        return itemconfigdict.Keys;
    }
    #endregion
    #region Card
    public PELVELIACardConfig GetCardConfigByID(int id)
    {
        if (cardconfigdict == null)
        {
            cardconfigdict = new Dictionary<int, PELVELIACardConfig>();
            PELVELIACardConfig[] cardconfiglist = ReadFileTool.AddressToClasses<PELVELIACardConfig>("Data/characterlist");
            foreach (PELVELIACardConfig cardconfig in cardconfiglist)
            {
                cardconfigdict.Add(cardconfig.id, cardconfig);
            }
        }
        return cardconfigdict[id];
    }
    public int GetTotalCountOfCard()
    {
        // Called only to build cardconfigdict. The data must contain id 1, or this call throws
        // after the table has been built.
        GetCardConfigByID(1);//to init cardconfigdict
        return cardconfigdict.Count;
    }
    #endregion
    #region Message
    public string GetMessageByKey(string key)
    {
        if (messagedict == null)
        {
            messagedict = new Dictionary<string, string>();
            PELVELIAMessageInfo[] array = ReadFileTool.AddressToClasses<PELVELIAMessageInfo>("Data/messageinfo");
            foreach (var item in array)
            {
                // Message ids are strings, and GetMessageByKey throws for an unknown key.
                messagedict.Add(item.id, item.value);
            }
        }
        return messagedict[key];
    }
    public string GetSourceByID(int id)
    {
        string source = string.Empty;
        // Ids 0 to 99 encode series and level in the tens and units digits; for example, 23 gives
        // series 3 and level 4, which produces the SOURCE_3 text followed by " - 4".
        if (id >= 0 && id <= 99)
        {
            int series = id / 10 + 1;
            int level = id % 10 + 1;
            source = GetMessageByKey("SOURCE_" + series) + " - " + level;
        }
        else if (id >= 500 && id <= 599)
        {
            // Ids 500 to 599 use the same encoding offset by 500 and insert the SOURCE_HARD text;
            // for example, 512 gives SOURCE_2, then the hard text, then level 3.
            int hardindex = id - 500;
            int series = hardindex / 10 + 1;
            int level = hardindex % 10 + 1;
            source = GetMessageByKey("SOURCE_" + series) + " - " + GetMessageByKey("SOURCE_HARD")+" - " + level;
        }
        else
        {
            // Any other id, such as 150 or 200, looks up SOURCE_ followed by the id itself.
            source = GetMessageByKey("SOURCE_" + id);
        }

        return source;
    }
    public MainUIManager.HyperlinkType GetSourceTypeByID(int id)
    {
        MainUIManager.HyperlinkType type = MainUIManager.HyperlinkType.Level;
        // Ids 200 to 204 map to specific hyperlink types. Every other id, including the level
        // ranges used by GetSourceByID, maps to Level.
        if (id == 200)
        {
            type = MainUIManager.HyperlinkType.Treasure;
        }
        else if (id == 201)
        {
            type = MainUIManager.HyperlinkType.LadderShop;
        }
        else if (id == 202)
        {
            type = MainUIManager.HyperlinkType.WarriorShop;
        }
        else if (id == 203)
        {
            type = MainUIManager.HyperlinkType.GuildShop;
        }
        else if (id == 204)
        {
            type = MainUIManager.HyperlinkType.SkillRecycleShop;
        }
        else
        {
            type = MainUIManager.HyperlinkType.Level;
        }

        return type;
    }
    #endregion
    #region Item
    public PELVELIAEquipConfig GetEquipConfigByEquipID(int id)
    {
        InitEquipConfig();
        return equipconfigdict[id];
    }
    public PELVELIAEquipConfig GetEquipConfigByEquipLevel(int equipid, int level)
    {
        InitEquipConfig();
        // Same scan as getEquipmentByLevel, but it returns the config itself, or null when no row
        // matches.
        foreach(var item in equipconfigdict)
        {
            if(item.Value.equipid == equipid && item.Value.level == level)
            {
                return item.Value;
            }
        }
        return null;
    }
    public string GetItemNumbericByID(int id)
    {
        if(itemNumericdict == null)
        {
            itemNumericdict = new Dictionary<int, string>();
            PELVELIAItemNumeric[] array = ReadFileTool.AddressToClasses<PELVELIAItemNumeric>("Data/itemnumeric");
            foreach(PELVELIAItemNumeric item in array)
            {
               itemNumericdict.Add(item.id, item.value);
            }
        }
        // Unlike most getters, this returns null instead of throwing for an unknown id.
        if(itemNumericdict.ContainsKey(id))
        {
            return itemNumericdict[id];
        }
        return null;
    }
    #endregion
    #region SkillUp
    public Dictionary<int, PELVELIASkillUpgradeConfig> GetSkillupConfigDict()
    {
        InitSkillUpgradeConfig();
        return skillupconfigdict;
    }
    public PELVELIASkillUpgradeConfig GetSkillupConfigByID(int id)
    {
        InitSkillUpgradeConfig();
        return skillupconfigdict[id];
    }
    public PELVELIASkillUpgradeConfig GetSkillByLevel(int id, int level = 1, bool isItem = false)
    {
        InitSkillUpgradeConfig();
        // When isItem is set, id is an item id, and the skill id is first extracted from its
        // digits.
        int match = isItem ? GetSkillIdFromItemId(id) : id;

        foreach (var item in skillupconfigdict)
        {
            // Linear scan that returns the first row with a matching skill and level, or null.
            if (item.Value.skillId == match && item.Value.level == level) {
                return item.Value;
            }
        }

        return null;
    }

    public int GetSkillIdFromItemId(int id)
    {
        // Takes the second to fourth decimal digits; for example, item id 21234 gives 123. Ids
        // shorter than four digits make Substring throw.
        return int.Parse(id.ToString().Substring(1,3));
    }

    public SkillFactory.SkillID GetSkillIdByUpgradeId(int id)
    {
        PELVELIASkillUpgradeConfig config = GetSkillupConfigByID(id);
        // Casts the stored skillId straight to the enum; an integer with no named member still
        // converts.
        return (SkillFactory.SkillID)config.skillId;
    }

    public PELVELIAItemConfig GetItemConfigBySkillId(int id, bool isFragment = true)
    {
        InitItemConfig();
        // Fragment items are searched by default; pass false to find the skill item itself.
        PELVELIAItemConfig.Type match = isFragment ? PELVELIAItemConfig.Type.SkillFragment : PELVELIAItemConfig.Type.Skill;

        foreach (KeyValuePair<int, PELVELIAItemConfig> item in itemconfigdict)
        {
            if(item.Value.type == match && GetSkillIdFromItemId(item.Value.id) == id)
            {
                return item.Value;
            }
        }
        return null;
    }
    
    public int GetMaxlevelBySkillId(int id)
    {
        InitSkillUpgradeConfig();
        int index = 0;
        // Counts the upgrade rows for the skill, so a skill with no rows gives 0.
        foreach (KeyValuePair<int, PELVELIASkillUpgradeConfig> item in skillupconfigdict)
        {
            if (item.Value.skillId == id)
            {
                ++index;
            }
        }
        return index;
    }
    #endregion
    #region SkillExchange
    public PELVELIASkillExchangeConfig GetSkillexConfigByID(int id)
    {
        if(skillexconfigdict == null)
        {
            skillexconfigdict = new Dictionary<int, PELVELIASkillExchangeConfig>();
            PELVELIASkillExchangeConfig[] array = ReadFileTool.AddressToClasses<PELVELIASkillExchangeConfig>("Data/skillexchange");
            foreach(var item in array)
            {
                skillexconfigdict.Add(item.id, item);
            }
        }
        
        return skillexconfigdict[id];
    }
    #endregion
    #region InGameConfig
    public float GetInGameConfigByKey(string key)
    {
        if(ingameconfigdict == null)
        {
            ingameconfigdict = new Dictionary<string, string>();
            PELVELIAInGameConfig[] array = ReadFileTool.AddressToClasses<PELVELIAInGameConfig>("Data/inGameConfig");
            foreach(var item in array)
            {
                ingameconfigdict.Add(item.id, item.value);
            }
        }
        // Values are stored as strings and parsed with the invariant culture, so a decimal point
        // is read the same on every device locale. A non-numeric value makes float.Parse throw.
        return float.Parse(ingameconfigdict[key], System.Globalization.CultureInfo.InvariantCulture);
    }
    public string GetInGameConfigStringValue(string key)
    {
        // Shares ingameconfigdict with GetInGameConfigByKey, so whichever method runs first loads
        // the table for both.
        if(ingameconfigdict == null)
        {
            ingameconfigdict = new Dictionary<string, string>();
            PELVELIAInGameConfig[] array = ReadFileTool.AddressToClasses<PELVELIAInGameConfig>("Data/inGameConfig");
            foreach(var item in array)
            {
                ingameconfigdict.Add(item.id, item.value);
            }
        }
        return ingameconfigdict[key];
    }
    #endregion
    #region SkillUnlock
    public int GetSkillUnlockCount(int characterLevel)
    {
        if(skillunlockdict == null)
        {
            skillunlockdict = new Dictionary<int, int>();
            PELVELIASkillUnlock[] array = ReadFileTool.AddressToClasses<PELVELIASkillUnlock>("Data/skillsUnlock");
            foreach(PELVELIASkillUnlock item in array)
            {
                skillunlockdict.Add(item.level, item.count);
            }
        }
        int result = 0;
        // Keeps the value of the last entry, in enumeration order, whose level is at most
        // characterLevel. For example, rows 1→1, 5→2 and 10→3 with level 7 give 2; a level below
        // every row gives 0.
        foreach(var item in skillunlockdict)
        {
            if(characterLevel >= item.Key)
            {
                result = item.Value;
            }
        }
        return result;
    }
    #endregion
    #region SpecialTerrain
    public PELVELIASpecialTerrain GetSpecialTerrainByKey(string key)
    {
        if(specialterraindict == null)
        {
            specialterraindict = new Dictionary<string, PELVELIASpecialTerrain>();
            PELVELIASpecialTerrain[] array = ReadFileTool.AddressToClasses<PELVELIASpecialTerrain>("Data/specialTerrain");
            foreach(PELVELIASpecialTerrain item in array)
            {
                specialterraindict.Add(item.id, item);
            }
        }
        return specialterraindict[key];
    }
    #endregion
    #region Quest
    public PELVELIAQuestConfig GetQuestConfigByID(int id)
    {
        if(questdict == null)
        {
            questdict = new Dictionary<int, PELVELIAQuestConfig>();
            PELVELIAQuestConfig[] array = ReadFileTool.AddressToClasses<PELVELIAQuestConfig>("Data/quest");
            foreach(PELVELIAQuestConfig item in array)
            {
                questdict.Add(item.id, item);
            }
        }
        return questdict[id];
    }
    #endregion
    #region Event
    public PELVELIAEventConfig GetEventConfigByID(int id)
    {
        if(eventdict == null)
        {
            eventdict = new Dictionary<int, PELVELIAEventConfig>();
            PELVELIAEventConfig[] array = ReadFileTool.AddressToClasses<PELVELIAEventConfig>("Data/event");
            foreach(PELVELIAEventConfig item in array)
            {
                eventdict.Add(item.id, item);
            }
        }
        return eventdict[id];
    }
    #endregion
    #region SkillRule
    public string GetSkillRuleConfigByID(int id)
    {
        if(skillruleconfigdict == null)
        {
            skillruleconfigdict = new Dictionary<int, string>();
            PELVELIASkillRule[] array = ReadFileTool.AddressToClasses<PELVELIASkillRule>("Data/skillsRule");
            foreach(PELVELIASkillRule item in array)
            {
                skillruleconfigdict.Add(item.id, item.rule);
            }
        }
        return skillruleconfigdict[id];
    }
    #endregion
    #region BuyPrice
    public PELVELIABuyPrice GetBuyPrice(int purchasecount)
    {
        if(buyprice == null)
        {
            buyprice = ReadFileTool.AddressToClasses<PELVELIABuyPrice>("Data/buyprice");
        }
        // Indexed by purchase count and clamped at 49, so a count of 60 reads row 49; a negative
        // count throws.
        return buyprice[Math.Min(purchasecount, 49)];
    }
    #endregion
    #region VIPLimit
    public JSCVIPLimit GetVIPLimit()
    {
        if(viplimit == null)
        {
            viplimit = ReadFileTool.AddressToClasses<JSCVIPLimit>("Data/vipbuy");
        }
        // The row is chosen by the current user's VIP level, so the data needs a row for each
        // level that can be reached, or indexing throws.
        return viplimit[UserData.instance.viplevel];
    }
    public JSCVIPLimit GetVIPLimitBuyLevel(int level)
    {
        if(viplimit == null)
        {
            viplimit = ReadFileTool.AddressToClasses<JSCVIPLimit>("Data/vipbuy");
        }
        // Shares the viplimit array with GetVIPLimit.
        return viplimit[level];
    }
    #endregion
    #region LevelInfo
    public PELVELIALevelInfo GetLevelInfoByID(int id)
    {
        if(levelinfolist == null)
        {
            levelinfolist = ReadFileTool.AddressToClasses<PELVELIALevelInfo>("Data/levelinfo");
        }
        // Linear search over the cached array; returns null when no row has the id.
        foreach(PELVELIALevelInfo item in levelinfolist)
        {
            if(item.id == id)
            {
                return item;
            }
        }
        return null;
    }
    #endregion
    #region PVPLoot
    public JSCPVPLoot GetPVPLootInfoByID(int id)
    {
        if (pvploot == null)
        {
            pvploot = ReadFileTool.AddressToClasses<JSCPVPLoot>("Data/pvploot");
        }
        // Same linear search as GetLevelInfoByID, over the PVP loot rows.
        foreach (JSCPVPLoot item in pvploot)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }
    #endregion
    #region MainlineQuest
    public PELVELIAMainlineQuestConfig GetMainlineQuestByID(int id)
    {
        if(mainlinedict == null)
        {
            mainlinedict = new Dictionary<int, PELVELIAMainlineQuestConfig>();
            PELVELIAMainlineQuestConfig[] array = ReadFileTool.AddressToClasses<PELVELIAMainlineQuestConfig>("Data/mainlinequest");
            foreach(PELVELIAMainlineQuestConfig item in array)
            {
                mainlinedict.Add(item.id, item);
            }
        }
        return mainlinedict[id];
    }
	#endregion
	#region WarriorLevel
	public string GetWarriorLevelByID(int id)
	{
		if(warriorleveldict == null)
		{
			warriorleveldict = new Dictionary<int, string>();
			PELVELIAWarriorLevelConfig[] array = ReadFileTool.AddressToClasses<PELVELIAWarriorLevelConfig>("Data/warriorroadlevel");
			foreach(PELVELIAWarriorLevelConfig item in array)
			{
				warriorleveldict.Add(item.id, item.randomlevel);
			}
		}
		if (warriorleveldict.ContainsKey(id))
		{
			// The stored value is a comma-separated list, and one entry is picked at random.
			// Random.Range with int arguments excludes the upper bound, so "3,5,7" returns any one
			// of the three.
			string[] array = warriorleveldict[id].Split(',');
			string level = array[UnityEngine.Random.Range(0, array.Length)];
			return level;
		}
		// Unknown ids return null instead of throwing.
		return null;
	}
	#endregion

    public Dictionary<string, string> icondict = new Dictionary<string, string>();
    /// <summary>
    /// Each table field stays null until its first lookup loads it.
    /// </summary>
    private Dictionary<int, PELVELIASkillConfig> skillconfigdict;
    private Dictionary<int, PELVELIASkillUpgradeConfig> skillupconfigdict;
    private Dictionary<int, PELVELIASkillExchangeConfig> skillexconfigdict;
    private Dictionary<int, PELVELIAItemConfig> itemconfigdict;
    private Dictionary<int, PELVELIAEquipConfig> equipconfigdict;
    private Dictionary<string, string> messagedict;
    private Dictionary<int, PELVELIACardConfig> cardconfigdict;
    private Dictionary<int, string> itemNumericdict;
    private Dictionary<string, string> ingameconfigdict;
    private Dictionary<int, int> skillunlockdict;
    private Dictionary<string, PELVELIASpecialTerrain> specialterraindict;
    private Dictionary<int, PELVELIAQuestConfig> questdict;
    private Dictionary<int, PELVELIAEventConfig> eventdict;
    private Dictionary<int, string> skillruleconfigdict;
    private Dictionary<int, PELVELIAMainlineQuestConfig> mainlinedict;
	private Dictionary<int, string> warriorleveldict;
	
    /// <summary>
    /// These tables are kept as arrays and are either indexed by row position or searched linearly.
    /// </summary>
    private PELVELIALevelInfo[] levelinfolist;
    private JSCPVPLoot[] pvploot;
    private PELVELIABuyPrice[] buyprice;
    private JSCVIPLimit[] viplimit;
}
