/*
 * Runs the game's real-time PvP flow end to end. PvPRun starts the game under an account, with a
 * PvP server host in-process on a free port, and points the lobby port and log upload URL at that
 * host. Rival is a second player over RakNet that uses the game's own lobby and match message
 * classes. A test builds the PvPRun first and then a Rival from it, because the rival connects to
 * pvp.port and waits through pvp.game. Nested using blocks dispose in reverse, so the rival shuts
 * its peers before the run stops the server. Race chains the hall, a room, readiness and the
 * rival's loading into the match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Lobby;
using PvP;
using RakNet;
using UnityEngine;
using Xunit;

// The PvP jobs: the game (one player) with the stand-in PvP server in-process and a second player beside it.
public sealed class PvPRun : IDisposable
{
    public readonly GameRun game;
    /// <summary>
    /// A field initializer runs before the constructor body, so the server start, the lobby port
    /// and the rival's Connect all read this one value.
    /// </summary>
    public readonly int port = GameRun.FreePort();

    public PvPRun(string account = "pvp")
    {
        game = new GameRun(account);
        // The server is started and the static connection settings are set before game.Start(), so
        // they are in place when the game starts.
        PvPServer.PvPServerHost.Start(port);
        LobbySystem.LobbyServerPort = port;
        LogFileUploader.url = game.server + "LoggerUploader.php";
        // The static setting is cleared here because J32 sets it to 127.0.0.1. Every run therefore
        // starts without a picked server.
        NetworkConnection.serverIP = null;
        game.Start();
    }

    // the hall, its debug IP pointed at this machine, then the mode button
    public void Hall(string mode = "Mode3")
    {
        // The PvP button is clicked only when the main panel is up; otherwise the code goes
        // straight to the hall's debug button.
        if (game.Find("MainPanel") != null)
            game.Click("MainPanel/RealTimePVPButton");
        game.Click("PVPHallPanel/DebugButton");
        Type("IP", "127.0.0.1");
        game.Click("localEnter");
        // A null mode stops in the hall without picking a mode, which J32 uses to go back to the
        // main panel from there.
        if (mode != null)
            game.Click("PVPHallPanel/" + mode);
    }

    // a room of the game's player that the rival joins ready, started by the player; the rival loads the race too
    public void Race(Rival rival)
    {
        Hall();
        game.Until(() => game.Find("PVPRoomPanel/Btn_CreateRoom") != null);
        game.Click("PVPRoomPanel/Btn_CreateRoom");
        game.Click("Btn_ConfirmCreateRoom");
        // Room 1 is expected because this is the first room made on this run's fresh server, and
        // the rival joins by that same number.
        game.Until(() => game.Label("PVPRoomInfoPanel/RoomID") == "1");
        rival.Send(new JoinRoomFunc { roomId = 1, password = string.Empty });
        rival.Send(new PlayerPrepareFunc { ready = true });
        // The wait lets the rival's ready flag reach the player's room before the player presses
        // start.
        game.Until(() => game.Find("Player2/Ready") != null);
        game.Click("Player1/BeReadyBtn");
        // The rival takes the start notification the lobby sends once the player starts, then
        // loads as racer index 1. The game's own player is index 0.
        rival.Load(rival.Hear<StartGameLoadingNotification>(), 1, "Swift");
    }

    public void Type(string path, string text)
    {
        NGUIHost.Type(game.Find(path), text);
        // One engine step after typing lets the input take the text before the caller's next
        // click.
        EngineHost.Step();
    }

    public void Dispose()
    {
        LobbySystem.Destroy();
        game.Dispose();
        PvPServer.PvPServerHost.Stop();
    }
}

// the second player: a lobby and match client through the game's own Lobby and PvP message classes
public sealed class Rival : IDisposable
{
    /// <summary>
    /// The game whose Until loop carries every wait of the rival, so the game keeps running while
    /// the rival waits.
    /// </summary>
    readonly GameRun game;
    readonly RakPeerInterface lobby = RakPeerInterface.GetInstance();
    /// <summary>
    /// This is null until Load connects to the match address, and Pump and Dispose skip it while it
    /// is null.
    /// </summary>
    RakPeerInterface match;
    /// <summary>
    /// This list holds messages received on either peer but not yet taken by Hear, in arrival
    /// order.
    /// </summary>
    readonly List<object> heard = new List<object>();

    public Rival(PvPRun pvp, string nick)
    {
        game = pvp.game;
        Connect(lobby, "127.0.0.1", pvp.port);
        // The login goes out as a room function, and the answering LoginFunc is awaited, so the
        // rival is logged in before the constructor returns.
        Send(new LoginFunc { serverId = "2", coreId = "rival", nickName = nick, icon = 1, userLevel = 1, version = ReleaseVersion.RTPVP_RELEASE_VERSION });
        Hear<LoginFunc>();
    }

    void Connect(RakPeerInterface peer, string ip, int port)
    {
        // One connection slot and local port 0 (any free port) are enough, because each peer talks
        // to one server.
        peer.Startup(1, new SocketDescriptor(0, null), 1);
        peer.Connect(ip, (ushort)port, string.Empty, 0);
        // Packets that arrive before the acceptance are read and dropped; they do not go into
        // heard.
        game.Until(() => { Packet p = peer.Receive(); return p != null && p.data[0] == (byte)DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED; });
    }

    public void Send(RoomFunc m)
    {
        BitStream bs = new BitStream();
        // The first byte marks a room function, and Pump checks the same byte to route lobby
        // replies into heard.
        bs.Write((byte)DefaultMessageIDTypes.ID_ROOMS_EXECUTE_FUNC);
        m.SerializeOut(bs);
        // UNASSIGNED_SYSTEM_ADDRESS with broadcast true sends to every connected system, which
        // here is only the lobby server.
        lobby.Send(bs, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, '\0', RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS, true);
    }

    public void Send(NetMessage m)
    {
        BitStream bs = new BitStream();
        // The first byte carries the game's logic message id, and Pump skips it with
        // IgnoreBytes(1) before deserializing.
        bs.Write((byte)NetworkConnection.game_logic_message_id);
        PvPProtocolSerializer.ToBitStream(bs, m);
        // This send only works after Load has set match.
        match.Send(bs, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, '\0', RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS, true);
    }

    // the next message of that kind, the game running meanwhile
    public T Hear<T>(Func<T, bool> which = null) where T : class
    {
        // Each poll drains both peers, then takes the first stored T that passes the filter.
        // Messages of other types, or ones that fail the filter, stay for later calls. For
        // example, if an UpdatePositionMessage and then a FinishGameMessage arrive,
        // Hear<FinishGameMessage>() returns the second and leaves the first in the list.
        T found = null;
        game.Until(() =>
        {
            Pump(lobby);
            Pump(match);
            found = heard.OfType<T>().FirstOrDefault(m => which == null || which(m));
            return found != null;
        });
        // Only the returned instance is removed, so a later Hear cannot hand out the same message
        // again.
        heard.Remove(found);
        return found;
    }

    void Pump(RakPeerInterface peer)
    {
        Packet p;
        // The loop reads until the peer's queue is empty, and a null peer (match before Load) is
        // skipped.
        while (peer != null && (p = peer.Receive()) != null)
        {
            // Packets whose first byte matches neither id, such as connection notices, are
            // discarded.
            if (p.data[0] == (byte)DefaultMessageIDTypes.ID_ROOMS_EXECUTE_FUNC)
                heard.Add(LobbyProtocolSerializer.FromPacket(p));
            else if (p.data[0] == NetworkConnection.game_logic_message_id)
            {
                // The false argument tells the stream not to copy the packet's bytes.
                BitStream bs = new BitStream(p.data, p.length, false);
                bs.IgnoreBytes(1);
                heard.Add(PvPProtocolSerializer.FromBitstream(bs));
            }
        }
    }

    // the race: loaded at the match address the lobby gave, as racer index
    public void Load(StartGameLoadingNotification start, int index, string nick)
    {
        // This is a second peer, separate from the lobby one, for the address and port that the
        // start notification gives.
        match = RakPeerInterface.GetInstance();
        Connect(match, start.ip, start.port);
        GameLoadedMessage loaded = new GameLoadedMessage { id = index };
        // The profile carries minimal values: level 1, card 1, a speed buff cap of 100, and "[]"
        // for equipment and every skill list.
        loaded.GameLoadedMessage_Set(new PvP.PlayerProfile { name = nick, cardid = 1, advancedlevel = 1, level = 1, speedbuffmax = 100, equip = "[]", initiativeskills = "[]", initiativeskilllevels = "[]", passiveskills = "[]", passiveskilllevels = "[]" }, start.gameId, index);
        Send(loaded);
    }

    public void Position(float x, float hp)
    {
        // Both ids are 1, the rival's racer index from Load. y stays at the ground origin and
        // xspeed is 20, so only x and hp vary between calls.
        UpdatePositionMessage m = new UpdatePositionMessage { id = 1 };
        m.UpdatePositionMessage_Set(0, new PlayerPosition { id = 1, x = x, y = UnitLogic.yOriginPos, xspeed = 20, hp = hp });
        Send(m);
    }

    // the rival's own match log, as the game uploads its: the stand-in answers with the logs of that match
    public JArray UploadLog(string server, string match)
    {
        // The form mirrors a log upload: an empty file named 1, filed under the match id as the
        // log directory.
        WWWForm form = new WWWForm();
        form.AddField("action", "PvPLogUpload");
        form.AddField("logdir", match);
        form.AddBinaryData("file", new byte[0], "1", "text/xml");
        WWW w = new WWW(server + "LoggerUploader.php", form);
        game.Until(() => w.isDone);
        // The reply's data array is returned. J31 compares its size against the number of uploads
        // made so far.
        return (JArray)JObject.Parse(w.text)["data"];
    }

    public void Dispose()
    {
        lobby.Shutdown(0);
        if (match != null)
            match.Shutdown(0);
    }
}

public class PvPTests
{
    [Fact]
    public void J30_HallRoomsAndAutoMatchWithASecondPlayer()
    {
        using (PvPRun pvp = new PvPRun())
        using (Rival rival = new Rival(pvp, "Swift"))
        {
            GameRun game = pvp.game;
            // The player creates room 1 at Level3. The rival later reads that setting as RGL_HARD
            // in the room profile.
            pvp.Hall();
            game.Until(() => game.Find("PVPRoomPanel/Btn_CreateRoom") != null);
            game.Click("PVPRoomPanel/Btn_CreateRoom");
            Assert.Equal("Create a room", game.Label("CreateRoomPanel/Title"));
            game.Click("CreateRoomPanel/Level3");
            game.Click("Btn_ConfirmCreateRoom");
            game.Until(() => game.Label("PVPRoomInfoPanel/RoomID") == "1");
            Assert.Equal("Runner's room", game.Label("PVPRoomInfoPanel/Name_room"));

            rival.Send(new JoinRoomFunc { roomId = 1, password = string.Empty });
            // The joiner gets playerIndex 1, and the creator holds index 0.
            Assert.Equal(1, rival.Hear<JoinRoomFunc>().playerIndex);
            Assert.Equal(RoomGameLevel.RGL_HARD, rival.Hear<RoomProfileUpdateNotification>().roomDescriptor.profile.level);
            game.Until(() => game.Label("Player2/Name") == "Swift");
            // The creator's start button stays disabled until the rival sends ready.
            Assert.False(game.Find("Player1/BeReadyBtn").GetComponent<UIButton>().isEnabled);
            rival.Send(new PlayerPrepareFunc { ready = true });
            game.Until(() => game.Find("Player1/BeReadyBtn").GetComponent<UIButton>().isEnabled);

            game.Click("PVPRoomInfoPanel/ChangeSetting");
            Assert.Equal("Room settings", game.Label("CreateRoomPanel/Title"));
            // Switching the room to Level2 changes its map to 4-6. The rival's filter skips
            // earlier profile updates still waiting in its list.
            game.Click("CreateRoomPanel/Level2");
            game.Click("Btn_ConfirmCreateRoom");
            game.Until(() => game.Label("PVPRoomInfoPanel/MapLabel") == "4-6");
            Assert.Equal("4-6", rival.Hear<RoomProfileUpdateNotification>(n => n.roomDescriptor.profile.roomMap == "4-6").roomDescriptor.profile.roomMap);

            game.Click("Player2/ForceQuitBtn");
            // The kicked rival hears its own index 1. The slot then either disappears or keeps an
            // empty name.
            Assert.Equal(1, rival.Hear<PlayerKickedNotification>().index);
            game.Until(() => game.Find("Player2/Name") == null || game.Label("Player2/Name") == string.Empty);
            game.Click("PVPRoomInfoPanel/LeaveButton");
            game.Until(() => game.Find("PVPRoomPanel") != null);

            // This time the rival creates a locked room. The player joins with the password as
            // index 1, so the rival's name shows under Player1.
            rival.Send(new CreateRoomFunc { roomName = "Swift's room", mapName = "2-3", password = "123", level = RoomGameLevel.RGL_EASY });
            int room = rival.Hear<CreateRoomFunc>().roomId;
            game.Until(() => game.Label("PVPRoomPanel/Name") == "Swift's room");
            Assert.NotNull(game.Find("PvpRoomItem(Clone)/Lock"));
            game.Click("PvpRoomItem(Clone)");
            pvp.Type("InputMessageBox/InputBox", "123");
            game.Click("InputMessageBox/OKButton");
            game.Until(() => game.Label("PVPRoomInfoPanel/RoomID") == room.ToString());
            Assert.Equal("Swift", game.Label("Player1/Name"));
            game.Click("Player2/BeReadyBtn");
            // The rival sees member 1 marked ready in a profile update, and the player's button
            // turns to Cancel.
            Assert.True(rival.Hear<RoomProfileUpdateNotification>(n => n.roomDescriptor.memberList.Exists(x => x.index == 1 && x.isReady)) != null);
            game.Until(() => game.Label("Player2/BeReadyBtn/Label") == "Cancel");
            game.Click("PVPRoomInfoPanel/LeaveButton");
            game.Until(() => game.Find("PVPRoomPanel") != null);

            game.Click("PVPRoomPanel/Btn_back");
            game.Click("PVPHallPanel/RuleButton");
            Assert.Equal("Bronze", game.Label("PVPRulePanel/PvPLabel"));
            Assert.Equal("100", game.Label("PVPRulePanel/ScoreDelta"));
            game.Click("PVPRulePanel/ClostButton");

            // Mode1 is auto match. Once both sides queue, the start notification points at this
            // machine and this run's port, and the game switches to the RTPVP battle type.
            pvp.Hall("Mode1");
            game.Until(() => game.Label("PVPRoomInfoPanel/Name_room") == "Auto match");
            rival.Send(new CrossServerAutoMatchFunc { withScore = false });
            StartGameLoadingNotification start = rival.Hear<StartGameLoadingNotification>();
            Assert.Equal("127.0.0.1", start.ip);
            Assert.Equal(pvp.port, start.port);
            game.Until(() => UserData.instance.battletype == UserData.BattleType.RTPVP);
        }
    }

    [Fact]
    public void J30_RefusalsAndKickAnswerWithTheGamesMessages()
    {
        using (PvPRun pvp = new PvPRun())
        using (Rival rival = new Rival(pvp, "Swift"))
        {
            GameRun game = pvp.game;
            // The rival's password room exists before the player reaches the hall, so the hall's
            // room list shows it.
            rival.Send(new CreateRoomFunc { roomName = "Swift's room", mapName = "2-3", password = "123", level = RoomGameLevel.RGL_EASY });
            rival.Hear<CreateRoomFunc>();
            pvp.Hall();
            game.Until(() => game.Label("PVPRoomPanel/Name") == "Swift's room");

            // Quick join finds nothing, since the only room is locked. A wrong password then
            // leaves the player in the room list.
            game.Click("PVPRoomPanel/Btn_QuickJoin");
            game.Until(() => game.Label("NoticePanel/Label") == "No open room to join.");
            game.Click("PvpRoomItem(Clone)");
            pvp.Type("InputMessageBox/InputBox", "999");
            game.Click("InputMessageBox/OKButton");
            game.Until(() => game.Label("NoticePanel/Label") == "Wrong password.");
            Assert.NotNull(game.Find("PVPRoomPanel"));

            game.Click("PvpRoomItem(Clone)");
            pvp.Type("InputMessageBox/InputBox", "123");
            game.Click("InputMessageBox/OKButton");
            game.Until(() => game.Label("Player2/Name") == "Runner");
            // The rival, as the room's creator, kicks index 1, which is the player.
            rival.Send(new KickPlayerFunc { index = 1 });
            game.Until(() => game.Label("NoticePanel/Label") == "You are no longer in the room.");
            Assert.NotNull(game.Find("PVPRoomPanel"));
        }
    }

    [Fact]
    public void J30_TheHallWantsTheLearnedSkillsEquipped()
    {
        using (PvPRun pvp = new PvPRun("tester"))
        {
            // With the tester account the hall refuses with a notice, and no RakNetConnection
            // object exists afterwards.
            pvp.Hall();
            pvp.game.Until(() => pvp.game.Label("NoticePanel/Label") == "Equip your skills first.");
            Assert.Null(GameObject.Find("RakNetConnection"));
        }
    }

    [Fact]
    public void J32_LobbySceneServerPick()
    {
        using (PvPRun pvp = new PvPRun())
        {
            GameRun game = pvp.game;
            // The test stops in the hall without a mode, so it can back out to the main panel and
            // open the lobby scene's server list.
            pvp.Hall(null);
            game.Click("PVPHallPanel/Btn_back");
            game.Click("MainPanel/LobbyButton");
            game.Until(() => game.Find("ServerList/btnEnter") != null);
            // The server list shows the same IP that the hall's debug input was given.
            Assert.Equal("127.0.0.1", game.Find("ServerList/IP").GetComponent<UIInput>().value);
            game.Click("ServerList/btnEnter");
            game.Until(() => game.Label("HUPannel/IPCurrent") == "127.0.0.1");
            Assert.Null(game.Find("ServerList/Container"));
            Assert.Equal("127.0.0.1", NetworkConnection.serverIP);
            game.Click("ServerList/btnClose");
            game.Until(() => game.Find("MainPanel/Main_Str_CharacterName") != null);
        }
    }

    [Fact]
    public void J31_RaceBetweenTwoPlayersToTheFinishPanel()
    {
        using (PvPRun pvp = new PvPRun("racer"))
        using (Rival rival = new Rival(pvp, "Swift"))
        {
            GameRun game = pvp.game;
            pvp.Race(rival);
            // The player is racer 0 and is named Runner.
            Assert.Equal("Runner", rival.Hear<UpdateProfileMessage>(m => m.id == 0).profile.name);
            // The match's unique id later serves as the log directory when the rival uploads.
            string match = rival.Hear<StartGameMessage>().unique_id;
            game.Until(() => GameManager.instance != null && GameManager.instance.IsPlaying(), 30);
            // Racer 1 in the game is the rival, driven over the network.
            NetworkNPCLogicUs swift = (NetworkNPCLogicUs)PvPGame.instance.GetPlayer(1);
            Assert.Equal("Swift", swift.name);

            // The rival reports x 0 and hp 77, and the game applies that hp to the rival's racer.
            rival.Position(0, 77);
            game.Until(() => swift.HP() == 77);
            rival.Hear<UpdatePositionMessage>(m => m.player.id == 0 && m.player.x > -100);
            // A rush cast by the rival puts its racer in the Immune state, and the rival hears the
            // player's rush echoed as caster 0.
            rival.Send(new SkillCastInMessage { id = 1, index = PvPConstValue.RushType, quick = 1, logid = "rush" });
            game.Until(() => swift.HasState(UnitStateFactory.UnitStateID.Immune) != null);
            Assert.Equal(PvPConstValue.RushType, rival.Hear<SkillUseOutputMessage>(m => m.caster == 0).index);

            game.Until(() => PlayerLogic.instance.completeMatch, 60);
            // The player finishes first (rank 0). After the rival's finish, the result lists
            // racers 0 then 1.
            Assert.Equal(0, rival.Hear<TouchEndMessage>(m => m.player == 0).rank);
            rival.Send(new FinishGameMessage { id = 1 });
            Assert.Equal(new[] { 0, 1 }, rival.Hear<FinishGameMessage>().result);
            game.Until(() => game.Find("PVPFinishPanel(Clone)/OKButton") != null);
            Assert.Equal("ranking_0", game.Find("PVPFinishPanel(Clone)/Ranking").GetComponent<UISprite>().spriteName);
            Assert.Equal("120", game.Label("PVPFinishPanel(Clone)/PVPScore"));
            Assert.Equal(100, UserData.instance.reputation);
            // mine counts the uploads made. If each upload adds one entry, the first call returns
            // 1 without the game's log (1 > 1 fails) or 2 with it, which ends the wait.
            int mine = 0;
            game.Until(() => rival.UploadLog(game.server, match).Count > ++mine);

            game.Click("PVPFinishPanel(Clone)/OKButton");
            // OK leads back to the room, with the rival still in slot 2.
            game.Until(() => game.Label("PVPRoomInfoPanel/Player2/Name") == "Swift");
        }
    }

    [Fact]
    public void J31_ConnectionLostDuringTheRace()
    {
        using (PvPRun pvp = new PvPRun())
        using (Rival rival = new Rival(pvp, "Swift"))
        {
            GameRun game = pvp.game;
            pvp.Race(rival);
            game.Until(() => GameManager.instance != null && GameManager.instance.IsPlaying(), 30);
            // With the server stopped mid-race, the game shows its connection-lost panel, whose
            // exit leads to the main panel.
            PvPServer.PvPServerHost.Stop();
            game.Until(() => game.Find("ConnectionLostPanel(Clone)/ExitButton") != null);
            game.Click("ConnectionLostPanel(Clone)/ExitButton");
            game.Until(() => game.Find("MainPanel/Main_Str_CharacterName") != null);
        }
    }
}
