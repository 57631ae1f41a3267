/*
 * Builds the chat/p2p/getAll request from the signed-in user's coreID in UserData.instance plus
 * the peer and start fields, which callers set before GetWWWForm.
 */
using UnityEngine;
using JsonFx.Json;

public class ActionParamP2PGetAll : BaseActionParam
{
    public string peer;
    public string start,end;

    public ActionParamP2PGetAll()
    {
    }
    public override string GetActionURL()
    {
        return string.Format("chat/p2p/getAll");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("peer", this.peer);
        form.AddField("start", this.start);
        return form;
    }
}
