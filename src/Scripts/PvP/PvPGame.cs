/*
 * Runs the client side of a networked PvP match. Outgoing messages are stamped with the match
 * player id and elapsed game time, then sent through messageSender; incoming messages are routed
 * by type in Receive to handlers that drive the local and remote player logic. Init must run
 * first, OnGameLoaded then sends the local profile, and StartGame starts the clock behind gamePast
 * and attaches action handlers. Update posts the local position at a fixed game-time interval and
 * a ping every two real seconds. Remote players live in npcdict, keyed by match id and filled from
 * profile updates.
 */
using System.Collections.Generic;
using UnityEngine;
using PvP;
using System.IO;

public class PvPGame: MonoBehaviour
{
	/// <summary>
	/// Minimum gap, in gamePast seconds, between position posts in Update. It is static, so every
	/// instance shares it.
	/// </summary>
	public static float posupdateinteval = 0.1f;
	/// <summary>
	/// Seconds of real time between pings, compared against Time.realtimeSinceStartup in
	/// UpdatePing.
	/// </summary>
	private const int PING_INTERVAL = 2;
	public static PvPGame instance;

	public int playerIdInMatch = -1;
	public int gameId = -1;
	/// <summary>
	/// Seconds since StartGame. It stays 0 until then because _startRealTime is still 0. It stamps
	/// every posted message and drives the send throttles.
	/// </summary>
	public float gamePast
	{
		get {
			if (_startRealTime == 0)
				return 0;
			return Time.realtimeSinceStartup - _startRealTime;
		}
	}
	public GameMessageBridge messageSender;
	/// <summary>
	/// Remote players keyed by match id. Only SyncPlayerData adds to it.
	/// </summary>
	Dictionary<int, NetworkNPCLogicUs> npcdict = new Dictionary<int, NetworkNPCLogicUs>();
	/// <summary>
	/// Last accepted send time per skill id, in gamePast seconds, read and written by
	/// CheckSendTime.
	/// </summary>
	Dictionary<int, float> lastSendSkillTime = new Dictionary<int, float>();
	public float _startRealTime;
	/// <summary>
	/// Incremented once per non-negative skill id in MakeSkillLogId, so successive casts get
	/// distinct log suffixes.
	/// </summary>
	int skillCounter = 0;

	UILabel _ping_ui;
	string logfilename;
	string unique_id;
	bool logPosted=false;

    /// <summary>
    /// Maps each ping id to the gamePast at send, so a reply echoing the id yields a round-trip
    /// time. Entries are not removed here.
    /// </summary>
    private Dictionary<float, float> pingDict = new Dictionary<float, float>();
    private float pingId = 0;
    /// <summary>
    /// Starts at -10 so the first UpdatePing sends at once, since realtimeSinceStartup is never
    /// negative.
    /// </summary>
    private float lastSendPing = -10;
    private float lastPostTime;


	/// <summary>
	/// Checks the local player first, then scans npcdict. Returns null for an id that is neither
	/// the local player nor a known remote.
	/// </summary>
	public PlayerLogicBase GetPlayer(int id)
	{
		if (PlayerLogic.instance.uniqueId == id)
			return PlayerLogic.instance;
		foreach (KeyValuePair<int, NetworkNPCLogicUs> pair in npcdict)
		{
			if (pair.Key == id)
			{
				return pair.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Must run before anything is posted, because PostMessage stamps playerIdInMatch onto every
	/// message.
	/// </summary>
	public void Init(int gameId, int id) {
		instance = this;
		playerIdInMatch = id;
		this.gameId = gameId;
	}

	public void OnGameLoaded()
	{
		GameLoadedMessage dta = new GameLoadedMessage();
		dta.GameLoadedMessage_Set(makePlayerProfile(), gameId, playerIdInMatch);
		// Gives the local player its match id so GetPlayer resolves the ids carried in server
		// messages.
		PlayerLogic.instance.uniqueId = playerIdInMatch;
		PlayerLogic.instance.playerID = playerIdInMatch;
		PostMessage(dta);
	}

	public void PostSongOfSingren(float delay, int playerID)
	{
		SkillHackUseInMessage msg = new SkillHackUseInMessage();
		msg.SkillHackUseInMessage_Set((int)SkillFactory.SkillID.SongOfSiren, delay, playerID, 0);
		PostMessage(msg);
	}

    public void PostSkillImmune(float delay)
    {
		SkillImmuneInMessage msg = new SkillImmuneInMessage();
		msg.SkillImmuneInMessage_Set(delay);
		PostMessage(msg);
    }

	public void PostSkillSilence(float delay)
	{
		SkillSilenceInMessage msg = new SkillSilenceInMessage();
		msg.SkillSilenceInMessage_Set(delay);
		PostMessage(msg);
	}

	public void PostPlayerDead(float delay)
	{
		PlayerDeadInMessage msg = new PlayerDeadInMessage();
		msg.PlayerDeadInMessage_Set(delay);
		PostMessage(msg);
	}

	public void GameEnd()
	{
		FinishGameMessage msg = new FinishGameMessage();
		PostMessage(msg);
	}

	PlayerProfile makePlayerProfile()
	{
		UserData data = UserData.instance;

		//*** start hack
		List<int> list1 =new List<int>();
		// Levels are gathered in the same order as the skill ids, so index i of a levels list
		// pairs with index i of the matching skill list.
		foreach(int skillid in data.initiativeskill)
		{
			int lvl=data.skill.GetLevelBySkillId(skillid);
			list1.Add(lvl);
		}
		List<int> list2 =new List<int>();
		foreach(int skillid in data.passiveskill)
		{
			int lvl=data.skill.GetLevelBySkillId(skillid);
			list2.Add(lvl);
		}
		//**** end hack

		return new PlayerProfile() {name = data.nickname, cardid = data.cardlist[data.curcardindex], advancedlevel = data.advancedlevellist[data.curcardindex], level = data.level, equip = JsonFx.Json.JsonWriter.Serialize(data.equipment.items), speedbuffmax = data.GetMaxSpeedBuffValue(-1, -1), initiativeskills = JsonFx.Json.JsonWriter.Serialize(data.initiativeskill), 
			initiativeskilllevels = JsonFx.Json.JsonWriter.Serialize(list1), //Hack add lvl info here
			passiveskills = JsonFx.Json.JsonWriter.Serialize(data.passiveskill),
			passiveskilllevels = JsonFx.Json.JsonWriter.Serialize(list2) //Hack add lvl info here
		};
	}

	PlayerPosition makePlayerPosition()
	{
		// Snapshot of the local player's transform position, speed and hp (cast to float), tagged
		// with playerIdInMatch.
		return new PvP.PlayerPosition() {id = playerIdInMatch, x = PlayerLogic.instance.gameObject.transform.position.x, y = PlayerLogic.instance.gameObject.transform.position.y, xspeed = PlayerLogic.instance.speed.x, yspeed = PlayerLogic.instance.speed.y, hp = (float)PlayerLogic.instance.hp};
	}

	void PostMessage(NetMessage m)
	{
		// Overwrites id and gamePast on every outgoing message, so callers never set them.
		m.id = playerIdInMatch;
		m.gamePast = gamePast;
		messageSender.PostMessage(m);
	}

	public void FireSkill(int skillid)
	{
		// A given skill id can be sent at most once per 2 seconds of game time. A rejected call
		// returns before any local prepare.
		if (!CheckSendTime(skillid, 2))
			return;

		PlayerLogicBase player = PlayerLogic.instance;
		// Local prepare runs before sending, and its result becomes the quick flag (1 or 0).
		bool quick = player.PvP_DoPrepareSelfSkill(skillid);

		SkillCastInMessage msg = new SkillCastInMessage();
		msg.SkillCastInMessage_Set(skillid, MakeSkillLogId(skillid));
		msg.quick = quick ? 1 : 0;
		PostMessage(msg);
	}

	/// <summary>
	/// Trace with diff 2: the first call at gamePast 3.0 adds the key and stores 3.0 (true); at
	/// 4.5, 3.0+2 &gt; 4.5, so false and 3.0 is kept; at 5.0, 5.0 &gt; 5.0 fails, so it is
	/// accepted. Rejections never move the stored time.
	/// </summary>
	bool CheckSendTime(int index, int diff)
	{
		if (lastSendSkillTime.ContainsKey(index)) {
			if (lastSendSkillTime[index] + diff > gamePast)
				return false;
		} else 
			lastSendSkillTime.Add(index, 0);

		lastSendSkillTime[index] = gamePast;
		return true;
	}

	/// <summary>
	/// For index &gt;= 0 the counter is bumped and the skill's SkillID name is used. A negative
	/// index keeps its number, e.g. -1 with counter 3 gives "-1:3" without incrementing.
	/// </summary>
	string MakeSkillLogId(int index)
	{
		PlayerLogicBase player = PlayerLogic.instance;

		string s = index.ToString();
		if (index >= 0) {
			SkillBase skill = player.GetSkill(index);
			skillCounter++;
			s = ((SkillFactory.SkillID)skill.skillid).ToString();
		}
		return s + ":" + skillCounter;
	}

	public void Receive(NetMessage message)
	{
		// Message types not listed are ignored. Each case casts with 'as', so the class must match
		// the type code.
		switch (message.type) {
			case ProtocolType.SkillPrepareOutput: 
				SkillPrepareOutputMessage prepareOutputM = message as SkillPrepareOutputMessage;
				HandlePrepareSkill(prepareOutputM);
				break;
			case ProtocolType.SkillCancelOutput: 
				SkillCancelOutputMessage cancelOutputM = message as SkillCancelOutputMessage;
				HandleCancelSkill(cancelOutputM);
				break;
			case ProtocolType.SkillTargetChangeOutput: 
				SkillTargetChangeOutputMessage changeOutputM = message as SkillTargetChangeOutputMessage;
				HandleUpdateTarget(changeOutputM);
				break;
			case ProtocolType.SkillUseOutput: 
				SkillUseOutputMessage useOutputM = message as SkillUseOutputMessage;
				HandleUseSkill(useOutputM);
				break;
			case ProtocolType.UpdatePosition: 
				UpdatePositionMessage m = message as UpdatePositionMessage;
				UpdatePosition(m.time, m.player.id, m.player.x, m.player.y, m.player.xspeed, m.player.yspeed, m.player.hp);
				break;
			case ProtocolType.StartGame: 
				StartGameMessage gameStartM = message as StartGameMessage;
				StartGame(gameStartM.maxDistance, gameStartM.unique_id);
				break;
			case ProtocolType.UpdateProfile: 
				UpdateProfileMessage profile = message as UpdateProfileMessage;
				SyncPlayerData(profile.id, profile.profile);
				break;
			case ProtocolType.FinishGame: 
				FinishGameMessage finishm = message as FinishGameMessage;
				List<UnitLogic> resultlist = new List<UnitLogic>();
				// Result ids come in order and are each resolved through GetPlayer, so Finish
				// receives units in the same order.
				foreach(int unitid in finishm.result)
				{
					resultlist.Add((UnitLogic)GetPlayer(unitid));
				}
				Finish(resultlist);
				break;
			case ProtocolType.TouchEnd:
				TouchEndMessage endm = message as TouchEndMessage;
				TouchEnd(GetPlayer(endm.player), endm.rank);
				break;
			case ProtocolType.GameWillFinish:
				GameWillFinishMessage willmsg = message as GameWillFinishMessage;
				GameWillFinish();
				break;
			case ProtocolType.Ping:
				PingMessage pmsg = message as PingMessage;
				UpdatePingStatus(pmsg);
				break;
			case ProtocolType.NotifyDisconnect:
				NotifyDisconnectMessage mdta = message as NotifyDisconnectMessage;
				OtherPlayerDisconnected(mdta.id);
				break;
			case ProtocolType.PassiveSkillOutput:
				PassiveSkillOutputMessage pskillm = message as PassiveSkillOutputMessage;
				TriggerPassiveSkill(pskillm);
				break;
			case ProtocolType.HackOutputSyncState:
				HackOutputSyncStateMessage syncstatemsg = message as HackOutputSyncStateMessage;
				HackHandleSyncState(syncstatemsg);
				break;
		}
	}

	public void StartGame(float maxDistance, string unique_id)
	{
		// Starting the clock first makes gamePast non-zero for everything that follows, including
		// the position posts in Update.
		_startRealTime = Time.realtimeSinceStartup;

		Destroy(GameObject.Find("LoadingRoot"));

		this.unique_id = unique_id;

		PlayerLogic.instance.maxdistance = GameManager.instance.GetLevelConfig().distance;

		List<UnitLogic> playerlist= GameManager.instance.GetAllPlayers();
		// add NPC here
		foreach(GameObject o in NPCManager.instance.GetNPCList())
		{
			NetworkNPCLogicUs p= o.GetComponent<NetworkNPCLogicUs>();

			// Distance comes from the level config, as for the local player above. Each NPC gets a
			// PvPActionHandler bound to this game.
			p.maxdistance = GameManager.instance.GetLevelConfig().distance;
			p.ah = new PvPActionHandler(p, this);
			playerlist.Add(p);
		}
		
		PlayerLogic.instance.ah = new PvPActionHandler(PlayerLogic.instance, this);
		CreateLoggerAppender(unique_id);
		GlobalNC.instance.Notification<PvPGameDidStart>().Broadcast();

		UIHandler hudHander = UIManager.instance.hud.GetComponent<UIHandler>();
		hudHander.UpdateNetWorkPlayerList(playerlist);

		GameManager.instance.StartTimeCountDown();
	}

	void UpdatePosition(float gamePast, int id, float xpos, float ypos, float xspeed, float yspeed, float hp)
	{
		// Positions are dropped unless the game is playing, and ids not in npcdict (including the
		// local player's own) are ignored.
		if (!GameManager.instance.IsPlaying())
			return;
		if (npcdict.ContainsKey(id)) {
			NetworkNPCLogicUs player = (NetworkNPCLogicUs)npcdict[id];
			player.UpdatePosition(gamePast, xpos, ypos, xspeed, yspeed, hp);
		}
	}

	void SyncPlayerData(int id, PlayerProfile profile)
	{
		// Skips known ids and any profile whose name equals the local nickname, so the local
		// player never spawns a remote copy.
		if (npcdict.ContainsKey(id) || profile.name == UserData.instance.nickname)
			return;
		NetworkNPCLogicUs newnpc = NPCManager.instance.AddNetworkNPCUs(profile);
		newnpc.uniqueId = id;
		newnpc.playerID = id;
		npcdict.Add(id, newnpc);
	}

	public void IncreaseTransformReliable()
	{
		TransformRespondMessage msg = new TransformRespondMessage();
		PostMessage(msg);
	}

	void Finish(List<UnitLogic> result) {
		// The log is uploaded before results are handled and the lobby is told. Destruction of
		// this game is queued via DelayExecute.
		PostLogToServer();
		OnFinished(result);
		LobbySystem.instance.GameFinished();
		DelayExecute.Perform(0, () => LobbySystem.instance.DestroyGame(this));
	}

	void TouchEnd(UnitLogic player, int rank) {
		OnTouchEnd(player, rank);
	}

	void GameWillFinish()
	{
		OnGameWillFinished();
	}

	void OtherPlayerDisconnected(int id)
	{
		OnOtherPlayerDisconnected(id);
	}

	void Update()
	{
		// Pinging runs even without a local player; position posting needs one.
		UpdatePing();

		if (PlayerLogic.instance == null)
			return;

		// Example: with lastPostTime 1.00 and interval 0.1, the next post is on the first frame
		// with gamePast > 1.10. Before StartGame both are 0, so nothing is posted. Posting stops
		// once completeMatch is set.
		if (lastPostTime + posupdateinteval < gamePast && !PlayerLogic.instance.completeMatch) {
			UpdatePositionMessage m = UpdatePositionMessage.pool.Get();
			m.UpdatePositionMessage_Set(gamePast, makePlayerPosition());
			PostMessage(m);

			lastPostTime = gamePast;
		}
	}

	void HandlePrepareSkill(SkillPrepareOutputMessage m)
	{
		// Failed prepares (successful == 0) are ignored entirely.
		if (m.successful == 0)
			return;
		PlayerLogicBase caster = GetPlayer(m.caster);
		List<PlayerLogicBase> targets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.targets.Length; ++i)
			targets.Add(GetPlayer(m.targets[i]));
		List<PlayerLogicBase> traceTargets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.traceTargets.Length; ++i)
			traceTargets.Add(GetPlayer(m.traceTargets[i]));

		caster.PvP_DoPrepareSkill(m.index, targets, traceTargets);
	}

	void HandleCancelSkill(SkillCancelOutputMessage m)
	{
		PlayerLogicBase caster = GetPlayer(m.caster);
		caster.PvP_DoCancelSkill(m.index);
	}

	void HandleUpdateTarget(SkillTargetChangeOutputMessage m)
	{
		PlayerLogicBase caster = GetPlayer(m.caster);
		List<PlayerLogicBase> targets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.targets.Length; ++i)
			targets.Add(GetPlayer(m.targets[i]));
		List<PlayerLogicBase> traceTargets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.traceTargets.Length; ++i)
			traceTargets.Add(GetPlayer(m.traceTargets[i]));

		caster.PvP_DoUpdateTarget(m.index, targets, traceTargets);
	}

	void HandleUseSkill(SkillUseOutputMessage m)
	{
		PlayerLogicBase caster = GetPlayer(m.caster);

		List<PlayerLogicBase> targets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.targets.Length; ++i)
			targets.Add(GetPlayer(m.targets[i]));
		List<PlayerLogicBase> traceTargets = new List<PlayerLogicBase>();
		for (int i = 0; i < m.traceTargets.Length; ++i)
			traceTargets.Add(GetPlayer(m.traceTargets[i]));

		// Targets are refreshed first so the caster holds the current targets when PvP_DoUseSkill
		// runs.
		caster.PvP_DoUpdateTarget(m.index, targets, traceTargets);

		caster.PvP_DoUseSkill(m.index, m.hits, m.values);
	}

	void TriggerPassiveSkill(PassiveSkillOutputMessage m)
	{
		PlayerLogicBase player = GetPlayer(m.caster);
		// Every skill id in the message is triggered with the same index.
		for (int i = 0; i < m.skills.Length; ++i)
			player.PvP_TriggerPassiveSkill(m.skills[i], m.index);
	}

	void HackHandleSyncState(HackOutputSyncStateMessage m)
	{
		UnitLogic player = GetPlayer(m.id);

		// Applies a Sleep state lasting m.delay to the player named by m.id.
		UnitStateSleep state = UnitStateBase.CreateState(UnitStateFactory.UnitStateID.Sleep) as UnitStateSleep;
		state.lasttime = m.delay;
		player.AddState(state);
	}

	void OnGameWillFinished()
	{
		UIHandler.instance.RemoveEndTimeCountDown();
	}

	void OnFinished(List<UnitLogic> result)
	{
		GameManager.instance.EndLevel(true, result);
		GlobalNC.instance.Notification<InGameFinished>().Data(result).Broadcast();
	}

	void OnTouchEnd(UnitLogic player, int rank)
	{
		UIHandler.instance.PVPPlayerArriveEnd(player, rank);
		(player as PlayerLogicBase).PvP_ArriveEnd(rank);
		GlobalNC.instance.Notification<InGameTouchEnd>().Data(player, rank).Broadcast();
	}

	void OnOtherPlayerDisconnected(int id)
	{
		NPCManager.instance.RemovePlayer(id);
		GlobalNC.instance.Notification<InGameOtherPlayerDisconnected>().Data(id).Broadcast();
	}

	
	void OnPingStatusChanged(float pingValue)
	{
		// The label is found by name and cached. If it is absent, the lookup repeats on each ping
		// result; the broadcast happens regardless.
		if (_ping_ui == null) {
			GameObject obj = GameObject.Find("PingLabel");
			if (obj != null)
				_ping_ui = obj.GetComponent<UILabel>();
		}
		if (_ping_ui != null) {
			// Shows game id and ping in milliseconds with no decimals, e.g. game 7 and 83.6 ms
			// display as "7:  84".
			_ping_ui.text = gameId + ":  " + pingValue.ToString("0");
		}
		

		GlobalNC.instance.Notification<InGamePingValueChanged>().Data(pingValue).Broadcast();
	}

	void CreateLoggerAppender(string loggerId)
	{
		log4net.Repository.Hierarchy.Hierarchy hier = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
		// Clearing the root appenders leaves this file as the only log output.
		hier.Root.RemoveAllAppenders();

		log4net.Appender.FileAppender appender = new log4net.Appender.FileAppender();
		appender.AppendToFile = true;
		// MinimalLock holds the file only while writing, which lets PostLogToServer open it with
		// StreamReader.
		appender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();

		// One file per match unique_id under persistentDataPath. AppendToFile means a repeated id
		// appends to the old file.
		logfilename = Application.persistentDataPath + "/RunnerLog_" + loggerId + ".txt";
		
		appender.File = logfilename;

		log4net.Layout.PatternLayout pattern = new log4net.Layout.PatternLayout();
		// Date, thread, level padded to 5, logger padded to 10, then the message and two newlines.
		pattern.ConversionPattern = "%d [%2%t] %-5p [%-10c]   %m%n%n";
		pattern.ActivateOptions();

		appender.Layout = pattern;
		appender.ActivateOptions();

		log4net.Config.BasicConfigurator.Configure(appender);
	}


	void OnApplicationQuit()
	{


	}


	void PostLogToServer()
	{
		// Skipped if StartGame never created the log file.
		if (string.IsNullOrEmpty(logfilename))
			return;



		if(logPosted)
		{
			return;
		}
		// The flag is set before the read, so a failed open is not retried.
		logPosted=true;

		StreamReader logFile=null;
		try
		{
			logFile= new StreamReader(logfilename);
		}
		catch(System.Exception e)
		{
			Debug.Log("PostLogToServer Exception Message: "+e.Message);
			return;
		}
		string log=logFile.ReadToEnd();
		logFile.Close();
		// Upload is handed to a LogFileUploader added to this object, with the match unique_id,
		// the log text and the player id.
		this.gameObject.AddComponent<LogFileUploader>().StartUpload(unique_id,log , playerIdInMatch.ToString());


		log4net.Repository.Hierarchy.Hierarchy hier = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
		// Removing the appenders after reading stops further writes to the uploaded file.
		hier.Root.RemoveAllAppenders();
	}

    private void Ping()
    {
        pingId++;
        PingMessage m = new PingMessage();
        m.PingMessage_Set(pingId);
        PostMessage(m);
        // The send time is recorded under the new pingId, which UpdatePingStatus matches against
        // the echoed timestamp.
        pingDict[pingId] = gamePast;
    }

    private void UpdatePingStatus(PingMessage m)
    {
        // Unknown ids are ignored. Example: sent at gamePast 10.000, reply at 10.085, which
        // reports 85 ms.
        if (!pingDict.ContainsKey(m.timestamp))
            return;

        OnPingStatusChanged((gamePast - pingDict[m.timestamp]) * 1000f);
    }

    void UpdatePing()
    {
        // Uses real time, not gamePast, so pings run before StartGame as well.
        if (lastSendPing + PING_INTERVAL < Time.realtimeSinceStartup)
        {
            Ping();
            lastSendPing = Time.realtimeSinceStartup;
        }
    }
}
