/*
 * Payload types for the global notification center. Each class derives from Subject of itself.
 * Most expose a fluent setter per property that stores the value and returns the same instance, so
 * a sender can chain Notification<T>().Setter(...).Broadcast() in one expression, as LobbySystem
 * does. Private property setters mean only those chained methods can fill them. The in-game types
 * use public fields filled by one Data method. Classes with no members are pure signals: the type
 * alone is the message.
 */
using System;
using System.Collections.Generic;

using Lobby;

public class RoomProfileDidUpdate : Subject<RoomProfileDidUpdate>
{
    /// <summary>
    /// Unlike the other payloads this setter is public, so senders assign descriptor directly and
    /// then call Broadcast.
    /// </summary>
    public RoomDescriptor descriptor
    {
        get;
        set;
    }
}

public class RoomListDidUpdate : Subject<RoomListDidUpdate>
{
    public List<RoomProfileDescriptor> rooms
    {
        get;
        private set;
    }
    /// <summary>
    /// Only the list reference is stored. Later changes the sender makes to that list are seen by
    /// listeners.
    /// </summary>
    public RoomListDidUpdate Rooms(List<RoomProfileDescriptor> value) { rooms = value; return this; }
}

public class PVPGameWillStart : Subject<PVPGameWillStart>
{
    public string ip
    {
        get;
        private set;
    }
    /// <summary>
    /// Each setter returns this, so IP, Port and GameId chain in one expression before Broadcast.
    /// </summary>
    public PVPGameWillStart IP(string value) { ip = value; return this; }

    public int port
    {
        get;
        private set;
    }
    public PVPGameWillStart Port(int value) { port = value; return this; }

    public int gameId
    {
        get;
        private set;
    }
    public PVPGameWillStart GameId(int value) { gameId = value; return this; }
}

public class RoomDidCreate : Subject<RoomDidCreate>
{
    public int roomID
    {
        get;
        private set;
    }
    public RoomDidCreate RoomID(int value) { roomID = value; return this; }

    public string roomName
    {
        get;
        private set;
    }
    public RoomDidCreate RoomName(string value) { roomName = value; return this; }

    public string sceneName
    {
        get;
        private set;
    }
    public RoomDidCreate SceneName(string value) { sceneName = value; return this; }

    public int difficulty
    {
        get;
        private set;
    }
    public RoomDidCreate Difficulty(int value) { difficulty = value; return this; }
}

/// <summary>
/// Carries no data; receiving the type is the whole signal.
/// </summary>
public class RoomDidLeave : Subject<RoomDidLeave>
{

}

public class RoomDidJoin : Subject<RoomDidJoin>
{
    public int roomID
    {
        get;
        private set;
    }
    public RoomDidJoin RoomID(int value) { roomID = value; return this; }
}

public class RoomJoinDidFailed : Subject<RoomJoinDidFailed>
{
    public int roomID
    {
        get;
        private set;
    }
    public RoomJoinDidFailed RoomID(int value) { roomID = value; return this; }

    /// <summary>
    /// LobbySystem fills this with a key string such as PVP_ROOMFULL chosen from the result code,
    /// not with the raw code.
    /// </summary>
    public string message
    {
        get;
        private set;
    }
    public RoomJoinDidFailed Message(string value) { message = value; return this; }
}

public class RoomDidLogin : Subject<RoomDidLogin>
{
    /// <summary>
    /// Holds the raw LobbyErrorCode. LobbySystem counts REC_SUCCESS and REC_ALREADY_LOGGED_IN as
    /// success, and sends REC_NOT_LOGGED_IN when the connection attempt fails.
    /// </summary>
    public LobbyErrorCode retCode
    {
        get;
        private set;
    }
    public RoomDidLogin RetCode(LobbyErrorCode value) { retCode = value; return this; }

    public string message
    {
        get;
        private set;
    }
    public RoomDidLogin Message(string value) { message = value; return this; }
}

public class RoomDidDestroy : Subject<RoomDidDestroy>
{

}

public class PlayerDidKicked : Subject<PlayerDidKicked>
{
    public int roomId
    {
        get;
        private set;
    }
    public PlayerDidKicked RoomId(int value) { roomId = value; return this; }

    public int index
    {
        get;
        private set;
    }
    public PlayerDidKicked Index(int value) { index = value; return this; }
}

public class AutoMatchDidMatched : Subject<AutoMatchDidMatched>
{

}

public class RoomProfileDidChanged : Subject<RoomProfileDidChanged>
{
    /// <summary>
    /// LobbySystem broadcasts this for both outcomes of a profile change; this flag is the only way
    /// listeners tell them apart.
    /// </summary>
    public bool success
    {
        get;
        private set;
    }
    public RoomProfileDidChanged Success(bool value) { success = value; return this; }
}

public class PvPConnectionLost : Subject<PvPConnectionLost>
{

}

public class PvPGameDidStart : Subject<PvPGameDidStart>
{

}

public class InGameOtherPlayerDisconnected : Subject<InGameOtherPlayerDisconnected>
{
    public int id;

    /// <summary>
    /// Fills the field and returns the instance, so Broadcast can follow in the same expression,
    /// matching the property setters.
    /// </summary>
    public InGameOtherPlayerDisconnected Data(int id)
    {
        this.id = id;
        return this;
    }
}

public class InGameTouchEnd : Subject<InGameTouchEnd>
{
    public UnitLogic player;
    public int rank;

    /// <summary>
    /// Both fields are set in one call, so a broadcast never pairs a new player with an old rank.
    /// </summary>
    public InGameTouchEnd Data(UnitLogic player, int rank)
    {
        this.player = player; this.rank = rank;
        return this;
    }
}

public class InGamePingValueChanged : Subject<InGamePingValueChanged>
{
    public float ping;
    public InGamePingValueChanged Data(float ping) { this.ping = ping; return this; }    
}

public class InGameFinished : Subject<InGameFinished>
{
    public List<UnitLogic> result;

    public InGameFinished Data(List<UnitLogic> result) { this.result = result; return this; }
}
