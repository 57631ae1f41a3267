/*
 * Request parameters for inventory and equipment actions: selling and using items by string id and
 * count, equipping a list of ids, unequipping, reinforcing with an origin and a target, recycling
 * and compositing. Each class builds a form that starts with the current user's coreID.
 * NetClient.Post joins the returned path to the base server URL.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ActionParamSellItem : BaseActionParam
{
	public string itemid;
	public int count;

	public override string GetActionURL()
	{
		return string.Format("item/sell");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("itemid", this.itemid);
		form.AddField("count", this.count);
		return form;
	}
}

public class ActionParamUseItem : BaseActionParam
{
	public string itemid;
	/// <summary>
	/// count starts at 1, so a single use needs no setup. ActionParamSellItem's count starts at 0
	/// and is posted as 0 unless set.
	/// </summary>
	public int count = 1;

	public override string GetActionURL()
	{
		return string.Format("item/use");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("itemid", this.itemid);
		form.AddField("count", this.count);
		return form;
	}
}

public class ActionParamEquip : BaseActionParam
{
	/// <summary>
	/// Starts as an empty list, so an untouched request posts the JSON text [] rather than null.
	/// </summary>
	public List<int> newequiplist = new List<int>();

	public override string GetActionURL()
	{
		return string.Format("equip/equip");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("newequiplist", JsonWriter.Serialize(this.newequiplist));
		return form;
	}
}

/// <summary>
/// UnEquip posts one integer target, while Equip posts a whole list, so the two requests are not
/// symmetric.
/// </summary>
public class ActionParamUnEquip : BaseActionParam
{
	public int target;

	public override string GetActionURL()
	{
		return string.Format("equip/unequip");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("target", this.target);
		return form;
	}
}

public class ActionParamEquipReinforce : BaseActionParam
{
	public int origin;
	public int target;

	public override string GetActionURL()
	{
		return string.Format("equip/reinforce");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("origin", this.origin);
		form.AddField("target", this.target);
		return form;
	}
}

/// <summary>
/// item is a string, unlike the integer target used by unequip and composite.
/// </summary>
public class ActionParamEquipRecycle : BaseActionParam
{
	public string item;

	public override string GetActionURL()
	{
		return string.Format("equip/recycle");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("item", this.item);
		return form;
	}
}

public class ActionParamEquipComposite : BaseActionParam
{
	public int target;

	public override string GetActionURL()
	{
		return string.Format("equip/composite");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("target", this.target);
		return form;
	}
}
