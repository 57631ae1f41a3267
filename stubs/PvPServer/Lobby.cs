// Stands in for the PvP lobby server (not rebuilt): on the RakNet stand-in, rooms kept in memory; each lobby request
// is answered with success and the room state, the members hear of each change; a started room gets its match address.
using System;
using System.Collections.Generic;
using System.Threading;
using RakNet;

namespace PvPServer
{
	public static partial class PvPServerHost
	{
		// the game's Lobby.ProtocolType, Lobby.LobbyErrorCode and message ids
		const byte ROOMS = 77, LOGIN = 1, CREATE_ROOM = 2, ENTER_ROOM = 3, QUICK_JOIN = 4, LEAVE_ROOM = 5, LIST_ROOM = 6, START_GAME = 7,
			QUERY_ROOM = 8, KICK_PLAYER = 9, PLAYER_PREPARE = 10, AUTO_MATCH = 11, CHANGE_ROOM_PROFILE = 12,
			ROOM_PROFILE_UPDATED = 101, GAME_START_LOADING = 102, PLAYER_KICKED = 104;
		const int SUCCESS = 0, NOT_LOGGED_IN = 1, WRONG_PASSWORD = 4, NO_SLOT = 5, QUICK_JOIN_NO_SLOTS = 6, SLOTS = 4;

		class Member { public RakNetGUID guid; public string server, coreId, nick; public int icon, level, vip, score, group, index; public bool ready; public Room room; }
		class Room { public int id, level; public string name = "", map = "2-3", password = ""; public bool auto, withScore, inGame; public List<Member> members = new List<Member>(); }

		static readonly object gate = new object();
		static RakPeerInterface peer;
		static int port, seq;
		static Dictionary<RakNetGUID, Member> members;
		static List<Room> rooms;

		public static void Start(int listenPort)
		{
			lock (gate)
			{
				port = listenPort;
				seq = 0;
				members = new Dictionary<RakNetGUID, Member>();
				rooms = new List<Room>();
				matches = new List<Match>();
				RakPeerInterface p = RakPeerInterface.GetInstance();
				if (p.Startup(64, new SocketDescriptor((ushort)port, "127.0.0.1"), 1) != StartupResult.RAKNET_STARTED)
					throw new InvalidOperationException("PvPServer cannot listen on " + port);
				p.SetMaximumIncomingConnections(64);
				peer = p;
				new Thread(() => Loop(p)) { IsBackground = true }.Start();
			}
		}

		public static void Stop()
		{
			lock (gate)
			{
				if (peer != null)
					peer.Shutdown(0);
				peer = null;
			}
		}

		static void Loop(RakPeerInterface p)
		{
			while (peer == p)
			{
				lock (gate)
				{
					Packet packet;
					while (peer == p && (packet = p.Receive()) != null)
					{
						try { Handle(packet); }
						catch (Exception e) { Console.Error.WriteLine("PvPServer: " + e.Message); }
					}
				}
				Thread.Sleep(2);
			}
		}

		static void Handle(Packet p)
		{
			BitStream bs = new BitStream(p.data, p.length, false);
			bs.IgnoreBytes(1);
			switch (p.data[0])
			{
			case (byte)DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION:
			case (byte)DefaultMessageIDTypes.ID_CONNECTION_LOST:
				Member gone;
				if (members.TryGetValue(p.guid, out gone))
				{
					Leave(gone);
					members.Remove(p.guid);
				}
				Dropped(p.guid);
				break;
			case ROOMS:
				bs.IgnoreBytes(1);
				Lobby(p.guid, p.data[1], bs);
				break;
			case GAME:
				Game(p, bs);
				break;
			}
		}

		static void Lobby(RakNetGUID guid, byte type, BitStream i)
		{
			Member m;
			BitStream o = Out(type);
			if (type == LOGIN)
			{
				m = new Member { guid = guid, server = S(i), coreId = S(i), nick = S(i), icon = I(i), level = I(i), vip = I(i), score = I(i), group = I(i) };
				members[guid] = m;
				string version = S(i);
				Write(o, m.server, m.coreId, m.nick, m.icon, m.level, m.vip, m.score, m.group, version, SUCCESS);
				Send(o, guid);
				return;
			}
			if (!members.TryGetValue(guid, out m))
				return;
			Room r = m.room;
			bool owner = r != null && r.members[0] == m;
			int code = SUCCESS;
			switch (type)
			{
			case CREATE_ROOM:
				Leave(m);
				int slots = I(i);
				r = new Room { id = ++seq, name = S(i), map = S(i), password = S(i), level = I(i) };
				rooms.Add(r);
				Join(r, m);
				Write(o, slots, r.name, r.map, r.password, r.level, SUCCESS, r.id);
				break;
			case ENTER_ROOM:
				int id = I(i);
				string password = S(i);
				r = rooms.Find(x => x.id == id);
				code = r == null || r.inGame || r.members.Count >= SLOTS ? NO_SLOT : r.password != password ? WRONG_PASSWORD : SUCCESS;
				if (code == SUCCESS && m.room != r)
				{
					Leave(m);
					Join(r, m);
				}
				Write(o, id, password, code, m.index);
				break;
			case QUICK_JOIN:
				r = rooms.Find(x => !x.auto && !x.inGame && x.password == "" && x.members.Count < SLOTS && x != m.room);
				code = r == null ? QUICK_JOIN_NO_SLOTS : SUCCESS;
				if (r != null)
				{
					Leave(m);
					Join(r, m);
				}
				Write(o, code, r == null ? 0 : r.id, m.index);
				break;
			case LEAVE_ROOM:
				Leave(m);
				r = null;
				Write(o, SUCCESS);
				break;
			case LIST_ROOM:
				Write(o, 0, SUCCESS, rooms.Count);
				foreach (Room x in rooms)
					WriteProfile(o, x);
				r = null;
				break;
			case START_GAME:
				code = owner ? SUCCESS : NOT_LOGGED_IN;
				Write(o, code);
				break;
			case QUERY_ROOM:
				Write(o, SUCCESS);
				WriteRoom(o, r ?? new Room());
				r = null;
				break;
			case KICK_PLAYER:
				int index = I(i);
				Member kicked = r == null ? null : r.members.Find(x => x.index == index && x != m);
				code = owner && kicked != null ? SUCCESS : NOT_LOGGED_IN;
				if (code == SUCCESS)
				{
					BitStream n = Out(PLAYER_KICKED);
					Write(n, r.id, index);
					foreach (Member x in r.members)
						Send(n, x.guid);
					Leave(kicked);
				}
				Write(o, index, code);
				break;
			case PLAYER_PREPARE:
				bool ready = B(i);
				m.ready = ready && r != null;
				Write(o, ready, r != null ? SUCCESS : NOT_LOGGED_IN);
				break;
			case AUTO_MATCH:
				bool withScore = B(i);
				if (r == null || !r.auto)
				{
					Leave(m);
					r = rooms.Find(x => x.auto && x.withScore == withScore && !x.inGame && x.members.Count < SLOTS);
					if (r == null)
						rooms.Add(r = new Room { id = ++seq, auto = true, withScore = withScore, level = 1 });
					Join(r, m);
				}
				Write(o, withScore, SUCCESS);
				break;
			case CHANGE_ROOM_PROFILE:
				string name = S(i), map = S(i);
				int level = I(i);
				password = S(i);
				if (owner)
				{
					r.name = name;
					r.map = map;
					r.level = level;
					r.password = password;
				}
				Write(o, name, map, level, password, owner ? SUCCESS : NOT_LOGGED_IN);
				break;
			}
			Send(o, guid);
			if (r != null && code == SUCCESS)
				Updated(r);
			if (r != null && code == SUCCESS && (type == START_GAME || r.auto && r.members.Count > 1))
				Load(r);
		}

		static void Join(Room r, Member m)
		{
			int index = 0;
			while (r.members.Exists(x => x.index == index))
				index++;
			m.index = index;
			m.ready = false;
			m.room = r;
			r.members.Add(m);
		}

		static void Leave(Member m)
		{
			Room r = m.room;
			if (r == null)
				return;
			r.members.Remove(m);
			m.room = null;
			if (r.members.Count == 0)
				rooms.Remove(r);
			else
				Updated(r);
		}

		// each member hears of the room's new state
		static void Updated(Room r)
		{
			BitStream n = Out(ROOM_PROFILE_UPDATED);
			WriteRoom(n, r);
			foreach (Member x in r.members)
				Send(n, x.guid);
		}

		static void WriteProfile(BitStream o, Room r)
		{
			Write(o, r.id, r.name, r.password, SLOTS, r.members.Count, r.level, r.map, r.auto, r.inGame);
		}

		static void WriteRoom(BitStream o, Room r)
		{
			Write(o, r.password != "", r.members.Count);
			foreach (Member x in r.members)
				Write(o, x.server, x.coreId, x.nick, x == r.members[0] ? 1 : 0, x.ready, x.icon, x.level, x.vip, x.index, x.score, x.group);
			WriteProfile(o, r);
		}

		static BitStream Out(byte type)
		{
			BitStream o = new BitStream();
			o.Write(ROOMS);
			o.Write(type);
			return o;
		}

		static void Write(BitStream o, params object[] values)
		{
			foreach (object v in values)
			{
				if (v is string)
					o.Write((string)v);
				else if (v is bool)
					o.Write((bool)v);
				else if (v is float)
					o.Write((float)v);
				else
					o.Write((int)v);
			}
		}

		static void Send(BitStream o, RakNetGUID to)
		{
			peer.Send(o, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, '\0', to, false);
		}

		static string S(BitStream i) { string v; i.Read(out v); return v; }
		static int I(BitStream i) { int v; i.Read(out v); return v; }
		static float F(BitStream i) { float v; i.Read(out v); return v; }
		static bool B(BitStream i) { bool v; i.Read(out v); return v; }
	}

	public static class Program
	{
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 25000;
			PvPServerHost.Start(port);
			Console.Error.WriteLine("PvPServer on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
