/*
 * Keeps the client's copy of the player's profile in one lazily created singleton and fills it
 * from server replies. The Get...FromServer methods post an ActionParamGetProfile that lists the
 * wanted keys. Their reply callbacks copy plain numbers straight into fields and pass JSON-encoded
 * strings through the string UpdateData overload, which deserializes them, replaces collections
 * and raises UserDataIndicator updates. Battle stats are worked out by passing
 * CalculateBattleConfig the characterconfigs row at index level-1, the equipment and the advanced
 * struct of a card. The PVE helpers turn currentworld/currentlevel into level IDs (hard IDs start
 * at 500), daily play limits and restart checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class UserData
{
    /// <summary>
    /// Picks which field an UpdateData call writes. Coin through RunerData, NoticeType and
    /// CheckinProgress are handled by the int overload, and all the others by the string overload.
    /// A type passed to the other overload matches no case and changes nothing, though the int
    /// overload still posts OnUpdateUserData.
    /// </summary>
    public enum UpdateType
    {
        Coin,
        Gem,
        Energy,
        SkillPoint,
        SoulStone,
        Exp,
        Level,
        RunerData,
        Inventory,
        InitativeSkill,
        PassiveSkill,
        RewardProgress,
        RewardProgressHard,
        Equipment,
        LevelProgress,
        LevelProgressHard,
        SkillList,
        SkillUGProcess,
        NoticeType,
        PurchaseCount,
        DailyLevelCount,
        CheckinProgress,
        TreasureTimeStamp,
        MainlineQuest,        
        AutoSlotList,
        WarriorProgress,
        VIPRewards,
    }

    /// <summary>
    /// None (-1) is the idle value that LogOut restores. GetCurrentLevelName and CheckIfCanRestart
    /// branch on this value.
    /// </summary>
    public enum BattleType
    {
        None = -1,
        PVE = 0,
        Ladder = 1,
        WarriorRoad = 2,
        CoinTemple = 3,
        MagicSchool = 4,
        RTPVP = 5,
        KnockOut = 6,
        TimeTrail = 7,
        Zombie = 8,
    }

    /// <summary>
    /// Chooses between levelprogress and levelprogresshard and between level-ID base 0 and 500 in
    /// GetPVELevelID and UpdatePVEWorldAndLevel.
    /// </summary>
    public enum PVEStyle
    {
        Normal = 0,
        Hard = 1,
    }

    /// <summary>
    /// Stored by SetBattleFinishHyperLink and reset to None by LogOut.
    /// </summary>
    public enum BattleFinishHyperLink
    {
        None = -1,
        LevelSelect = 0,
        PKPanel = 1,
        UpgradeEquip = 2,
        UpgradeSkill = 3,
        ShopPanel = 4,
        PVPRoomInfo = 5,
        PVPHall = 6,
    }

    // singleton design pattern
    private static UserData _inst = null;
    /// <summary>
    /// The first read runs the constructor, which loads both character config tables from data
    /// files. Later reads return that same object.
    /// </summary>
    public static UserData instance
    {
        get
        {
            if (_inst == null)
                _inst = new UserData();
            return _inst;
        }
    }

    #region profile
    public string  coreID { get; set; }
    public string  nickname { get; set; }
    public int     coin { get; set; }
    public int     gem { get; set; }
    public int     skillpoint { get; set; }
    public int     energy { get; set; }
    public int     exp { get; set; }
    public int     level { get; set; }
    public int     viplevel { get; set; }
    public int     soulstone { get; set; }
    public int     curcardindex { get; set; }
    public int     runnerdata { get; set; }
    public int     noticetype { get; set; }
    public int     ftueprogress { get; set; }
    public int     checkinprogress { get; set; }
    public int     guildid { get; set; }
    /// <summary>
    /// Added to DateTime.Now.Ticks in GetCurrentTime and CalLadderFinishTime, so it is measured in
    /// 100-nanosecond ticks.
    /// </summary>
    public long    serverclientdaltatime { get; set; }
    public string  mainlinequest { get; set; }
    public int     pvpscore { get; set; }
    public int     pvpgroup { get; set; }
    public int     ladderrank { get; set; }
    public int     laddercount { get; set; }
    public int     lastladderrank { get; set; }
    public int     warriorprogress { get; set; }
    public int     warriorcoin { get; set; }
    public int     reputation { get; set; }
    public float   devotion { get; set; }
    public int     cointemplecount { get; set; }
    public int     magicschoolcount { get; set; }
    public int     maxenergy { get; set; }
    /// <summary>
    /// Both maxenergy and maxexp are recomputed from characterconfigs by UpdateDataByCharacterLevel
    /// whenever a server reply sets level.
    /// </summary>
    public int     maxexp { get; set; }
    #endregion

    // cards owned
    public List<int>          cardlist;
    /// <summary>
    /// Runs parallel to cardlist: both are indexed by curcardindex, so entry i is the advanced
    /// level of card cardlist[i].
    /// </summary>
    public List<int>          advancedlevellist;

    // levels finished
    public int[]              levelprogress;
    /// <summary>
    /// The length of each array is used as the count of finished levels, with 10 levels per world;
    /// UpdatePVEWorldAndLevel and CheckIfCanRestart read only Length.
    /// </summary>
    public int[]              levelprogresshard;

    /// <summary>
    /// Replaced by a new list, never edited in place, each time UpdateData(AutoSlotList) runs.
    /// </summary>
    public List<int>          autoslotlist = new List<int>();

    public UserData.PVEStyle  curpvestyle;

    /// <summary>
    /// CheckIfCanRestart allows a PVE-type restart only while this list is empty.
    /// </summary>
    public List<int> skillticketlist = new List<int>();

    #region equipment
    public Inventory  inventory;
    public Equipment  equipment;
    #endregion

    #region reward
    public int[]              rewardprogress;
    public int[]              rewardprogresshard;
    #endregion

    public Skill              skill;
    public List<int>          initiativeskill;
    public List<int>          passiveskill;

    public QuestAndEvent      quest = new QuestAndEvent();

    /// <summary>
    /// Keys are item names such as "bronzebox" or decimal level-ID strings; GetRestLevelCount reads
    /// the level-ID entries as bought extra plays.
    /// </summary>
    public Dictionary<string, int>  purchasecount = new Dictionary<string, int>();
    public Dictionary<string, int>  dailylevelcount = new Dictionary<string, int>();

    /// <summary>
    /// Both values are set only from the "bronze" and "silver" entries of a TreasureTimeStamp
    /// update.
    /// </summary>
    public long                              bronzetime;
    public long                              silvertime;

    /// <summary>
    /// Computed by CalLadderFinishTime; the time of day is always 17:00:00.
    /// </summary>
    public DateTime                          ladderfinishtime;

    public UserDataIndicator                 udataindicator = new UserDataIndicator();

    public PELVELIACharacterUpgradeStruct[]       characterconfigs;
    public PELVELIACharacterAdvancedStruct[]      characteradvancedconfigs;
    /// <summary>
    /// Starts as three null slots. A WarriorProgress update replaces it with the deserialized
    /// array, or with null when the input is empty.
    /// </summary>
    public JSCNPCConfig[]                    warriornpclist = new JSCNPCConfig[3];

    public List<string>                      viprewards;

    public UserData.BattleType battletype = BattleType.None;
    public UserData.BattleFinishHyperLink battlefinishlink = BattleFinishHyperLink.None;

    public string             gameserverurl = string.Empty;
    public string             gameserverid = string.Empty;
    public int                ladderscene = 1;
    
    /// <summary>
    /// Cleared to null by LogOut together with the game server address and id.
    /// </summary>
    public Dictionary<string, string> cookierequestheader;

    /// <summary>
    /// World and level are 1-based with 10 levels per world; the pair (0, 0) is treated by
    /// UpdatePVEWorldAndLevel as not yet chosen.
    /// </summary>
    public int currentworld;
    public int currentlevel;
    public bool needAutoUpdateRoomInfo = false;

    public string pvplevel = string.Empty;

    public int pvpPlayerIndex = -1;
    public int gameId = -1;

    public bool autoMatchMode = false;
    public bool autoMatchWithScore = false;
    /// <summary>
    /// Kept in PlayerPrefs as an int by SetP2PTimeStamp and read back in the constructor, so it
    /// survives a restart of the app.
    /// </summary>
    public long p2pchatstamp { get; set; }

    /// <summary>
    /// inventory, equipment and skill are created here so the clearing branches of UpdateData
    /// always have an object to clear. The two config arrays must be loaded before any level-based
    /// stat or UpdateDataByCharacterLevel call indexes them.
    /// </summary>
    public UserData()
    {
        inventory = new Inventory();
        equipment = new Equipment();
        skill = new Skill();
        characterconfigs = ReadFileTool.AddressToClasses<PELVELIACharacterUpgradeStruct>("Data/characterupgrade");
        characteradvancedconfigs = ReadFileTool.AddressToClasses<PELVELIACharacterAdvancedStruct>("Data/characteradvancedupgrade");

        if (PlayerPrefs.HasKey("p2pchatstamp"))
            p2pchatstamp = PlayerPrefs.GetInt("p2pchatstamp");
    }

    #region update data
    /// <summary>
    /// Writes one integer field, then posts OnUpdateUserData. The one exception is a Level value
    /// that is not higher than the current level, which returns before anything is posted.
    /// </summary>
    public void UpdateData(UserData.UpdateType type, int value, bool bPostNotification = true)
    {
        switch (type)
        {
            case UpdateType.Coin:
                coin = value;
                break;
            case UpdateType.Energy:
                energy = value;
                break;
            case UpdateType.Gem:
                gem = value;
                break;
            case UpdateType.SkillPoint:
                skillpoint = value;
                break;
            case UpdateType.SoulStone:
                soulstone = value;
                break;
            case UpdateType.Exp:
                exp = value;
                break;
            case UpdateType.CheckinProgress:
                checkinprogress = value;
                break;
            case UpdateType.Level:
                // Level can only rise here. With level 5 and value 7 it posts CharacterUpgrade
                // with from=5, to=7 before storing 7. A value of 5 or 3 is dropped, and no
                // notification is posted.
                if (value <= level)
                    return;
                Hashtable ht = new Hashtable();
                ht.Add("from", level); ht.Add("to", value);
                NotificationCenter.PostNotification(null, "CharacterUpgrade", ht);
                level = value;
                break;
            case UpdateType.RunerData:
                runnerdata = value;
                break;
            case UpdateType.NoticeType:
                noticetype = value;
                // Only the bit with value 4 raises MainLineFinish; other bits are stored silently.
                // For example 5 (bits 1 and 4) posts it, and 3 does not.
                if ((noticetype & 4) != 0)
                    NotificationCenter.PostNotification(null, "MainLineFinish");
                break;
        }
        // Also reached when type matches no case, so listeners are told about an update even if
        // nothing changed.
        NotificationCenter.PostNotification(null, "OnUpdateUserData");
    }

    /// <summary>
    /// Decodes a JSON string into the field picked by type. Input of length 2 or less, such as "[]"
    /// or "{}", is taken as empty and clears or nulls the target instead of being parsed. This
    /// overload posts no OnUpdateUserData; the fetch methods post it themselves where needed.
    /// </summary>
    public void UpdateData(UserData.UpdateType type, string value)
    {
        switch (type)
        {
            case UpdateType.Inventory:
                // Only this case accepts a null value. The other cases read value.Length first, so
                // they need a non-null string.
                if (value != null && value.Length > 2)
                {
                    inventory.SetItemDict(JsonReader.Deserialize<Dictionary<string, int>>(value));
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.InventoryChange);
                }
                else
                {
                    inventory.ClearDict();
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.InventoryChange);
                }
                break;
            case UpdateType.Equipment:
                // Non-empty input swaps in a new list. Empty input clears the existing list in
                // place, so code holding equipment.items sees it emptied.
                if (value.Length > 2)
                {
                    int[] equips = JsonReader.Deserialize<int[]>(value);
                    equipment.items = new List<int>(equips);
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.EquipChange);
                }
                else
                {
                    equipment.items.Clear();
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.EquipChange);
                }
                break;
            case UpdateType.RewardProgress:
                // The reward arrays are parsed with no length check, so the string must be valid
                // JSON for an int array.
                rewardprogress = JsonReader.Deserialize<int[]>(value);
                break;
            case UpdateType.RewardProgressHard:
                rewardprogresshard = JsonReader.Deserialize<int[]>(value);
                break;
            // Recomputes world and level right after the progress array changes, so the selected
            // PVE level stays inside the player's progress.
            case UpdateType.LevelProgress:
                levelprogress = JsonReader.Deserialize<int[]>(value);
                UpdatePVEWorldAndLevel();
                break;
            case UpdateType.LevelProgressHard:
                levelprogresshard = JsonReader.Deserialize<int[]>(value);
                UpdatePVEWorldAndLevel();
                break;
            case UpdateType.DailyLevelCount:
                if (value.Length > 2)
                {
                    dailylevelcount = JsonReader.Deserialize<Dictionary<string, int>>(value);
                }
                else
                {
                    dailylevelcount.Clear();
                }
                break;
            case UpdateType.SkillList:
                if (value.Length > 2)
                {
                    int[] skills = JsonReader.Deserialize<int[]>(value);
                    skill.activeSkills = new List<int>(skills);
                    // Called after every change to activeSkills, in both branches, and before the
                    // SkillChange indicator is raised.
                    skill.UpdateDeativeItems();
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.SkillChange);
                }
                else
                {
                    skill.activeSkills.Clear();
                    skill.UpdateDeativeItems();
                    udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.SkillChange);
                }
                break;
            case UpdateType.InitativeSkill:
                // A new list is built every time, so any reference to the previous list keeps the
                // old contents. Empty input leaves an empty list, not null.
                initiativeskill = new List<int>();
                if (value.Length > 2)
                {
                    int[] skills = JsonReader.Deserialize<int[]>(value);
                    foreach (int skill in skills)
                    {
                        initiativeskill.Add(skill);
                    }
                }
                break;
            case UpdateType.PassiveSkill:
                passiveskill = new List<int>();
                if (value.Length > 2)
                {
                    int[] skills = JsonReader.Deserialize<int[]>(value);
                    foreach (int skill in skills)
                    {
                        passiveskill.Add(skill);
                    }
                }
                break;

            case UpdateType.AutoSlotList:
                autoslotlist = new List<int>();
                if (value.Length > 2)
                {
                    int[] skills = JsonReader.Deserialize<int[]>(value);
                    foreach (int skill in skills)
                    {
                        autoslotlist.Add(skill);
                    }
                }
                break;

            case UpdateType.PurchaseCount:
                if (value.Length > 2)
                {
                    purchasecount = JsonReader.Deserialize<Dictionary<string, int>>(value);
                    // The Treasure indicator is raised only when the new dictionary has a
                    // "bronzebox" key. Clearing on empty input raises nothing.
                    if (purchasecount.ContainsKey("bronzebox"))
                        udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.Treasure);
                }
                else
                {
                    purchasecount.Clear();
                }
                break;
            case UpdateType.SkillUGProcess:
                if (value.Length > 2)
                    skill.passiveItems = JsonReader.Deserialize<Dictionary<string, PELVELIAPassiveSkillUpgradeData>>(value);
                else
                    skill.passiveItems.Clear();
                break;
            case UpdateType.TreasureTimeStamp:
                // Needs both "bronze" and "silver" keys. The Dictionary indexer throws
                // KeyNotFoundException if either is missing, and then the Treasure indicator is
                // not updated.
                Dictionary<string, long> ts = JsonReader.Deserialize<Dictionary<string, long>>(value);
                bronzetime = ts["bronze"];
                silvertime = ts["silver"];
                udataindicator.UpdateIndicator(UserDataIndicator.UpdateType.Treasure);
                break;
            case UpdateType.MainlineQuest:
                mainlinequest = value;
                break;

            case UpdateType.WarriorProgress:
                // Empty input sets null, not an empty array, so readers of warriornpclist have to
                // handle null after this.
                if (value.Length > 2)
                    warriornpclist = JsonReader.Deserialize<JSCNPCConfig[]>(value);
                else
                    warriornpclist = null;
                break;

            case UpdateType.VIPRewards:
                // Likewise, viprewards becomes null rather than an empty list when the server
                // sends an empty array.
                if (value.Length > 2)
                    viprewards = new List<string>(JsonReader.Deserialize<string[]>(value));
                else
                    viprewards = null;
                break;
        }
    }

    /// <summary>
    /// Refreshes the often-changing part of the profile. A non-zero status drops the reply without
    /// touching any field. Plain fields are assigned directly and JSON fields go through
    /// UpdateData. The level-based maximums are recomputed last, and then OnUpdateUserData is
    /// posted.
    /// </summary>
    public void GetSimpleDataFromServer()
    {
        ActionParamGetProfile param = new ActionParamGetProfile();
        param.coreID = this.coreID;
        param.keys.Add("coin"); param.keys.Add("level"); param.keys.Add("energy"); param.keys.Add("gem");
        param.keys.Add("skillpoint"); param.keys.Add("exp"); param.keys.Add("runnerdata");
        param.keys.Add("noticetype"); param.keys.Add("levelprogress"); param.keys.Add("levelprogresshard");
        param.keys.Add("dailylevelcount"); param.keys.Add("purchasecount");
        param.keys.Add("checkinprogress"); param.keys.Add("guildid"); param.keys.Add("mainlinequest");
        param.keys.Add("p2pchatstamp");
        param.keys.Add("devotion");
        param.keys.Add("pvpscore");
        param.keys.Add("pvpgroup");
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            if (status != 0)
                return;
            if (ret.level > this.level)
            {
                Hashtable ht = new Hashtable();
                ht.Add("from", this.level); ht.Add("to", ret.level);
                NotificationCenter.PostNotification(null, "CharacterUpgrade", ht);
            }

            this.coin = ret.coin;
            this.level = ret.level;
            this.energy = ret.energy;
            this.gem = ret.gem;
            this.skillpoint = ret.skillpoint;
            this.exp = ret.exp;
            this.runnerdata = ret.runnerdata;
            this.checkinprogress = ret.checkinprogress;
            this.guildid = ret.guildid;
            this.mainlinequest = ret.mainlinequest;
            this.devotion = ret.devotion;
            this.pvpscore = ret.pvpscore;
            this.pvpgroup = ret.pvpgroup;

            UpdateData(UpdateType.LevelProgress, ret.levelprogress);
            UpdateData(UpdateType.LevelProgressHard, ret.levelprogresshard);
            UpdateData(UpdateType.DailyLevelCount, ret.dailylevelcount);
            UpdateData(UpdateType.PurchaseCount, ret.purchasecount);
            // Passed through the int overload so the bit with value 4 can post MainLineFinish.
            // This also posts OnUpdateUserData once, in addition to the post at the end of the
            // callback.
            UpdateData(UpdateType.NoticeType, ret.noticetype);

            // The stamp arrives as a string. int.Parse throws FormatException if it is not a
            // decimal integer, which stops the rest of the callback.
            udataindicator.UpdateP2PChatStamp(int.Parse(ret.p2pchatstamp));

            UpdateDataByCharacterLevel();

            NotificationCenter.PostNotification(null, "OnUpdateUserData");
        }
        );
    }

    /// <summary>
    /// Fetches only the inventory. The callback applies ret.inventory whatever the status, then
    /// calls fn, so fn runs after the inventory has changed.
    /// </summary>
    public void GetInventoryFromServer(System.Action fn)
    {
        ActionParamGetProfile param = new ActionParamGetProfile();
        param.coreID = this.coreID;
        param.keys.Add("inventory");
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            UpdateData(UpdateType.Inventory, ret.inventory);
            fn();
        }
        );
    }

    /// <summary>
    /// Same pattern as GetInventoryFromServer for the two reward-progress arrays. Both are parsed
    /// before fn runs.
    /// </summary>
    public void GetRewardProgressFromServer(System.Action fn)
    {
        ActionParamGetProfile param = new ActionParamGetProfile();
        param.coreID = this.coreID;
        param.keys.Add("rewardprogress"); param.keys.Add("rewardprogresshard");
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            UpdateData(UpdateType.RewardProgress, ret.rewardprogress);
            UpdateData(UpdateType.RewardProgressHard, ret.rewardprogresshard);
            fn();
        }
        );
    }

    /// <summary>
    /// Loads the whole profile. A non-zero status returns before fn is called, so a caller waiting
    /// on fn gets no callback on failure. Plain fields are copied first and JSON fields parsed
    /// after. The level-based maximums and currentworld are then derived. fn runs next, and
    /// CalLadderFinishTime only after fn returns.
    /// </summary>
    public void GetFullDataFromServer(System.Action fn)
    {
        ActionParamGetProfile param = new ActionParamGetProfile();
        param.coreID = this.coreID;
        param.keys.Add("nickname"); param.keys.Add("viplevel");
        param.keys.Add("coin"); param.keys.Add("level"); param.keys.Add("gem"); param.keys.Add("skillpoint"); param.keys.Add("energy");
        param.keys.Add("exp"); param.keys.Add("runnerdata"); param.keys.Add("soulstone");
        param.keys.Add("curcardindex"); param.keys.Add("cardlist"); param.keys.Add("advancedlevellist"); 
        param.keys.Add("noticetype"); param.keys.Add("ftueprogress"); param.keys.Add("checkinprogress"); param.keys.Add("guildid"); 
        param.keys.Add("pvpscore"); param.keys.Add("pvpgroup");
        param.keys.Add("equipment"); param.keys.Add("skilllist");
        param.keys.Add("inventory");
        param.keys.Add("levelprogress"); param.keys.Add("levelprogresshard"); param.keys.Add("dailylevelcount");
        param.keys.Add("usedinitiativeskill"); param.keys.Add("usedpassiveskill"); param.keys.Add("autoslotlist");
        param.keys.Add("cointemplecount"); param.keys.Add("magicschoolcount"); param.keys.Add("devotion"); param.keys.Add("reputation");
        param.keys.Add("warriorprogress");
        param.keys.Add("warriorcoin");
        param.keys.Add("warriornpclist");
        param.keys.Add("laddercount");
        param.keys.Add("lastladderrank");
        param.keys.Add("treasuretimestamp");
        param.keys.Add("viprewards");
        param.keys.Add("mainlinequest");
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            if (status != 0)
            {
                return;
            }
            
            this.nickname     = ret.nickname;
            this.viplevel     = ret.viplevel;
            this.coin         = ret.coin;
            this.level        = ret.level;
            this.gem          = ret.gem;
            this.skillpoint   = ret.skillpoint;
            this.energy       = ret.energy;
            this.exp          = ret.exp;
            this.soulstone    = ret.soulstone;
            this.runnerdata   = ret.runnerdata;
            this.noticetype   = ret.noticetype;
            this.ftueprogress = ret.ftueprogress;
            this.guildid      = ret.guildid;
            this.mainlinequest = ret.mainlinequest;
            this.pvpscore      = ret.pvpscore;
            this.pvpgroup      = ret.pvpgroup;
            this.cointemplecount = ret.cointemplecount;
            this.magicschoolcount = ret.magicschoolcount;
            this.devotion = ret.devotion;
            this.reputation = ret.reputation;
            this.warriorprogress = ret.warriorprogress;
            this.warriorcoin = ret.warriorcoin;
            this.laddercount = ret.laddercount;
            this.lastladderrank = ret.lastladderrank;

            this.curcardindex = ret.curcardindex;
            // The card list and advanced-level list are parsed directly, without the empty-string
            // branch UpdateData uses. Each must be a JSON int array, and the two must line up by
            // index.
            this.cardlist = new List<int>(JsonReader.Deserialize<int[]>(ret.cardlist));
            this.advancedlevellist = new List<int>(JsonReader.Deserialize<int[]>(ret.advancedlevellist));        
            
            UpdateData(UserData.UpdateType.Equipment, ret.equipment);
            UpdateData(UserData.UpdateType.SkillList, ret.skilllist);
            UpdateData(UserData.UpdateType.Inventory, ret.inventory);
            UpdateData(UserData.UpdateType.LevelProgress, ret.levelprogress);
            UpdateData(UserData.UpdateType.LevelProgressHard, ret.levelprogresshard);
            UpdateData(UserData.UpdateType.DailyLevelCount, ret.dailylevelcount);
            UpdateData(UserData.UpdateType.InitativeSkill, ret.usedinitiativeskill);
            UpdateData(UserData.UpdateType.PassiveSkill, ret.usedpassiveskill);
            UpdateData(UserData.UpdateType.AutoSlotList, ret.autoslotlist);
            UpdateData(UserData.UpdateType.TreasureTimeStamp, ret.treasuretimestamp);
            UpdateData(UserData.UpdateType.VIPRewards, ret.viprewards);
            // Empty input here sets warriornpclist to null.
            UpdateData(UserData.UpdateType.WarriorProgress, ret.warriornpclist);

            UpdateDataByCharacterLevel();

            if (this.levelprogress != null)
                this.currentworld = Math.Min(levelprogress.Length / 10 + 1, 2);

            fn();

            // Runs after fn, so code inside fn still sees the previous ladderfinishtime.
            CalLadderFinishTime();
        }
        );
    }

    /// <summary>
    /// maxenergy comes from row level-1 and maxexp from row level, the next row, capped at index
    /// 99. Level 1 reads rows 0 and 1, and level 120 reads rows 119 and 99. This needs level of at
    /// least 1 and rows at those indexes.
    /// </summary>
    void UpdateDataByCharacterLevel()
    {
        maxenergy = (int) characterconfigs[level - 1].maxenergy;
        maxexp = (int)characterconfigs[Math.Min(level, 99)].exp;
    }

    #endregion

    /// <summary>
    /// Searches by the level field of each row, not by array index. It returns the first match, or
    /// null when no row has that level.
    /// </summary>
    public PELVELIACharacterUpgradeStruct GetCharacterUpgradeStructByLevel(int level)
    {
        foreach(PELVELIACharacterUpgradeStruct cus in characterconfigs)
        {
            if (level == cus.level)
                return cus;
        }
        return null;
    }

    /// <summary>
    /// Both cardid and level must match. The first such row is returned, and null when none
    /// matches.
    /// </summary>
    public PELVELIACharacterAdvancedStruct GetCharacterAdvancedStructByLevel(int cardid, int level)
    {
        foreach (PELVELIACharacterAdvancedStruct cus in characteradvancedconfigs)
        {
            if (cardid == cus.cardid && level == cus.level)
                return cus;
        }
        return null;
    }

    public PELVELIACharacterAdvancedStruct GetCurrentCharacterAdvancedStruct()
    {
        // Uses the current card's config id and its advanced level at curcardindex. cardlist and
        // advancedlevellist must therefore be loaded.
        int cardid = this.GetCurrentCard().id;
        int level = this.GetCurrentAdvancedLevel();
        return this.GetCharacterAdvancedStructByLevel(cardid, level);
    }

    /// <summary>
    /// Builds the scene or level key for the current battle. PVE-type battles in world 1, level 3
    /// give "level1-3". CoinTemple level 2 gives "cointemple-2". RTPVP appends pvplevel. None gives
    /// an empty string.
    /// </summary>
    public string GetCurrentLevelName()
    {
        if (this.battletype == UserData.BattleType.PVE || this.battletype == BattleType.KnockOut
            || this.battletype == BattleType.TimeTrail || this.battletype == BattleType.Zombie)
            return "level" + this.currentworld.ToString() + "-" + this.currentlevel.ToString();
        else if (this.battletype == UserData.BattleType.Ladder)
            return "ladder-1";
        else if (this.battletype == UserData.BattleType.WarriorRoad)
            return "level" + ConfigManager.instance.GetWarriorLevelByID(this.currentlevel);
        else if (this.battletype == UserData.BattleType.CoinTemple)
            return "cointemple-" + this.currentlevel.ToString();
        else if (this.battletype == UserData.BattleType.MagicSchool)
            return "magicschool-" + this.currentlevel.ToString();
        else if (this.battletype == UserData.BattleType.RTPVP)
            return "level" + this.pvplevel;
        else
            return string.Empty;
    }

    /// <summary>
    /// A missing key counts as 0 and is not added to the dictionary.
    /// </summary>
    public int GetPurchaseCount(string str)
    {
        if (!purchasecount.ContainsKey(str))
            return 0;
        else
            return purchasecount[str];
    }

    /// <summary>
    /// Changes only the local dictionary. The next PurchaseCount update from the server replaces
    /// the whole dictionary.
    /// </summary>
    public void AddPurchaseCount(string str)
    {
        int cnt = 0;
        if (purchasecount.ContainsKey(str))
            cnt = purchasecount[str];
        purchasecount[str] = cnt + 1;
    }

    /// <summary>
    /// Shifts the local clock by the server offset. An offset of 10,000,000 ticks gives a time one
    /// second ahead of DateTime.Now.
    /// </summary>
    public DateTime GetCurrentTime()
    {
        return new DateTime(DateTime.Now.Ticks + this.serverclientdaltatime);
    }

    public PELVELIACardConfig GetCurrentCard()
    {
        // cardlist holds card IDs, so the current entry is resolved to its config through
        // ConfigManager.
        return ConfigManager.instance.GetCardConfigByID(cardlist[curcardindex]);
    }

    public int GetCurrentAdvancedLevel()
    {
        return advancedlevellist[curcardindex];
    }

    /// <summary>
    /// A negative card means use the current card and its advanced level, and advlevel is then
    /// ignored. GetHP() uses the selected card, while GetHP(12, 3) uses card 12 at advanced level
    /// 3. The character row is always characterconfigs[level-1]. The next two getters with these
    /// parameters resolve card and advanced level the same way.
    /// </summary>
    public int GetHP(int card = -1, int advlevel = -1)
    {
        int cardid = card < 0 ? ConfigManager.instance.GetCardConfigByID(cardlist[curcardindex]).id : card;
        int adlevel = card < 0 ? advancedlevellist[curcardindex] : advlevel;
        return CalculateBattleConfig.GetHP(characterconfigs[level - 1], equipment, GetCharacterAdvancedStructByLevel(cardid, adlevel));
    }

    public float GetMaxFlyBuffValue(int card = -1, int advlevel = -1)
    {
        int cardid = card < 0 ? ConfigManager.instance.GetCardConfigByID(cardlist[curcardindex]).id : card;
        int adlevel = card < 0 ? advancedlevellist[curcardindex] : advlevel;
        return CalculateBattleConfig.GetMaxFlyBuffValue(characterconfigs[level - 1], equipment, GetCharacterAdvancedStructByLevel(cardid, adlevel));
    }

    /// <summary>
    /// Depends only on equipment, not on character level or card.
    /// </summary>
    public float GetFlyBuffConsumeSpeed()
    {
        return CalculateBattleConfig.GetFlyBuffConsumeSpeed(equipment);
    }

    public float GetFlyBuffIncreaseSpeed()
    {
        // Takes no player data at all; the result comes entirely from CalculateBattleConfig.
        return CalculateBattleConfig.GetFlyBuffIncreaseSpeed();
    }

    public int GetMaxSpeedBuffValue(int card = -1, int advlevel = -1)
    {
        int cardid = card < 0 ? ConfigManager.instance.GetCardConfigByID(cardlist[curcardindex]).id : card;
        int adlevel = card < 0 ? advancedlevellist[curcardindex] : advlevel;
        return CalculateBattleConfig.GetMaxSpeedBuffValue(characterconfigs[level - 1], equipment, GetCharacterAdvancedStructByLevel(cardid, adlevel));
    }

    public float GetBaseRunningSpeed(int card = -1, int advlevel = -1)
    {
        int cardid = card < 0 ? ConfigManager.instance.GetCardConfigByID(cardlist[curcardindex]).id : card;
        int adlevel = card < 0 ? advancedlevellist[curcardindex] : advlevel;
        return CalculateBattleConfig.GetBaseRunningSpeed(characterconfigs[level - 1], equipment, GetCharacterAdvancedStructByLevel(cardid, adlevel));
    }

    public int GetJumpSpeed()
    {
        return CalculateBattleConfig.GetJumpSpeed(equipment);
    }

    public int GetFlySpeed()
    {
        return CalculateBattleConfig.GetFlySpeed(equipment);
    }

    public float GetSprintSpeedRatio()
    {
        return CalculateBattleConfig.GetSprintSpeedRatio(equipment);
    }

    public float GetHPResumeValue()
    {
        return CalculateBattleConfig.GetHPResumeValue(equipment);
    }

    public float GetDamageRatio()
    {
        return CalculateBattleConfig.GetDamageRatio(equipment);
    }

    public float GetDeathTime()
    {
        return CalculateBattleConfig.GetDeathTime(equipment);
    }

    public float GetSpeedLevelValue()
    {
        return CalculateBattleConfig.GetSpeedLevelValue(equipment);
    }

    public float GetSpeedBuffAddRatio()
    {
        return CalculateBattleConfig.GetSpeedBuffAddRatio(equipment);
    }

    /// <summary>
    /// Uses the level row and equipment for the given hit type, but no card or advanced level.
    /// </summary>
    public float GetDefenseValue(SkillFactory.HitType htype)
    {
        return CalculateBattleConfig.GetDefenseValue(htype, characterconfigs[level - 1], equipment);
    }

	/// <summary>
	/// Scores the character as hp*0.25 + fb*2 + sb*2 + speed*100 from row level-1. Each equipped
	/// item's rate is then added. Each active skill whose skillId is in either argument list adds
	/// skillquality*(60+2.6*level). The total is floored. Example: hp 400, fb 10, sb 10, speed 1.5
	/// gives 290; one quality-2, level-5 skill adds 146, for 436. The parameters hide the fields of
	/// the same names, so the lists passed in are what get checked.
	/// </summary>
	public int CaculateRunnerData(List<int> initiativeskill, List<int> passiveskill)
    {
        PELVELIACharacterUpgradeStruct jsccharacterupstruct = characterconfigs[level - 1];
        float ret = jsccharacterupstruct.hp * 0.25f + jsccharacterupstruct.fb * 2 + jsccharacterupstruct.sb * 2 + jsccharacterupstruct.speed * 100.0f;
        ConfigManager cfg = ConfigManager.instance;

        foreach (int equip in equipment.items)
        {
            ret += cfg.GetEquipConfigByEquipID(equip).rate;
        }
        foreach (int skillid in skill.activeSkills)
        {
            PELVELIASkillUpgradeConfig cfg2 = cfg.GetSkillupConfigByID(skillid);
            if (initiativeskill.Contains(cfg2.skillId) || passiveskill.Contains(cfg2.skillId))
            {
                ret += cfg2.skillquality * (60f + 2.6f * cfg2.level);
            }
        }
        return (int)Math.Floor(ret);
    }

    /// <summary>
    /// True only for normal PVE world 1, level 1. Hard mode or any other battle type on that level
    /// gives false.
    /// </summary>
    public bool IsFTUELevel()
    {
        return (this.battletype == UserData.BattleType.PVE && this.curpvestyle == UserData.PVEStyle.Normal
            && this.currentworld == 1 && this.currentlevel == 1);
    }

    public void SetBattleFinishHyperLink(BattleFinishHyperLink link)
    {
        this.battlefinishlink = link;
    }

    /// <summary>
    /// Resets battle and session state on the singleton, leaving profile values such as coin and
    /// level in place, and then logs out of the platform. It writes through UserData.instance, not
    /// this.
    /// </summary>
    public void LogOut()
    {
        UserData ud = UserData.instance;
        ud.battletype = BattleType.None;
        ud.cookierequestheader = null;
        ud.gameserverurl = string.Empty;
        ud.gameserverid = string.Empty;
        ud.battlefinishlink = BattleFinishHyperLink.None;
        ud.currentworld = 0;
        ud.currentlevel = 0;
        PlatformInfo.instance.Logout();
    }

	public bool IsInFTUE() {
		return ftueprogress < 122;
	}

	/// <summary>
	/// Moves the selected PVE level to the first unfinished one when the current choice is unset or
	/// not before the last finished level. The 1-based position is (world-1)*10+level. In normal
	/// mode, 13 finished levels and the (0, 0) choice give world 2, level 4. 20 finished give world
	/// 3, level 1, which the cap turns into 2-10. With 5 finished, picking 1-5 (position 5) also
	/// jumps to 1-6.
	/// </summary>
	public void UpdatePVEWorldAndLevel() {
		if (curpvestyle == PVEStyle.Normal) {
            if (levelprogress != null)
            {
                bool isOutOfRange1 = instance.currentlevel == 0 && instance.currentworld == 0;   // default
                bool isOutOfRange2 = (instance.currentworld - 1) * 10 + instance.currentlevel >= levelprogress.Length;
                if (isOutOfRange1 || isOutOfRange2)
                {
                    instance.currentworld = levelprogress.Length / 10 + 1;
                    instance.currentlevel = levelprogress.Length + 1 - (instance.currentworld - 1) * 10;
                    if (instance.currentworld > 2)
                    {
                        instance.currentworld = 2;
                        instance.currentlevel = 10;
                    }
                }
            }
		} 
        else 
        {
            // Hard mode has no (0, 0) check and no world cap. With 0 hard levels finished,
            // position 1 is at least 0, so it becomes world 1, level 1. A null array sets level 0
            // of world 1.
            if (levelprogresshard != null)
            {
                bool isOutOfRange = (instance.currentworld - 1) * 10 + instance.currentlevel >= levelprogresshard.Length;
                if (isOutOfRange)
                {
                    instance.currentworld = levelprogresshard.Length/10 + 1;
                    instance.currentlevel = levelprogresshard.Length + 1 - (instance.currentworld - 1) * 10;
                }
            }
            else
            {
                instance.currentlevel = 0;
                instance.currentworld = 1;
            }
			
		}
	}

	/// <summary>
	/// Remaining plays today are the base limit, plus bought plays times 3 for hard IDs (500 and
	/// up) or 10 for others, minus plays already used. ID 503 with limit 3, one purchase and 5 used
	/// gives 3+3-5 = 1. The result can be negative.
	/// </summary>
	public int GetRestLevelCount (int levelid, int levellimitnum) {
		UserData ud = UserData.instance;
		string strlevelid = levelid.ToString();
		int cost = 0, count = 0;
		if (ud.dailylevelcount.ContainsKey(strlevelid))
			cost = ud.dailylevelcount[strlevelid];
		if (ud.purchasecount.ContainsKey(strlevelid))
			count = ud.purchasecount[strlevelid];
		int limit = levellimitnum + count * (levelid >= 500 ?  3 : 10);
		return limit - cost;
	}

	/// <summary>
	/// Normal world 2, level 4 gives 13, and hard world 2, level 4 gives 513. The IDs are
	/// zero-based within each style.
	/// </summary>
	public int GetPVELevelID() {
        int pvebase = curpvestyle == UserData.PVEStyle.Normal ? 0 : 500;
		return pvebase + (instance.currentworld - 1) * 10 + (instance.currentlevel - 1);
	}

	/// <summary>
	/// bInGame takes one from every remaining count, so from inside a battle a restart needs at
	/// least two left. PVE-type battles need plays left, enough energy and an empty skill ticket
	/// list. Ladder, CoinTemple and MagicSchool use their own counters, WarriorRoad is always
	/// allowed, and any other type is refused.
	/// </summary>
	public bool CheckIfCanRestart (bool bInGame) {
		int inGameFixBtn = bInGame ? 1 : 0;
		UserData ud = UserData.instance;
		if (ud.battletype == BattleType.PVE || ud.battletype == BattleType.TimeTrail
            || ud.battletype == BattleType.KnockOut || ud.battletype == BattleType.Zombie)
        {
			int nextLevelLogicID = GetPVELevelID();
			int current = this.GetLevelIndex(nextLevelLogicID);
			int[] progress = this.GetLevelProgress(nextLevelLogicID);
			// When the selected ID points just past the finished levels, the check uses the
			// previous ID. With 5 normal levels done and 1-6 selected, ID 5 has index 5 == Length,
			// so level 4 (1-5) is checked.
			if (progress != null && current == progress.Length)
				nextLevelLogicID --;
			PELVELIALevelInfo h = ConfigManager.instance.GetLevelInfoByID(nextLevelLogicID);
			int rest = ud.GetRestLevelCount(nextLevelLogicID, h.limitnum) - inGameFixBtn;
			if (rest > 0 && ud.energy >= h.energy && ud.skillticketlist.Count == 0) {
				return true;
			}
			return false;
		} 
		else if (ud.battletype == BattleType.Ladder) {
			return ud.laddercount - inGameFixBtn > 0;
		} 
		else if (ud.battletype == BattleType.CoinTemple) {
			return ud.cointemplecount - inGameFixBtn > 0;
		} 
		else if (ud.battletype == BattleType.MagicSchool) {
			return ud.magicschoolcount - inGameFixBtn > 0;
		} 
		else if (ud.battletype == BattleType.WarriorRoad) {
			return true;
		} 
		
		return false;
	}

    /// <summary>
    /// Also persists the stamp so the constructor can restore it, and clears only the P2P chat
    /// notification bit, leaving other indicator bits set.
    /// </summary>
    public void SetP2PTimeStamp(long chattimestamp)
    {
        this.p2pchatstamp = chattimestamp;
        PlayerPrefs.SetInt("p2pchatstamp", (int)chattimestamp);
        udataindicator.indicator &= ~UserDataIndicator.IndicatorType.P2PChatNotification;
    }

    /// <summary>
    /// IDs from 500 up belong to hard mode; for example 513 selects levelprogresshard.
    /// </summary>
    public int[] GetLevelProgress(int levelid)
    {
        if (levelid >= 500)
            return levelprogresshard;
        else
            return levelprogress;
    }

    /// <summary>
    /// Removes the hard-mode base so the index can be compared with the progress array length: 513
    /// gives 13, and 13 stays 13.
    /// </summary>
    public int GetLevelIndex(int levelid)
    {
        if (levelid >= 500)
            return levelid - 500;
        else
            return levelid;
    }

    /// <summary>
    /// Finds the next 17:00 on the server-adjusted clock, skipping Monday, Wednesday and Friday. On
    /// those days it is tomorrow's 17:00. After 17:00 on Saturday it is Sunday's, after 17:00 on
    /// other days it is two days later, and otherwise it is today's. Tuesday 18:00 gives Thursday
    /// 17:00, Sunday 10:00 gives Sunday 17:00, and Monday 09:00 gives Tuesday 17:00.
    /// </summary>
    public void CalLadderFinishTime()
    {
        DateTime now = new DateTime(DateTime.Now.Ticks + UserData.instance.serverclientdaltatime);
        DateTime date;
        if (now.DayOfWeek.Equals(DayOfWeek.Monday) || now.DayOfWeek.Equals(DayOfWeek.Wednesday)
                || now.DayOfWeek.Equals(DayOfWeek.Friday))
        {
            date = now.AddDays(1);
        }
        else if (now.Hour >= 17)
        {
            if (now.DayOfWeek.Equals(DayOfWeek.Saturday))
                date = now.AddDays(1);
            else
                date = now.AddDays(2);                
        }
        else
        {
            date = now;
        }
        ladderfinishtime = new DateTime(date.Year, date.Month, date.Day, 17, 0, 0);
    }

    /// <summary>
    /// Reads the singleton's level, so level 10 gives 7 and levels below 3 give negative values.
    /// </summary>
    public int GetLadderLevel()
    {
        return UserData.instance.level - 3;
    }

    /// <summary>
    /// Shows the indicator panel while the request is pending and hides it first thing in the
    /// reply. The treasurecount string is then parsed into a dictionary for the callback, without
    /// checking status.
    /// </summary>
    public void GetTreasureCount(System.Action<Dictionary<string, int>> callback)
    {
        MainUIManager.instance.ShowIndicatorPanel(true);
        ActionParamGetProfile param = new ActionParamGetProfile();
        param.coreID = UserData.instance.coreID;
        param.keys.Add("treasurecount");
        NetClient.instance.Post<PELVELIAUserBlob>(param,
        (int status, PELVELIAUserBlob ret) =>
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            Dictionary<string, int> d = JsonReader.Deserialize<Dictionary<string, int>>(ret.treasurecount);
            callback(d);
        }
        );
    }
}
