/*
 * Request builders for the ladder, warrior road, coin temple, magic school and real-time PvP
 * modes, plus the plain result classes JSCRTPVPResult, JSCPVPResult and PELVELIALadderResult,
 * which hold only public int fields. The result-reporting classes read coreID and the skill
 * loadouts from UserData.instance when GetWWWForm runs. Except for ActionParamFinishRTPVP, they
 * also read the current coin and skillpoint totals from GameManager.instance at that time. Set any
 * public field such as distance, level or rank first. The data and refresh requests send coreID
 * alone, and ActionParamQueryLadderReward sends only a derived index.
 */
using UnityEngine;
using JsonFx.Json;

public class JSCRTPVPResult
{
    public int skillpoint;
    public int coin;
    public int exp;
    public int level;
    public int pvpscore;
    public int pvpgroup;
    public int reputation;
}

public class JSCPVPResult
{
    public int exp;
    public int coin;
    public int skillpoint;
    public int warriorcoin;
    public int reputation;
    public int energy;
    public int level;

    public int laddercount;
    public int warriorprogress;
    public int cointemplecount;
    public int magicschoolcount;
}

public class PELVELIALadderResult
{
    public int distance;
    public int bestdistance;
    public int lastrank;
    public int currank;

    public int coin;
    public int skillpoint;
    public int laddercount;
    public int warriorcoin;
}

/// <summary>
/// Sends the run's distance alongside the current resource totals and loadouts; distance is copied
/// into the form as an int, so set it before GetWWWForm.
/// </summary>
public class ActionParamLadderGetResult : BaseActionParam
{
    public int distance;

    public ActionParamLadderGetResult()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/updateladder");
    }

    /// <summary>
    /// Loadouts are serialized to JSON strings with JsonWriter, so each list travels as one form
    /// value.
    /// </summary>
    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("distance", this.distance);
        form.AddField("coin", GameManager.instance.Coins());
        form.AddField("skillpoint", GameManager.instance.Skillpoints());
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));

        return form;
    }
}

/// <summary>
/// Same form as ActionParamLadderGetResult but with level and rank in place of distance.
/// </summary>
public class ActionParamWarriorGetResult : BaseActionParam
{
    public int level;
    public int rank;

    public ActionParamWarriorGetResult()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/updatewarrior");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("level", this.level);
        form.AddField("rank", this.rank);
        form.AddField("coin", GameManager.instance.Coins());
        form.AddField("skillpoint", GameManager.instance.Skillpoints());
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));

        return form;
    }
}

/// <summary>
/// Takes no per-request fields: everything it posts is read from the singletons at build time, so
/// two calls at different moments can send different totals.
/// </summary>
public class ActionParamCoinTempleGetResult : BaseActionParam
{
    public ActionParamCoinTempleGetResult()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/updatecointemple");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("coin", GameManager.instance.Coins());
        form.AddField("skillpoint", GameManager.instance.Skillpoints());
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));

        return form;
    }
}

/// <summary>
/// Carries only coreID and the three JSON-serialized loadouts; no coin or skillpoint totals are
/// added here.
/// </summary>
public class ActionParamFinishRTPVP : BaseActionParam
{
    public ActionParamFinishRTPVP()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/updatertpvp");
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
        
}

/// <summary>
/// Its form is field-for-field identical to ActionParamCoinTempleGetResult; only the route differs.
/// </summary>
public class ActionParamMagicSchoolGetResult : BaseActionParam
{
    public ActionParamMagicSchoolGetResult()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/updatemagicschool");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        form.AddField("coin", GameManager.instance.Coins());
        form.AddField("skillpoint", GameManager.instance.Skillpoints());
        form.AddField("initiativeskill", JsonWriter.Serialize(userdata.initiativeskill));
        form.AddField("passiveskill", JsonWriter.Serialize(userdata.passiveskill));
        form.AddField("autoslotlist", JsonWriter.Serialize(userdata.autoslotlist));

        return form;
    }
}

/// <summary>
/// Read-only query keyed by coreID; it holds no per-request state and builds a fresh form on each
/// call, so one instance can be reused.
/// </summary>
public class ActionParamGetLadderData : BaseActionParam
{
	public ActionParamGetLadderData()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("pvp/getladderdata");
    }

    public override WWWForm GetWWWForm()
	{
		UserData userdata = UserData.instance;
		WWWForm form = new WWWForm();
		form.AddField("coreID", userdata.coreID);
		return form;
	}
}

/// <summary>
/// Same coreID-only form as ActionParamGetLadderData, sent to the warrior-road refresh route.
/// </summary>
public class ActionParamRefreshWarriorRoad : BaseActionParam
{
    public ActionParamRefreshWarriorRoad()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/refreshwarriorroad");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        return form;
    }
}

/// <summary>
/// Posts only coreID; unlike the purchase builders that have a count field, no amount is part of
/// this request.
/// </summary>
public class ActionParamBuyLadderCount : BaseActionParam
{
	public ActionParamBuyLadderCount()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("pvp/buyladdercount");
	}

	public override WWWForm GetWWWForm()
	{
		UserData userdata = UserData.instance;
		WWWForm form = new WWWForm();
		form.AddField("coreID", userdata.coreID);
		return form;
	}

}

/// <summary>
/// Fetches warrior-road data by coreID alone, through the requestwarriordata route.
/// </summary>
public class ActionParamGetWarriorData : BaseActionParam
{
    public ActionParamGetWarriorData()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/requestwarriordata");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        return form;
    }

}

/// <summary>
/// Builds a one-field form whose index is derived from UserData.instance.ladderrank.
/// </summary>
public class ActionParamQueryLadderReward : BaseActionParam
{
    public ActionParamQueryLadderReward()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("pvp/queryladderreward");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        // The index is one more than ladderrank, so a ladderrank of 0 is sent as 1 and 9 as 10;
        // this form has no coreID field.
        form.AddField("index", userdata.ladderrank+1);
        return form;
    }

}
