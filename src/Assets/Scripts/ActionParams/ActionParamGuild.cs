/*
 * Request parameters for guild actions: listing, creating, searching, joining, reading info,
 * handling applications, managing members, transferring leadership, editing notice and settings,
 * quitting, dissolving, and the calls under guild/pray and guild/confirmpraycoin. Each class pairs
 * a relative path with a form that begins with the current user's coreID and then adds its own
 * public fields in declaration order. Integer fields go through the int overload of AddField. The
 * list field is serialized to JSON text by JsonFx, so the server receives it as a single string
 * field.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class ActionParamGetGuildList : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("guild/list");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamCreateGuild : BaseActionParam
{
	public string name;
	public string icon;

	public override string GetActionURL()
	{
		return string.Format("guild/create");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("name", this.name);
		form.AddField("icon", this.icon);
		return form;
	}
}

/// <summary>
/// Both id and name are posted on every search, so a search that fills only name still sends id,
/// which is 0 when unset.
/// </summary>
public class ActionParamSearchGuild : BaseActionParam
{
	public int id;
	public string name;

	public override string GetActionURL()
	{
		return string.Format("guild/search");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("name", this.name);
		return form;
	}
}

public class ActionParamJoinGuild : BaseActionParam
{
	public int id;

	public override string GetActionURL()
	{
		return string.Format("guild/join");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		return form;
	}
}

/// <summary>
/// Unlike ActionParamJoinGuild, no guild id is sent.
/// </summary>
public class ActionParamQuickJoinGuild : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("guild/quickjoin");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

/// <summary>
/// The guild to read is chosen by id alone.
/// </summary>
public class ActionParamGetGuildInfo : BaseActionParam
{
	public int id;

	public override string GetActionURL()
	{
		return string.Format("guild/getinfo");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		return form;
	}
}

/// <summary>
/// applylist is serialized with JsonWriter, so a list holding 3 and 7 is posted as the text [3,7],
/// while agree goes through as a plain integer.
/// </summary>
public class ActionParamGuildHandleApply : BaseActionParam
{
	public int id;
	public int agree;
	public List<int> applylist;

	public override string GetActionURL()
	{
		return string.Format("guild/handleapply");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("agree", this.agree);
		form.AddField("applylist", JsonWriter.Serialize(this.applylist));
		return form;
	}
}

public class ActionParamGuildManageMember : BaseActionParam
{
	public int id;
	public int memberid;
	public int identity;

	public override string GetActionURL()
	{
		return string.Format("guild/managemember");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("memberid", this.memberid);
		form.AddField("identity", this.identity);
		return form;
	}
}

public class ActionParamTransferLead : BaseActionParam
{
	public int id;
	public int newlead;

	public override string GetActionURL()
	{
		return string.Format("guild/transferlead");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("newlead", this.newlead);
		return form;
	}
}

public class ActionParamGuildUpdateNotice : BaseActionParam
{
	public int id;
	public string notice;

	public override string GetActionURL()
	{
		return string.Format("guild/updatenotice");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("notice", this.notice);
		return form;
	}
}

/// <summary>
/// All four settings are posted on every call, so a caller changing one must also fill in the
/// others; unset ints are sent as 0.
/// </summary>
public class ActionParamGuildUpdateSetting : BaseActionParam
{
	public int id;
	public int applytype;
	public int levellimit;
	public string icon;

	public override string GetActionURL()
	{
		return string.Format("guild/updatesetting");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		form.AddField("applytype", this.applytype);
		form.AddField("levellimit", this.levellimit);
		form.AddField("icon", this.icon);
		return form;
	}
}

/// <summary>
/// Quit and dissolve build identical forms and differ only in path.
/// </summary>
public class ActionParamQuitGuild : BaseActionParam
{
	public int id;

	public override string GetActionURL()
	{
		return string.Format("guild/quit");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		return form;
	}
}

public class ActionParamDissolveGuild : BaseActionParam
{
	public int id;

	public override string GetActionURL()
	{
		return string.Format("guild/dissolve");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		return form;
	}
}

/// <summary>
/// type, target and id are all posted even when they are zero.
/// </summary>
public class ActionParamPrey : BaseActionParam
{
	public int type;
	public int target;
	public int id;

	public override string GetActionURL()
	{
		return string.Format("guild/pray");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("type", this.type);
		form.AddField("target", this.target);
		form.AddField("id", this.id);
		return form;
	}
}

/// <summary>
/// Sends only coreID, with no guild id, unlike most guild requests.
/// </summary>
public class ActionParamConfirmPreyCoin : BaseActionParam
{
	public override string GetActionURL()
	{
		return string.Format("guild/confirmpraycoin");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}
