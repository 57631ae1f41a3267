/*
 * Request parameters for leaderboards: a board chosen by type, the RTPVP board, the user's own
 * RTPVP rank, the user's rank on a list of named boards, and another player's RTPVP info.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ActionParamLeadboard : BaseActionParam
{
	public enum LeaderboardType
	{
		RunnerData,
		Ladder,
		LadderPermanent,
	}

	public LeaderboardType leaderboardtype;

	public override string GetActionURL()
	{
		return string.Format("leaderboard/get");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		// The enum is posted as its underlying int: RunnerData 0, Ladder 1, LadderPermanent 2.
		// Reordering the members changes what the server receives.
		form.AddField("leaderboardtype", (int)this.leaderboardtype);
		return form;
	}
}

public class ActionParamRTPVPLeaderboard : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("leaderboard/rtpvp");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamRTPVPUserRankData : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("leaderboard/rtpvprank");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamGetUserRankData : BaseActionParam
{
	/// <summary>
	/// Board names are posted as one JSON array string, and an empty list posts [].
	/// </summary>
	public List<string> leaderboard = new List<string>();

	public override string GetActionURL()
	{
		return string.Format("leaderboard/myrank");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("leaderboard", JsonWriter.Serialize(this.leaderboard));
		return form;
	}
}

public class ActionParamRTPVPQueryUserInfo : BaseActionParam
{
	public string regionID;
	public string coreID;

	public override string GetActionURL()
	{
		return string.Format("leaderboard/rtpvpuserinfo");
	}

	/// <summary>
	/// Unlike every other request here, coreID comes from this object rather than from UserData, so
	/// the form names the player being queried, not the caller.
	/// </summary>
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", this.coreID);
		form.AddField("regionID", this.regionID);
		return form;
	}
}
