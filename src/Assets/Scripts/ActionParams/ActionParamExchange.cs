/*
 * Request parameters for the exchange shop: listing, exchanging and refreshing items by an integer
 * type, plus listing and exchanging skill items, which take no type. Every form starts with the
 * current user's coreID, read from UserData when GetWWWForm is called. A param object built early
 * therefore still picks up the coreID current at send time.
 */
using UnityEngine;

public class ActionParamGetExchangeItem : BaseActionParam
{
	public int type;

	public override string GetActionURL()
	{
		return string.Format("exchange/getitems");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		// The int overload of AddField posts type as its decimal text.
		form.AddField("type", this.type);
		return form;
	}
}

public class ActionParamExchangeItem : BaseActionParam
{
	public int type;
	public string itemid;

	public override string GetActionURL()
	{
		return string.Format("exchange/exchange");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("type", this.type);
		form.AddField("itemid", this.itemid);
		return form;
	}
}

public class ActionParamRefreshExchangeItem : BaseActionParam
{
	public int type;

	public override string GetActionURL()
	{
		return string.Format("exchange/refresh");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("type", this.type);
		return form;
	}
}

/// <summary>
/// Skill-item requests carry no type field, unlike the three requests above.
/// </summary>
public class ActionParamGetExchangeSkillItems : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("exchange/getskillitems");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamExchangeSkillItem : BaseActionParam
{
	public string itemid;

	public override string GetActionURL()
	{
		return string.Format("exchange/skillitem");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("itemid", this.itemid);
		return form;
	}
}
