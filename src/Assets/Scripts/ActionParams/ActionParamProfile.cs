/*
 * Request builders for profile, mail, VIP, nickname, FTUE progress, exchange-code and
 * character-card actions. Each class holds its per-request values in public fields, which must be
 * set before GetWWWForm copies them into a new WWWForm. All the others also attach
 * UserData.instance.coreID at that moment. ActionParamGetProfile instead posts its own coreID
 * field and a JSON list of keys, so it can target a profile other than the signed-in user's.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class ActionParamGetProfile : BaseActionParam
{
    /// <summary>
    /// Left null until set; unlike the other builders here, it does not default to the signed-in
    /// user.
    /// </summary>
    public string coreID;
	/// <summary>
	/// Starts as an empty list, so with no keys added it is serialized as the empty JSON array [].
	/// </summary>
	public List<string> keys = new List<string>();

	public ActionParamGetProfile()
    {
    }
    public override string GetActionURL()
    {
        return string.Format("profile/get");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", this.coreID);
        form.AddField("keys", JsonWriter.Serialize(this.keys));

        return form;
    }
}

public class ActionParamGetEnergy : BaseActionParam
{
	public ActionParamGetEnergy()
	{
	}

	public override string GetActionURL()
    {
        return string.Format("profile/getenergy");
    }
    public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamChangeCharacter : BaseActionParam
{
	public int newindex;

	public ActionParamChangeCharacter()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("profile/changecardindex");
	}

	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("newindex", this.newindex);
		return form;
	}
}

public class ActionParamGetMail : BaseActionParam
{
	public ActionParamGetMail()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("mail/getmail");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}

public class ActionParamReadMail : BaseActionParam
{
	/// <summary>
	/// The mail id is kept as a string and posted as-is under the id field.
	/// </summary>
	public string id;

	public ActionParamReadMail()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("mail/readmail");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("id", this.id);
		return form;
	}
}

public class ActionParamGetVIPReward : BaseActionParam
{
	/// <summary>
	/// VIP level whose reward is claimed, sent as an int.
	/// </summary>
	public int level;

	public ActionParamGetVIPReward()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("profile/getvipreward");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("level", this.level);
		return form;
	}
}

public class ActionParamChangeNickName : BaseActionParam
{
	public string nickname;

	public ActionParamChangeNickName()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("profile/changenickname");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("nickname", this.nickname);
		return form;
	}
}

public class ActionParamUpdateFTUEProgress : BaseActionParam
{
    public int progress;

    public ActionParamUpdateFTUEProgress()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("profile/updateftue");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        // progress is sent as an int form value; no ordering or range check happens on the client.
        form.AddField("progress", this.progress);
        return form;
    }
}

/// <summary>
/// ActionParamGetUserID in the user-id file builds the same coreID-plus-nickname form; only the
/// routes differ.
/// </summary>
public class ActionParamQueryUserInfoByName : BaseActionParam
{
    public string nickname;

    public ActionParamQueryUserInfoByName()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("profile/queryUserInfoByName");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("nickname", this.nickname);
        return form;
    }
}



public class ActionParamUseExchangeCode : BaseActionParam
{
    /// <summary>
    /// The code is sent verbatim; ActionParamRegister also carries an exchangecode, but posts it
    /// without any coreID.
    /// </summary>
    public string exchangecode;

    public ActionParamUseExchangeCode()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("profile/useexchangecode");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("exchangecode", this.exchangecode);
        return form;
    }
}

public class ActionParamCardLevelUp : BaseActionParam
{
    public int cardid;

    public ActionParamCardLevelUp()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("profile/characterlevelup");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        // The card id is posted under the form key "id", not "cardid", so the field name and the
        // form key differ.
        form.AddField("id", this.cardid);
        return form;
    }
}
