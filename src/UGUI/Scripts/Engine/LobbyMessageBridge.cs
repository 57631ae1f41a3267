/*
 * Lobby client that owns the lobby network link and turns its replies into global notifications.
 * Create builds a persistent RakNetConnection object holding this component, sets up file logging,
 * connects to the lobby port and logs in. Each request method builds a protocol object and posts
 * it through the lobby bridge. Receive sends every reply or server notification to a handler that
 * updates UserData or broadcasts through GlobalNC. CreatePvPBattle builds a separate gameGO
 * holding a PvPGame with its own connection. When a login-once callback is set, login results and
 * connection errors answer it once instead of broadcasting.
 */
using System;
using UnityEngine;

using log4net;

using Lobby;

public class  LobbySystem : MonoBehaviour, NetworkConnection.NetworkStatusListener
{
    /// <summary>
    /// Create always connects to this port.
    /// </summary>
    public static int LobbyServerPort = 25000;

    public  bool autoMatchMode = false;

    /// <summary>
    /// gameGO holds the match's connection. networkConnection and messageSender belong to the lobby
    /// link on this object. DoCreate sets messageSender only after a successful Connect, and every
    /// request method posts through it.
    /// </summary>
    GameObject gameGO;
    LobbyMessageBridge messageSender;
    NetworkConnection networkConnection;

    /// <summary>
    /// Called through the lobby bridge that DoCreate makes. Each case casts the message to the
    /// class for its type; types not listed are ignored.
    /// </summary>
    public void Receive(RoomMessage m)
    {
        switch (m.type) {

        case ProtocolType.RPO_LOGIN:
            HandleLogin((LoginFunc)m);
            break;
        case ProtocolType.RPO_CREATE_ROOM:
            HandleCreateRoom((CreateRoomFunc)m);
            break;
        case ProtocolType.RPO_ENTER_ROOM:
            HandleJoinRoom((JoinRoomFunc)m);
            break;
        case ProtocolType.RPO_QUICK_JOIN:
            HandleQuickJoinRoom((QuickJoinRoomFunc)m);
            break;
        case ProtocolType.RPO_LEAVE_ROOM:
            HandleLeaveRoom((LeaveRoomFunc)m);
            break;
        case ProtocolType.RPO_START_GAME:
            HandleStartGame((StartGameFunc)m);
            break;
        case ProtocolType.RPO_LIST_ROOM:
            HandleListRoomFunc((ListRoomFunc)m);
            break;
        case ProtocolType.RPO_QUERY_ROOM:
            HandleQueryRoomFunc((QueryRoomFunc)m);
            break;
        case ProtocolType.RPO_KICK_PLAYER:
            HandleKickPlayerFunc((KickPlayerFunc)m);
            break;
        case ProtocolType.RPO_PLAYER_PREPARE:
            HandlePlayerPrepare((PlayerPrepareFunc)m);
            break;
        case ProtocolType.RPO_CROSS_SERVER_AUTO_MATCH:
            HandleCrossServerAutoMatch((CrossServerAutoMatchFunc)m);
            break;
        case ProtocolType.RPO_CHANGE_ROOM_PROFILE:
            HandleChangeRoomProfile((ChangeRoomProfileFunc)m);
            break;

        case ProtocolType.RPN_GAME_START_LOADING:
            HandleGameStartLoading((StartGameLoadingNotification)m);
            break;
        case ProtocolType.RPN_ROOM_DESTROY:
            GlobalNC.instance.Notification<RoomDidDestroy>().Broadcast();
            break;
        case ProtocolType.RPN_ROOM_PROFILE_UPDATED:
            HandleRoomProfileUpdated((RoomProfileUpdateNotification)m);
            break;
        case ProtocolType.RPN_PLAYER_KICKED:
            HandlePlayerKickedNotification((PlayerKickedNotification)m);
            break;

        }
    }

    void HandleLogin(LoginFunc m)
    {
        // Already logged in counts as success. With a login-once callback the result goes only to
        // that callback, and no RoomDidLogin is broadcast.
        bool successful = (m.resultCode == LobbyErrorCode.REC_SUCCESS || m.resultCode == LobbyErrorCode.REC_ALREADY_LOGGED_IN);
        if( loginOnceCallback != null ) {
            AnswerLoginOnce( successful );
            return;
        }

        GlobalNC.instance.Notification<RoomDidLogin>().RetCode(m.resultCode).Broadcast();

        if (successful)
        {
            Debug.Log(m.nickName + " logged succeed!");
        }
        else
        {
            Debug.Log(m.nickName + " logged failed!");
        }

    }

    void HandleCreateRoom(CreateRoomFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            Debug.Log("create room : name = " + m.roomName + " , id = " + m.roomId + "level = " + m.level + " success!");

            // The creator is stored as player index 0 before RoomDidCreate goes out, so listeners
            // already see the new index.
            UpdatePlayerIndex(0);

            GlobalNC.instance
                .Notification<RoomDidCreate>()
                .RoomID(m.roomId)
                .RoomName(m.roomName)
                .SceneName(m.mapName)
                .Difficulty((int)m.level)
                .Broadcast();
        }
        else
        {
            Debug.Log(" create room failed : " + m.resultCode);
        }
    }

    void HandleJoinRoom(JoinRoomFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            // The server-assigned index is stored before the broadcast, as in HandleCreateRoom.
            UpdatePlayerIndex(m.playerIndex);

            GlobalNC.instance.Notification<RoomDidJoin>().RoomID(m.roomId).Broadcast();
        }
        else
        {
            string message;
            if( m.resultCode == LobbyErrorCode.REC_ENTER_ROOM_WRONG_PASSWORD )
                message = "ERR_USER_WRONG_PASSWORD";
            else if( m.resultCode == LobbyErrorCode.REC_ENTER_ROOM_NO_SLOT )
                message = "PVP_ROOMFULL";
            else
                message = "PVP_JOINROOM_FAILED";

            GlobalNC.instance.Notification<RoomJoinDidFailed>().RoomID(m.roomId).Message( message ).Broadcast();

            Debug.Log(" join room failed : " + m.resultCode);
        }
    }

    void HandleQuickJoinRoom(QuickJoinRoomFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            UpdatePlayerIndex(m.playerIndex);

            GlobalNC.instance.Notification<RoomDidJoin>().RoomID(m.roomId).Broadcast();
        }
        else
        {
            Debug.Log(" quick join room failed : " + m.resultCode);

            // Any failure except running out of slots reports the general join-failed key.
            string message = "PVP_JOINROOM_FAILED";
            if( m.resultCode == LobbyErrorCode.REC_JOIN_BY_QUICK_JOIN_NO_SLOTS )
                message = "PVP_QUICKJOIN_NOSLOT";

            GlobalNC.instance.Notification<RoomJoinDidFailed>().RoomID(m.roomId).Message( message ).Broadcast();;
        }
    }

    void HandleLeaveRoom(LeaveRoomFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            Debug.Log("leave room success!");

            GlobalNC.instance.Notification<RoomDidLeave>().Broadcast();
        }
        else
        {
            Debug.Log(" leave room failed : " + m.resultCode);
        }
    }

    void HandleStartGame(StartGameFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            Debug.Log("start game success!");
        }
        else
        {
            Debug.Log(" start game failed : " + m.resultCode);
        }
    }

    void HandleCrossServerAutoMatch(CrossServerAutoMatchFunc m)
    {
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
            Debug.Log("auto match success!");

            GlobalNC.instance.Notification<AutoMatchDidMatched>().Broadcast();
        }
        else
        {
            Debug.Log("auto match failed : " + m.resultCode);
        }
    }

    void HandleChangeRoomProfile(ChangeRoomProfileFunc m)
    {
        // Success does nothing here. The broadcast below goes out for both outcomes, with Success
        // set from whether the code is REC_SUCCESS.
        if (m.resultCode == LobbyErrorCode.REC_SUCCESS)
        {
        }
        else
        {
            Debug.Log("chaneg room profile failed : " + m.resultCode);
        }

        GlobalNC.instance.Notification<RoomProfileDidChanged>()
            .Success(m.resultCode == LobbyErrorCode.REC_SUCCESS)
            .Broadcast();
    }


    void HandleGameStartLoading(StartGameLoadingNotification m)
    {
        // The game id is saved in UserData before PVPGameWillStart, so listeners can read it there
        // as well as from the payload.
        UserData.instance.gameId = m.gameId;

        GlobalNC.instance
            .Notification<PVPGameWillStart>()
            .IP(m.ip)
            .Port(m.port)
            .GameId(m.gameId)
            .Broadcast();
    }


    void HandleRoomProfileUpdated(RoomProfileUpdateNotification m)
    {
        // Server-pushed profile updates and QueryRoom replies both end as the same
        // RoomProfileDidUpdate broadcast.
        var notification = GlobalNC.instance.Notification<RoomProfileDidUpdate>();
        notification.descriptor = m.roomDescriptor;
        notification.Broadcast();
    }

    void HandleListRoomFunc(ListRoomFunc m)
    {
        GlobalNC.instance.Notification<RoomListDidUpdate>().Rooms(m.roomProfiles).Broadcast();
    }

    void HandleQueryRoomFunc(QueryRoomFunc m)
    {
        var notification = GlobalNC.instance.Notification<RoomProfileDidUpdate>();
        notification.descriptor = m.roomDescriptor;
        notification.Broadcast();
    }

    void HandleKickPlayerFunc(KickPlayerFunc m)
    {
        Debug.Log("kick player success");
    }

    void HandlePlayerPrepare(PlayerPrepareFunc m)
    {
        Debug.Log("player prepare : " + m.ready);
    }

    void HandlePlayerKickedNotification(PlayerKickedNotification n)
    {
        Debug.Log("player is kicked");

        GlobalNC.instance.Notification<PlayerDidKicked>().RoomId(n.roomId).Index(n.index).Broadcast();
    }

    public void UpdatePlayerIndex(int index)
    {
        // Lives in UserData, so the index outlasts this component.
        UserData.instance.pvpPlayerIndex = index;
    }

    /// <summary>
    /// answered is only ever set, never cleared, so while a callback is set only the first login
    /// result, connect failure or lost connection reaches it. Later ones are dropped.
    /// </summary>
    bool answered = false;
    System.Action<bool> loginOnceCallback = null;
    void AnswerLoginOnce(bool successful)
    {
        if( answered )
            return;

        answered = true;

        loginOnceCallback( successful );
    }

    static void EnableLog(string loggerId)
    {
        // Removing every root appender first means each call replaces log4net's output instead of
        // adding to it.
        var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
        hierarchy.Root.RemoveAllAppenders();

        log4net.Appender.FileAppender fileAppender = new log4net.Appender.FileAppender();
        fileAppender.AppendToFile = true;
        // MinimalLock holds the file only while writing, so the file stays open to others between
        // writes.
        fileAppender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();

        // Each log file is RunnerLog_<id>.txt under persistentDataPath. Create passes a random
        // integer, so each Create usually starts a new file.
        string logPath = Application.persistentDataPath + "/" + "RunnerLog_" + loggerId + ".txt";
        fileAppender.File = logPath;

        log4net.Layout.PatternLayout patternLayout = new log4net.Layout.PatternLayout();
        patternLayout.ConversionPattern = "%d [%2%t] %-5p [%-10c]   %m%n%n";
        // log4net applies settings only after ActivateOptions, so these calls must follow the
        // assignments above them.
        patternLayout.ActivateOptions();
        fileAppender.Layout = patternLayout;

        fileAppender.ActivateOptions();

        log4net.Config.BasicConfigurator.Configure(fileAppender);
    }

    public static void Create(string ip, bool autoMatch, System.Action<bool> loginOnceCallback = null)
    {
        // The old object is torn down first, so only one RakNetConnection exists. Destroy,
        // CreatePvPBattle and instance all find it by that name.
        Destroy();

        GameObject RakNetGO = new GameObject("RakNetConnection");
        DontDestroyOnLoad(RakNetGO);

        LobbySystem engine = RakNetGO.AddComponent<LobbySystem>();
        // The callback is set before DoCreate, so a login reply or connect failure during setup
        // already uses it.
        engine.loginOnceCallback = loginOnceCallback;

        EnableLog(new System.Random().Next().ToString());

        engine.DoCreate(ip, LobbyServerPort, autoMatch);
    }

    public static void Destroy()
    {
        GameObject RakNetGO = GameObject.Find("RakNetConnection");
        if (RakNetGO)
        {
            // The connection is shut down before its object is destroyed.
            RakNetGO.GetComponent<LobbySystem>().DoDestroy();
            GameObject.Destroy(RakNetGO);
        }
    }

    public static void CreatePvPBattle(string ip, int port, int gameId, int playerId)
    {
        GameObject RakNetGO = GameObject.Find("RakNetConnection");
        // Does nothing when no lobby object exists.
        if (RakNetGO)
            RakNetGO.GetComponent<LobbySystem>().DoStartPvPGame(ip, port, gameId, playerId);
    }

    public  void  GameFinished() {
        NetworkConnection con = gameGO.GetComponent<NetworkConnection>();
        if (con != null) {
            con.gameFinished=true;
        }
    }

    // Use this for initialization
    void Start () {
	
	}

    /// <summary>
    /// Clears the game bridge on the lobby connection, then removes the match's NetworkConnection
    /// and the PvPGame component. The gameGO object itself is left in place.
    /// </summary>
    public void DestroyGame(PvPGame game)
    {
        networkConnection.ClearGameMessageBridge();

        NetworkConnection con = gameGO.GetComponent<NetworkConnection>();
        if (con != null)
        {
            con.DestroyAll();
            GameObject.Destroy(con);
        }

        GameObject.Destroy(game);
    }

    void OnApplicationQuit()
    {
        Destroy();
    }

    void ClearGame()
    {
        // Looks the object up by name rather than trusting the field, so a match left by an
        // earlier instance is cleared too.
        gameGO = GameObject.Find("gameGO");
        if (gameGO != null)
        {
            PvPGame game = gameGO.GetComponent<PvPGame>();
            if (game != null)
            {
                GameObject.Destroy(game);
            }

            NetworkConnection con = gameGO.GetComponent<NetworkConnection>();
            if (con != null)
            {
                con.DestroyAll();
                GameObject.Destroy(con);
            }

            GameObject.Destroy(gameGO);
            gameGO = null;
        }
    }

    void DoStartPvPGame(string ip, int port, int gameId, int playerId)
    {
        // Clearing first keeps a new match from sharing gameGO with an old one.
        ClearGame();

        gameGO = new GameObject("gameGO");
        DontDestroyOnLoad(gameGO);

        PvPGame game = gameGO.AddComponent<PvPGame>();
        // This local shadows the lobby field, so the lobby's networkConnection is untouched.
        NetworkConnection networkConnection = gameGO.AddComponent<NetworkConnection>();
        // The listener is set before Connect, so status callbacks from connecting reach this
        // object.
        networkConnection.networkStatusListener = this;
        networkConnection.Connect(ip, port);

        // messageSender is set before Init, so it is already in place if Init sends anything.
        game.messageSender = networkConnection.MakeGameMessageBridge(game.Receive);

        game.Init(gameId, playerId);
    }

    void DoCreate(string ip, int port, bool autoMatch)
    {
        autoMatchMode = autoMatch;

        networkConnection = this.gameObject.AddComponent<NetworkConnection>();
        networkConnection.networkStatusListener = this;

        // When Connect returns false no bridge is made and Login is not sent, so messageSender
        // stays null.
        if (networkConnection.Connect(ip, port))
        {
            messageSender = networkConnection.MakeLobbyMessageBridge(this.Receive);
            Login();
        }
    }

    void DoDestroy()
    {
        GetComponent<NetworkConnection>().DestroyAll();
    }

	public void OnConnectFailed()
	{
        // A failed connect is reported like a failed login, with code REC_NOT_LOGGED_IN.
        if( loginOnceCallback != null ) {
            AnswerLoginOnce( false );
            return;
        }

        GlobalNC.instance.Notification<RoomDidLogin>().RetCode(Lobby.LobbyErrorCode.REC_NOT_LOGGED_IN).Broadcast();
    }

    public void OnConnectionLost()
    {
        if( loginOnceCallback != null ) {
            AnswerLoginOnce( false );
            return;
        }

        Debug.Log("Connection Lost--------");

        GlobalNC.instance.Notification<PvPConnectionLost>().Broadcast();

        // Without a UIManager, the main menu shows a message box whose confirm returns to
        // MainPanel. Otherwise UIManager handles the loss.
        if (UIManager.instance == null)
        {
            MainUIManager.instance.ShowIndicatorPanel(false);
            MainUIManager.instance.ShowCustomMessageBox(
                ConfigManager.instance.GetMessageByKey("PVP_CONNECTION_LOST"),
                            () => { MainUIManager.instance.SetActivePanel(MainUIManager.PanelName.MainPanel, true); }, string.Empty, false);
        }
        else
        {
            UIManager.instance.HandleConnectionLost();
        }
    }

    public static LobbySystem instance
    {
        get
        {
            // The object is found by name on each access.
            return GameObject.Find("RakNetConnection").GetComponent<LobbySystem>();
        }
    }

    public static void LoginOnce( string ip, System.Action<bool> callback )
    {
        // Creates a non-automatch lobby. When its single login answer arrives, the lobby is
        // destroyed and the result is passed on to the caller.
        Create( ip, false, (bool successful) => {
            DelayExecute.Perform( 0.1f, () => {
                // Delay a while so UDP retry don't print unnecessary message.
                Destroy();
                if( callback != null )
                callback( successful );
            } );
        } );
    }

    public void Login()
    {
        LoginFunc func = new LoginFunc();
        func.serverId = UserData.instance.gameserverid;
        func.coreId = UserData.instance.coreID;
        func.nickName = UserData.instance.nickname;
        // The icon is the card at curcardindex in cardlist.
        func.icon = UserData.instance.cardlist[UserData.instance.curcardindex];
        func.userLevel = UserData.instance.level;
        func.vipLevel = UserData.instance.viplevel;
        func.pvpscore = UserData.instance.pvpscore;
        func.pvpgroup = UserData.instance.pvpgroup;
        func.version = ReleaseVersion.RTPVP_RELEASE_VERSION;

        messageSender.PostMessage(func);
    }
	
	public  void CreateRoom(string roomName, string sceneName, string password, int level)
	{
		CreateRoomFunc func = new CreateRoomFunc();
        func.roomName = roomName;
        func.mapName = sceneName;
        func.password = password;
        // The int level is cast to RoomGameLevel unchecked. ChangeRoomProfile sends its level as a
        // plain int.
        func.level = (RoomGameLevel)level;

        messageSender.PostMessage(func);
	}
	
	public  void JoinRoom(int roomID, string password)
	{
		JoinRoomFunc func = new JoinRoomFunc();
        func.roomId = roomID;
        func.password = password;

        messageSender.PostMessage(func);
	}

    public void QuickJoinRoom()
    {
        QuickJoinRoomFunc func = new QuickJoinRoomFunc();

        messageSender.PostMessage(func);
    }
	
	public  void LeaveRoom()
	{
		LeaveRoomFunc func = new LeaveRoomFunc();

        messageSender.PostMessage(func);
	}

    public void ListRoom()
    {
        var func = new ListRoomFunc();
        func.count = -1;

        messageSender.PostMessage(func);
    }

    public void Prepare(bool ready)
    {
        PlayerPrepareFunc func = new PlayerPrepareFunc();
        func.ready = ready;

        messageSender.PostMessage(func);

    }

    public void StartGame()
    {
        StartGameFunc func = new StartGameFunc();

        messageSender.PostMessage(func);
    }
	
    public  void KickPlayer(int index)
    {
        KickPlayerFunc func = new KickPlayerFunc();
        func.index = index;

        messageSender.PostMessage(func);
    }

    public void CrossServerAutoMatch(bool withScore)
    {
        CrossServerAutoMatchFunc func = new CrossServerAutoMatchFunc();
        func.withScore = withScore;

        messageSender.PostMessage(func);
    }

    public void ChangeRoomProfile(string name, string map, int level, string password)
    {
        ChangeRoomProfileFunc func = new ChangeRoomProfileFunc();
        func.name = name;
        func.map = map;
        func.level = level;
        func.password = password;

        messageSender.PostMessage(func);
    }

    public void QueryRoom()
    {
        QueryRoomFunc func = new QueryRoomFunc();

        messageSender.PostMessage(func);
    }
}
