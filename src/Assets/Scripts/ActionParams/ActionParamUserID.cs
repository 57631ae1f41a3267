/*
 * Request builders for account registration, login, logout, server entry and nickname lookup, plus
 * the plain result holders PELVELIAUserIDInfo and PELVELIALoginInfo, which have only public
 * fields. The register class and both login classes override GetServerType to return
 * ServerType.MainServer and post their own credential fields with no coreID.
 * ActionParamEnterServer posts uid, session and region_id under the keys uid, session_id and
 * region_id. ActionParamGetUserID looks up a nickname together with the signed-in coreID.
 */
using UnityEngine;
using JsonFx.Json;

public class PELVELIAUserIDInfo
{
    public string coreID;
    public long   servertime;
    public int    isnew;
}

public class PELVELIALoginInfo
{
    public int    uid;
    public string token;
    public string session;
    public string servers;
}

public class ActionParamRegister : BaseActionParam
{
    public string username;
    public string password;
    public string udid;
    public string exchangecode;

    public ActionParamRegister()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("user/register");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("udid", udid);
        form.AddField("exchangecode", exchangecode);
        return form;
    }

    /// <summary>
    /// Routes this request to ServerType.MainServer; classes without this override use whatever
    /// BaseActionParam.GetServerType returns.
    /// </summary>
    public override ServerType GetServerType()
    {
        return ServerType.MainServer;
    }
}

public class ActionParamLoginViaPassword : BaseActionParam
{
    public string username;
    public string password;
    public string udid;

    public ActionParamLoginViaPassword()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("user/loginViaPassword");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("udid", udid);      
        return form;
    }

    /// <summary>
    /// Same MainServer override as ActionParamRegister.
    /// </summary>
    public override ServerType GetServerType()
    {
        return ServerType.MainServer;
    }
}

public class ActionParamLoginViaToken : BaseActionParam
{
    public string token;
    public string udid;

    public ActionParamLoginViaToken()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("user/loginViaToken");
    }
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("udid", udid);
        return form;
    }

    public override ServerType GetServerType()
    {
        return ServerType.MainServer;
    }
}

public class ActionParamLogout : BaseActionParam
{
    public string token;
    public string udid;

    public ActionParamLogout ()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("user/logout");
    }
    /// <summary>
    /// Builds an empty form: the request carries no fields, so only the route identifies it.
    /// </summary>
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        return form;
    }
}

/// <summary>
/// Has no GetServerType override, unlike the register and login builders.
/// </summary>
public class ActionParamEnterServer : BaseActionParam
{
    public int    uid;
    public string session;
    public int    region_id;

    public ActionParamEnterServer()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("user/login");
    }

    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        // The session string goes out under the key session_id, not session.
        form.AddField("session_id", session);
        form.AddField("region_id", region_id);
        return form;
    }
}

public class ActionParamGetUserID : BaseActionParam
{
    public string nickname;
    public ActionParamGetUserID ()
    {
    }

    public override string GetActionURL()
    {
        return string.Format("profile/getCoreID");
    }

    /// <summary>
    /// Takes coreID from UserData.instance at build time and nickname from this instance.
    /// </summary>
    public override WWWForm GetWWWForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("coreID", UserData.instance.coreID);
        form.AddField("nickname", this.nickname);
        return form;
    }
}
