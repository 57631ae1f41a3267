/*
 * Request builders for skill composition, decomposition and initiative-skill upgrades; each posts
 * UserData.instance.coreID plus the values set on the instance before GetWWWForm.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ActionParamSkillComposite : BaseActionParam
{
	/// <summary>
	/// target is the only value sent besides coreID.
	/// </summary>
	public int target;

	public ActionParamSkillComposite()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("skill/composite");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("target", this.target);
		return form;
	}
}

public class ActionParamSkillDecomposite : BaseActionParam
{
	/// <summary>
	/// Keys are strings and values are ints; the whole map is sent as one JSON object via
	/// JsonWriter, and an untouched map goes out as {}.
	/// </summary>
	public Dictionary<string, int> itemlist = new Dictionary<string, int>();

	public ActionParamSkillDecomposite()
	{
	}
	
	public override string GetActionURL()
	{
		return string.Format("skill/decomposite");
	}
	
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("itemlist", JsonWriter.Serialize(this.itemlist));
		return form;
	}
}

public class ActionParamSkillUpgrade : BaseActionParam
{
    public int target;
    public int origin;

    public ActionParamSkillUpgrade()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("skill/upgradeinitiative");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        // Both origin and target are posted as ints; if unset, each is 0.
        form.AddField("origin", this.origin);
        form.AddField("target", this.target);
        return form;
    }
}
