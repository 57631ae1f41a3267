/*
 * Request parameters for group and direct chat. Each class returns a relative action path and a
 * form that starts with the current user's coreID and then adds its own fields. NetClient.Post
 * sends the form to the game server, the default that these classes do not override.
 */
using UnityEngine;

public class ActionParamP2GGet : BaseActionParam
{
	public string groupID;
	public string start;

	public override string GetActionURL()
	{
		return string.Format("chat/p2g/get");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("groupID", this.groupID);
		form.AddField("start", this.start);
		return form;
	}
}

/// <summary>
/// Same form layout as the get request, with msg in place of start.
/// </summary>
public class ActionParamP2GSend : BaseActionParam
{
	public string groupID;
	public string msg;

	public override string GetActionURL()
	{
		return string.Format("chat/p2g/send");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("groupID", this.groupID);
		form.AddField("msg", this.msg);
		return form;
	}
}

public class ActionParamP2PSend : BaseActionParam
{
	public string to;
	public string msg;

	public override string GetActionURL()
	{
		return string.Format("chat/p2p/send");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("to", this.to);
		form.AddField("msg", this.msg);
		return form;
	}
}
