/*
 * Typed reply of NetClient.Post. SkillManager reads its skilllist, inventory, soulstone,
 * skillpoint, runnerdata, noticetype and mainlinequest fields and hands them to
 * UserData.UpdateData. Many list-like fields are carried as strings. The System import is needed
 * for DateTime.
 */
using System;

public class PELVELIAUserBlob
{
    //user
    public string coreID;
    public string nickname;
    public int coin;
    public int gem;
    public int skillpoint;
    public int energy;
    public int exp;
    public int level;
    public int viplevel;
    public int curcardindex;
    /// <summary>
    /// This is an absolute total; SkillManager subtracts the stored total from it to show the gain.
    /// </summary>
    public int soulstone;
    public int runnerdata;
    /// <summary>
    /// A nonzero value makes SkillManager also apply mainlinequest and the notice value.
    /// </summary>
    public int noticetype;
    public int ftueprogress;
    public int checkinprogress;
    public int guildid;
    public int pvpscore;
    public int pvpgroup;
    //user data
    public string cardlist;
    public string advancedlevellist;
    public string levelprogress;
    public string levelprogresshard;
    public string dailylevelcount;
    public string rewardprogress;
    public string rewardprogresshard;
    public string inventory;
    public string equipment;
    public string skilllist;
    public string usedinitiativeskill;
    public string usedpassiveskill;
    public string autoslotlist;
    public string questlist;
    public string eventlist;
    public string mainlinequest;
    public string purchasecount;

    //邮件
    public string mail;

    //天梯
    public int ladderrank;
    public int laddercount;
    public int lastladderrank;
    public DateTime ladderfinishtime;

    //军团
    public int warriorprogress;
    public string warriornpclist;

    //公会
    public int warriorcoin;
    public int cointemplecount;
    public int magicschoolcount;
    public int reputation;
    public float devotion;
    public int worshipcoin;

    // 领取宝箱时间
    public string treasuretimestamp;
    // 领取宝箱次数
    public string treasurecount;
    // vip每日奖励
    public string viprewards;
    // 技能升级进度
    public string skillugprocess;
    // 附加数值
    public string additionalvalue;

    // 当天朋友聊天统计
    public string p2pchatstamp;
}
