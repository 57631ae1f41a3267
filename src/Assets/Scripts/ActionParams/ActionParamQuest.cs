/*
 * Request builders for quest and event data and for completion. The two data queries post only
 * UserData.instance.coreID. The finish requests add the questid or eventid set on the instance
 * before GetWWWForm. ActionParamFinishMainlineQuest sends coreID alone, so the request does not
 * name which mainline quest is finished.
 */
using UnityEngine;

public class ActionParamGetQuestData : BaseActionParam
{
	public ActionParamGetQuestData()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("quest/getquestdata");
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
/// Same coreID-only form as ActionParamGetQuestData, sent to the event route.
/// </summary>
public class ActionParamGetEventData : BaseActionParam
{
    public ActionParamGetEventData()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("quest/geteventdata");
    }

    public override WWWForm GetWWWForm()
    {
        UserData userdata = UserData.instance;
        WWWForm form = new WWWForm();
        form.AddField("coreID", userdata.coreID);
        return form;
    }
}

public class ActionParamFinishQuest : BaseActionParam
{
	/// <summary>
	/// Set before GetWWWForm; an unset questid is posted as 0.
	/// </summary>
	public int questid;

	public ActionParamFinishQuest()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("quest/finishquest");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		form.AddField("questid", this.questid);
		return form;
	}
}

public class ActionParamFinishEvent : BaseActionParam
{
    /// <summary>
    /// Same rule as questid: left unset, it is posted as 0.
    /// </summary>
    public int eventid;

    public ActionParamFinishEvent()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("quest/finishevent");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("eventid", this.eventid);
        return form;
    }
}

public class ActionParamFinishMainlineQuest : BaseActionParam
{
	public ActionParamFinishMainlineQuest()
	{
	}

	public override string GetActionURL()
	{
		return string.Format("quest/finishmainlinequest");
	}
	public override WWWForm GetWWWForm()
	{
		WWWForm form = new WWWForm();
		form.AddField("coreID", UserData.instance.coreID);
		return form;
	}
}
