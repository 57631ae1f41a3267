// Stands in for the PvP match server (not rebuilt): at the address the lobby hands out, it tells each racer of the
// others, starts the race when all have loaded, relays positions and skills, and finishes it when all have touched the end.
using System.Collections.Generic;
using RakNet;

namespace PvPServer
{
	public static partial class PvPServerHost
	{
		// the game's message id and PvP.ProtocolType values
		const byte GAME = 201;
		const int GAME_LOADED = 1, UPDATE_PROFILE = 2, START = 3, FINISH = 4, TOUCH_END = 6, UPDATE_POSITION = 7, SKILL_CAST = 8,
			SKILL_HACK = 9, SYNC_STATE = 13, SKILL_PREPARE = 14, SKILL_USE = 16, PING = 20, NOTIFY_DISCONNECT = 21;

		class Racer { public RakNetGUID guid; public int id; public object[] profile; }
		class Match { public int gameId; public Room room; public List<int> expected; public List<Racer> racers = new List<Racer>(); public List<int> arrived = new List<int>(); }

		static List<Match> matches;

		// the room's race: its members are told where to load it
		static void Load(Room r)
		{
			if (r.inGame)
				return;
			r.inGame = true;
			Match g = new Match { gameId = ++seq, room = r, expected = r.members.ConvertAll(x => x.index) };
			matches.Add(g);
			BitStream n = Out(GAME_START_LOADING);
			Write(n, r.id, g.gameId, "127.0.0.1", port);
			foreach (Member x in r.members)
				Send(n, x.guid);
		}

		static void Game(Packet p, BitStream i)
		{
			int type = I(i), id = I(i);
			I(i);
			F(i);
			I(i);
			if (type == GAME_LOADED)
			{
				Racer me = new Racer { guid = p.guid, id = id, profile = new object[] { S(i), I(i), I(i), I(i), F(i), S(i), S(i), S(i), S(i), S(i) } };
				int gameId = I(i);
				Match g = matches.Find(x => x.gameId == gameId);
				if (g == null)
					return;
				g.racers.Add(me);
				foreach (Racer x in g.racers)
				{
					Send(Msg(UPDATE_PROFILE, me.id, me.profile), x.guid);
					if (x != me)
						Send(Msg(UPDATE_PROFILE, x.id, x.profile), me.guid);
				}
				if (g.expected.TrueForAll(e => g.racers.Exists(x => x.id == e)))
					Broadcast(g, Msg(START, 0, 0f, "pvp" + g.gameId));
				return;
			}
			Match m = matches.Find(x => x.racers.Exists(r => r.guid == p.guid));
			if (m == null)
				return;
			switch (type)
			{
			case UPDATE_POSITION:
				foreach (Racer x in m.racers)
					if (x.guid != p.guid)
						peer.Send(p.data, (int)p.length, PacketPriority.HIGH_PRIORITY, PacketReliability.UNRELIABLE_SEQUENCED, '\0', x.guid, false);
				break;
			case PING:
				peer.Send(p.data, (int)p.length, PacketPriority.HIGH_PRIORITY, PacketReliability.UNRELIABLE_SEQUENCED, '\0', p.guid, false);
				break;
			case SKILL_CAST:
				int index = I(i), quick = I(i);
				string logid = S(i);
				BitStream prepare = Msg(SKILL_PREPARE, id, id, index, 0, "", logid, 1, 0);
				BitStream use = Msg(SKILL_USE, id, id, index, 0, "", logid, 0, 0, 0);
				foreach (Racer x in m.racers)
				{
					if (x.guid == p.guid && quick != 0)
						continue;
					Send(prepare, x.guid);
					Send(use, x.guid);
				}
				break;
			case SKILL_HACK:
				I(i);
				float delay = F(i), target = F(i);
				Broadcast(m, Msg(SYNC_STATE, (int)target, 0, delay));
				break;
			case FINISH:
				if (!m.arrived.Contains(id))
				{
					m.arrived.Add(id);
					Broadcast(m, Msg(TOUCH_END, id, id, m.arrived.Count - 1));
					Finished(m);
				}
				break;
			}
		}

		// a racer gone from the match is told to the others and no longer awaited
		static void Dropped(RakNetGUID guid)
		{
			foreach (Match m in matches.ToArray())
			{
				Racer r = m.racers.Find(x => x.guid == guid);
				if (r == null)
					continue;
				m.racers.Remove(r);
				m.expected.Remove(r.id);
				Broadcast(m, Msg(NOTIFY_DISCONNECT, r.id));
				Finished(m);
			}
		}

		static void Finished(Match m)
		{
			if (!m.expected.TrueForAll(m.arrived.Contains))
				return;
			List<object> result = new List<object> { m.arrived.Count };
			m.arrived.ForEach(x => result.Add(x));
			Broadcast(m, Msg(FINISH, 0, result.ToArray()));
			matches.Remove(m);
			m.room.inGame = false;
			m.room.members.ForEach(x => x.ready = false);
		}

		static BitStream Msg(int type, int id, params object[] values)
		{
			BitStream o = new BitStream();
			o.Write(GAME);
			Write(o, type, id, type, 0f, 0);
			Write(o, values);
			return o;
		}

		static void Broadcast(Match m, BitStream o)
		{
			foreach (Racer x in m.racers)
				Send(o, x.guid);
		}
	}
}
