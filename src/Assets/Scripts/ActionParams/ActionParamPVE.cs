/*
 * Request builders for level play: each BaseActionParam subclass pairs a fixed relative route from
 * GetActionURL with a WWWForm from GetWWWForm. Public fields such as level and rank must be set
 * before GetWWWForm runs, because the form copies them at that point. The coreID, the coin and
 * skillpoint totals, and the skill loadouts are read from the UserData.instance and
 * GameManager.instance singletons at that same moment. JSCPVEResult is a plain field holder with
 * no logic.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class JSCPVEResult
{ 
    public int skillpoint;
    public int coin;
    public int exp;

    public int curlevel;

    public int energy;
    public Dictionary<string, int> itemlist;
}

public class ActionParamPVEGetResult : BaseActionParam
{
    public int level;
    public int rank;

    public ActionParamPVEGetResult()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pve/getResult");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("level", this.level);
        form.AddField("rank", this.rank);
        // Coin and skillpoint are read from GameManager when the form is built, not stored on this
        // object.
        form.AddField("coin", GameManager.instance.Coins());
        form.AddField("skillpoint", GameManager.instance.Skillpoints());

        // The three loadout collections are sent as JSON text produced by JsonFx's JsonWriter, not
        // as separate form fields.
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));

        // Each skill ticket is re-encoded as a numeric id before sending: a leading 2, the ticket
        // padded to three digits, and a trailing 2.
        List<int> skillticketlist = new List<int>();
        foreach (var ticket in userdata.skillticketlist)
        {
            // For an integer ticket of 7, D3 gives "007" and strId is "20072", and 123 gives
            // "21232". A ticket above 999 is not cut to three digits, so 1000 yields "210002". A
            // negative ticket puts a minus sign inside the string, and int.Parse then throws a
            // FormatException.
            string strId = "2" + string.Format("{0:D3}", ticket) + "2";
            skillticketlist.Add(int.Parse(strId));
        }
        form.AddField("skillticketlist", JsonWriter.Serialize(skillticketlist));
        return form;
    }
}

public class ActionParamPVESweepOnce : BaseActionParam
{
    public int level;

    public ActionParamPVESweepOnce()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pve/sweepOnce");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("level", this.level);
        return form;
    }
}

/// <summary>
/// Sends the same two fields as ActionParamPVESweepOnce; only the route differs.
/// </summary>
public class ActionParamPVESweepTentimes : BaseActionParam
{
    public int level;
    public ActionParamPVESweepTentimes()
    {
    }
    public override string GetActionURL()
    {
        return string.Format("pve/sweepTenTimes");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("level", this.level);
        return form;
    }
}

public class ActionParamGetReward : BaseActionParam
{
    public int world;
    public int index;

    public ActionParamGetReward()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pve/getworldreward");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("world", this.world);
        form.AddField("index", this.index);
        // curpvestyle is cast to int, so the form carries its numeric value, not its name.
        form.AddField("pvestyle", (int)UserData.instance.curpvestyle);
        return form;
    }
}

/// <summary>
/// Sends only coreID and the serialized loadouts; unlike ActionParamPVEGetResult it carries no
/// level, rank or resource totals.
/// </summary>
public class ActionParamSkipBattle : BaseActionParam
{
    public ActionParamSkipBattle()
    {
    }
    public override string GetActionURL()
    {
        return string.Format("pve/skipbattle");
    }
    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));
        return form;
    }

    private int GetLevel()
    {
        UserData userdata = UserData.instance;
        switch (userdata.battletype)
        {
        case UserData.BattleType.PVE:
        case UserData.BattleType.KnockOut:
        case UserData.BattleType.TimeTrail:
        case UserData.BattleType.Zombie:
            return (userdata.currentworld - 1) * 10 + (userdata.currentlevel-1);
        case UserData.BattleType.WarriorRoad:
            return 2000 + userdata.currentlevel;
        case UserData.BattleType.MagicSchool:
            return 3001;
        case UserData.BattleType.CoinTemple:
            return 3002;
        default:
            return -1;
        }
    }
}

/// <summary>
/// Compare ActionParamPurchaseLevelCountByMoney, which posts level to a litepurchase route and adds
/// a money field.
/// </summary>
public class ActionParamPurchaseLevelCount : BaseActionParam
{
    public int level;

    public ActionParamPurchaseLevelCount()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pve/purchaselevelcount");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("level", this.level);
        return form;
    }

}
