/*
 * Two check-in requests that differ only in action path. Both forms hold nothing but the current
 * user's coreID, which is read when GetWWWForm runs rather than when the object is built.
 */
using UnityEngine;

public class ActionParamGetCheckinConfig : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("checkin/getconfig");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamUserCheckin : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("checkin/checkin");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}
