/*
 * Defines the lobby room protocol messages and the descriptor records they carry, and decodes
 * incoming RakNet packets into them. FromPacket picks a message class by the protocol byte and
 * calls its SerializeIn, which reads fields in a fixed order after the base class has read its
 * part. Descriptors nest: a query reply reads a RoomDescriptor, which reads its members and then a
 * RoomProfileDescriptor. SerializeOut overrides write only request fields, while SerializeIn reads
 * the reply layout, which often adds a result code and extra fields. Read and write order must
 * match the peer exactly.
 */
using UnityEngine;
using System.Collections.Generic;
using PvP;
namespace Lobby
{
	/// <summary>
	/// Request to create a room. The reply echoes the request fields, then adds the result code and
	/// the new room's id.
	/// </summary>
	public class CreateRoomFunc : RoomFunc
	{
		public int slots;
		public string roomName;
		public string mapName;
		public string password;
		public RoomGameLevel level;
		
		public int roomId;
		
		public CreateRoomFunc() : base (ProtocolType.RPO_CREATE_ROOM)
		{
			// Four slots are sent unless the caller changes this before SerializeOut.
			slots = 4;
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			
			int int0 = 0;
			int int1 = 0;
			bs.Read (out slots);
			bs.Read (out roomName);
			bs.Read (out mapName);
			bs.Read (out password);
			// The level comes before the result code in the reply, so both are read into
			// temporaries in wire order and cast afterwards.
			bs.Read (out int1);
			bs.Read (out int0);
			bs.Read (out roomId);
			level = (RoomGameLevel)int1;
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (slots);
			bs.Write (roomName);
			bs.Write (mapName);
			bs.Write (password);
			// The level enum goes out as an int, matching how SerializeIn reads it back.
			bs.Write ((int)level);
		}
	}
	
	/// <summary>
	/// Joins a room by id and password. The reply returns both, then the result code, then the seat
	/// index given to this player.
	/// </summary>
	public class JoinRoomFunc : RoomFunc
	{
		public int roomId;
		public string password;
		public int playerIndex;
		
		public JoinRoomFunc() : base (ProtocolType.RPO_ENTER_ROOM)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			int int1 = 0;
			bs.Read (out int0);
			bs.Read (out password);
			bs.Read (out int1);
			bs.Read (out playerIndex);
			roomId = int0;
			resultCode = (LobbyErrorCode)int1;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (roomId);
			bs.Write (password);
		}
	}
	
	/// <summary>
	/// With no SerializeOut override, the request carries only what RoomFunc.SerializeOut writes.
	/// The reply puts the result code first, then the room id and player index.
	/// </summary>
	public class QuickJoinRoomFunc : RoomFunc
	{
		public int roomId;
		public int playerIndex;
		public QuickJoinRoomFunc() : base (ProtocolType.RPO_QUICK_JOIN)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out int0);
			bs.Read (out roomId);
			bs.Read (out playerIndex);
			resultCode = (LobbyErrorCode)int0;
		}
	}
	
	/// <summary>
	/// The request carries only the base fields; the reply adds just a result code.
	/// </summary>
	public class LeaveRoomFunc : RoomFunc
	{
		public LeaveRoomFunc() : base (ProtocolType.RPO_LEAVE_ROOM)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
	}
	
	/// <summary>
	/// count is sent as the request value. On reply it is overwritten by the first header int,
	/// while the loop length comes from the third.
	/// </summary>
	public class ListRoomFunc : RoomFunc
	{
		public int count;
		public List<RoomProfileDescriptor> roomProfiles = new List<RoomProfileDescriptor>();
		public ListRoomFunc() : base (ProtocolType.RPO_LIST_ROOM)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int recordsToFollow = 0;
			int resultInt = 0;
			int recordCount = 0;
			bs.Read (out recordsToFollow);
			bs.Read (out resultInt);
			bs.Read (out recordCount);
			resultCode = (LobbyErrorCode)resultInt;
			count = recordsToFollow;
            // Example: a header of 10, 0, 3 sets count to 10 and the result code to 0 cast to
            // LobbyErrorCode, then reads three profiles in sequence. A zero or negative third
            // value reads none.
            for (int i = 0; i < recordCount; ++i)
			{
				RoomProfileDescriptor profile = new RoomProfileDescriptor();
				profile.SerializeIn (bs);
				// Profiles are appended, so reading into an instance that already holds entries
				// keeps the old ones.
				roomProfiles.Add(profile);
			}
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (count);
		}
	}
	
	/// <summary>
	/// The request carries only the base fields; the reply adds a result code.
	/// </summary>
	public class StartGameFunc : RoomFunc
	{
		public StartGameFunc() : base (ProtocolType.RPO_START_GAME)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
	}
	
	/// <summary>
	/// The descriptor is read after the result code. It appends members to the list created when
	/// this object was constructed.
	/// </summary>
	public class QueryRoomFunc : RoomFunc
	{
		public RoomDescriptor roomDescriptor = new RoomDescriptor();
		public QueryRoomFunc() : base (ProtocolType.RPO_QUERY_ROOM)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
			// Must come after the result code, since the descriptor consumes the rest of the
			// reply.
			roomDescriptor.SerializeIn (bs);
		}
	}
	
	/// <summary>
	/// Sends the seat index to remove. The reply echoes the index before the result code.
	/// </summary>
	public class KickPlayerFunc : RoomFunc
	{
		public int index;
		public KickPlayerFunc() : base (ProtocolType.RPO_KICK_PLAYER)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out index);
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (index);
		}
	}
	
	/// <summary>
	/// Sends the ready flag. The reply echoes the flag, then the result code.
	/// </summary>
	public class PlayerPrepareFunc : RoomFunc
	{
		public bool ready;
		public PlayerPrepareFunc() : base (ProtocolType.RPO_PLAYER_PREPARE)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out ready);
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (ready);
		}
	}
	
	/// <summary>
	/// Sends whether matching should use score. The reply echoes that flag, then the result code.
	/// </summary>
	public class CrossServerAutoMatchFunc : RoomFunc
	{
		public bool withScore;
		public CrossServerAutoMatchFunc() : base (ProtocolType.RPO_CROSS_SERVER_AUTO_MATCH)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			int int0 = 0;
			bs.Read (out withScore);
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (withScore);
		}
	}
	
	/// <summary>
	/// Here level is a plain int rather than RoomGameLevel, and it is written and read as an int,
	/// like CreateRoomFunc's level. The reply echoes all four fields before the result code.
	/// </summary>
	public class ChangeRoomProfileFunc : RoomFunc
	{
		public string name;
		public string map;
		public int level;
		public string password;
		
		public ChangeRoomProfileFunc() : base (ProtocolType.RPO_CHANGE_ROOM_PROFILE)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			
			int int0 = 0;
			bs.Read (out name);
			bs.Read (out map);
			bs.Read (out level);
			bs.Read (out password);
			bs.Read (out int0);
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (name);
			bs.Write (map);
			bs.Write (level);
			bs.Write (password);
		}
	}
	
	/// <summary>
	/// Builds a new RoomDescriptor on every read, so members from an earlier update are never
	/// merged in.
	/// </summary>
	public class RoomProfileUpdateNotification : RoomMessage
	{
		public RoomDescriptor roomDescriptor;
		public RoomProfileUpdateNotification() : base (ProtocolType.RPN_ROOM_PROFILE_UPDATED)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			roomDescriptor = new RoomDescriptor();
			roomDescriptor.SerializeIn (bs);
		}
	}
	
	/// <summary>
	/// Tells the client which game instance to load and the address and port to reach it. The four
	/// fields follow the base fields, with no result code.
	/// </summary>
	public class StartGameLoadingNotification : RoomMessage
	{
		public int roomId;
		public int gameId;
		public string ip;
		public int port;
		public StartGameLoadingNotification() : base (ProtocolType.RPN_GAME_START_LOADING)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			bs.Read (out roomId);
			bs.Read (out gameId);
			bs.Read (out ip);
			bs.Read (out port);
		}
	}
	
	/// <summary>
	/// Carries only the base fields in both directions.
	/// </summary>
	public class RoomDestroyNotification : RoomMessage
	{
		public RoomDestroyNotification() : base (ProtocolType.RPN_ROOM_DESTROY)
		{
		}
	}
	
	/// <summary>
	/// Gives the index of the kicked seat within the room named by roomId; there is no result code.
	/// </summary>
	public class PlayerKickedNotification : RoomMessage
	{
		public int roomId;
		public int index;
		public PlayerKickedNotification() : base (ProtocolType.RPN_PLAYER_KICKED)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);
			bs.Read (out roomId);
			bs.Read (out index);
		}
	}
	
	/// <summary>
	/// Describes one room member as carried in a RoomDescriptor. SerializeIn replaces profile with
	/// a new UserProfile on every call and logs the decoded values.
	/// </summary>
	public class RoomMemberDescriptor
	{
		public string gameserver;
		public string coreId;
		public UserProfile profile;
		public RoomMemberMode roomMemberMode;
		public bool isReady;
		public int index;
		public RoomMemberDescriptor ()
		{
		}
		
		public void SerializeIn(RakNet.BitStream bs)
		{
			profile = new UserProfile();
						
			string str0 = string.Empty;
			string str1 = string.Empty;
			string str2 = string.Empty;
			int int0 = 0;
			// Wire order: gameserver, coreId, nickname, mode, ready flag, icon, user level, VIP
			// level, seat index, PvP score, PvP group. The seat index sits between profile fields,
			// so this order does not follow the class layout.
			bs.Read(out str0);
			bs.Read(out str1);
			bs.Read(out str2);
			bs.Read(out int0);
			bs.Read(out isReady);
			bs.Read(out profile.icon);
			bs.Read(out profile.userLevel);
			bs.Read(out profile.vipLevel);
			bs.Read(out index);
			bs.Read(out profile.pvpscore);
			bs.Read(out profile.pvpgroup);
			
			gameserver = str0;
			coreId = str1;
			profile.nickName = str2;
			// The mode arrives as an int. A C# enum cast does no range check, so an unlisted value
			// passes through as an unnamed enum value.
			roomMemberMode = (RoomMemberMode)int0;
			
			Debug.Log ("username=" + str2 + ", memberMode=" + roomMemberMode
				+ ", isReady=" + isReady + ", icon=" + profile.icon + ", userLevel=" 
				+ profile.userLevel + ", vipLevel=" + profile.vipLevel + ", index=" + index +" ,pvpscore="
				+ profile.pvpscore + " ,pvpgroup=" + profile.pvpgroup);
		}
	}
	
	/// <summary>
	/// Holds full room state, on the wire in this order: lock flag, member count and members, then
	/// the room profile.
	/// </summary>
	public class RoomDescriptor
	{
		public bool lockState;
		
		public List<RoomMemberDescriptor> memberList = new List<RoomMemberDescriptor>();
		public RoomProfileDescriptor profile = new RoomProfileDescriptor();
		
		public RoomDescriptor ()
		{
		}
		
		public void SerializeIn(RakNet.BitStream bs)
		{
			bs.Read(out lockState);
			
            int count = 0;
            // The count prefixes the members. Each member consumes a variable number of bytes, so
            // members must be read one after another before the profile.
            bs.Read(out count);
			for (int i = 0; i < count; ++i)
			{
				RoomMemberDescriptor member = new RoomMemberDescriptor();
				member.SerializeIn(bs);
				// Appends to memberList, which is created once by its field initializer, so a
				// second read on the same instance adds to the earlier members.
				memberList.Add(member);
			}
			
			profile.SerializeIn(bs);
		}
	}
	
	/// <summary>
	/// Summarises one room, as listed by ListRoomFunc and embedded in RoomDescriptor; the password
	/// travels with the profile.
	/// </summary>
	public class RoomProfileDescriptor
	{
		public int roomId;
		public string roomName;
		public string roomMap;
		public string password;
		public RoomGameLevel level;
		public int totalSlot;
		public int currentMembers;
		public bool isAutoMatch;
		public bool isInGame;
		public RoomProfileDescriptor ()
		{
		}

		public void SerializeIn(RakNet.BitStream bs)
		{
			int int0 = 0;
			int int1 = 0;
			int int2 = 0;
			int int3 = 0;
			// Wire order differs from declaration order: id, name, password, total slots, current
			// members, level, map, auto-match flag, in-game flag.
			bs.Read(out int0);
			bs.Read(out roomName);
			bs.Read(out password);
			bs.Read(out int1);
			bs.Read(out int2);
			bs.Read(out int3);
			bs.Read(out roomMap);
			bs.Read (out isAutoMatch);
			bs.Read (out isInGame);
			roomId = int0;
			totalSlot = int1;
			currentMembers = int2;
			level = (RoomGameLevel)int3;
		}
	}

    public class LobbyProtocolSerializer
    {

        /// <summary>
        /// Returns null, after logging an error, when the type byte matches none of the cases, so
        /// callers must check for null.
        /// </summary>
        public static RoomMessage FromPacket(RakNet.Packet p)
        {
            RakNet.BitStream bs = new RakNet.BitStream(p.data, p.length, false);
            // Skipping byte 0 leaves the stream at byte 1, the same byte the switch inspects, so
            // each SerializeIn starts reading at the protocol type.
            bs.IgnoreBytes(1);
            
            RoomMessage roomMsg = null;
            // Only these sixteen types are decoded; any other value leaves roomMsg null.
            switch ((ProtocolType)p.data[1])
            {
                case ProtocolType.RPO_LOGIN:
                    Debug.Log("ProtocolType.RPO_LOGIN");
                    roomMsg = new LoginFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_CREATE_ROOM:
                    Debug.Log("ProtocolType.RPO_CREATE_ROOM");
                    roomMsg = new CreateRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_ENTER_ROOM:
                    Debug.Log("ProtocolType.RPO_ENTER_ROOM");
                    roomMsg = new JoinRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_QUICK_JOIN:
                    Debug.Log("ProtocolType.RPO_QUICK_JOIN");
                    roomMsg = new QuickJoinRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_LEAVE_ROOM:
                    Debug.Log("ProtocolType.RPO_LEAVE_ROOM");
                    roomMsg = new LeaveRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_START_GAME:
                    Debug.Log("ProtocolType.RPO_START_GAME");
                    roomMsg = new StartGameFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_LIST_ROOM:
                    Debug.Log("ProtocolType.RPO_LIST_ROOM");
                    roomMsg = new ListRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_QUERY_ROOM:
                    Debug.Log("ProtocolType.RPO_LIST_ROOM_MEMBER");
                    roomMsg = new QueryRoomFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_KICK_PLAYER:
                    Debug.Log("ProtocolType.RPO_KICK_PLAYER");
                    roomMsg = new KickPlayerFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_PLAYER_PREPARE:
                    Debug.Log("ProtocolType.RPO_PLAYER_PREPARE");
                    roomMsg = new PlayerPrepareFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_CROSS_SERVER_AUTO_MATCH:
                    Debug.Log("ProtocolType.RPO_CROSS_SERVER_AUTO_MATCH");
                    roomMsg = new CrossServerAutoMatchFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPO_CHANGE_ROOM_PROFILE:
                    Debug.Log("ProtocolType.RPO_CHANGE_ROOM_PROFILE");
                    roomMsg = new ChangeRoomProfileFunc();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPN_GAME_START_LOADING:
                    Debug.Log("ProtocolType.RPN_GAME_START_LOADING");
                    roomMsg = new StartGameLoadingNotification();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPN_ROOM_DESTROY:
                    Debug.Log("ProtocolType.RPN_ROOM_DESTROY");
                    roomMsg = new RoomDestroyNotification();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPN_ROOM_PROFILE_UPDATED:
                    Debug.Log("ProtocolType.RPN_ROOM_PROFILE_UPDATED");
                    roomMsg = new RoomProfileUpdateNotification();
                    roomMsg.SerializeIn(bs);
                    break;
                case ProtocolType.RPN_PLAYER_KICKED:
                    Debug.Log("ProtocolType.RPN_PLAYER_KICKED");
                    roomMsg = new PlayerKickedNotification();
                    roomMsg.SerializeIn(bs);
                    break;
            }

            if (roomMsg == null)
            {
                Debug.LogError("unknown message");
            }
            return roomMsg;
        }
    }

    public class ReleaseVersion
    {
        public static string RTPVP_RELEASE_VERSION = "20150505-01";
    }

    /// <summary>
    /// Per-player display and PvP data, filled field by field by RoomMemberDescriptor.SerializeIn.
    /// </summary>
    public class UserProfile
    {
        public string nickName;
        public int icon;
        public int userLevel;
        public int vipLevel;

        public int pvpscore;
        public int pvpgroup;
    }
}
