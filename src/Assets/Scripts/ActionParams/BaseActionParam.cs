/*
 * Defines what every request object supplies: a relative action path, the form to post, and the
 * target server, which defaults to the game server. NetResultCode lists numeric result codes: 0
 * for success, 1 for failure, and 301 to 305 for guild errors.
 */
using UnityEngine;

public enum ServerType
{
    GameServer,
    MainServer,
}

public enum NetResultCode
{
    SUCCESS = 0,
    ERROR_FAILED = 1,
    ERROR_GUILD_WAITTING_REVIEW = 301,
    ERROR_GUILD_CANNOT_JOIN = 302,
    ERROR_GUILD_EXISTED = 303,
    ERROR_GUILD_CREATE_FAILED = 304,
    ERROR_GUILD_NONE_MATCH = 305,
}

public abstract class BaseActionParam
{
    public abstract string GetActionURL();

    public abstract WWWForm GetWWWForm();

    public virtual ServerType GetServerType()
    {
        return ServerType.GameServer;
    }
}

public class PELVELIAServerInfo
{
    public int    id;
    public string name;
    public string url;
}
