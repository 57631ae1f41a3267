// Stands in for RakNet's value types and enums (SystemAddress, RakNetGUID, Packet, MessageIdentifiers.h, ...).

namespace RakNet
{
	public enum DefaultMessageIDTypes
	{
		ID_CONNECTION_REQUEST_ACCEPTED = 16,
		ID_CONNECTION_ATTEMPT_FAILED = 17,
		ID_NEW_INCOMING_CONNECTION = 19,
		ID_NO_FREE_INCOMING_CONNECTIONS = 20,
		ID_DISCONNECTION_NOTIFICATION = 21,
		ID_CONNECTION_LOST = 22,
		ID_ROOMS_EXECUTE_FUNC = 77,
		ID_USER_PACKET_ENUM = 134
	}

	public enum PacketPriority { IMMEDIATE_PRIORITY, HIGH_PRIORITY, MEDIUM_PRIORITY, LOW_PRIORITY }

	public enum PacketReliability { UNRELIABLE, UNRELIABLE_SEQUENCED, RELIABLE, RELIABLE_ORDERED, RELIABLE_SEQUENCED }

	public enum StartupResult { RAKNET_STARTED, RAKNET_ALREADY_STARTED, INVALID_MAX_CONNECTIONS, SOCKET_PORT_ALREADY_IN_USE, SOCKET_FAILED_TO_BIND }

	public enum ConnectionAttemptResult { CONNECTION_ATTEMPT_STARTED, INVALID_PARAMETER, CANNOT_RESOLVE_DOMAIN_NAME, ALREADY_CONNECTED_TO_ENDPOINT, CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS }

	public class RakNet
	{
		public static readonly SystemAddress UNASSIGNED_SYSTEM_ADDRESS = new SystemAddress();
		public static readonly RakNetGUID UNASSIGNED_RAKNET_GUID = new RakNetGUID(ulong.MaxValue);
	}

	public class SocketDescriptor
	{
		public ushort port;
		public string hostAddress;
		public int socketFamily;

		public SocketDescriptor(ushort port, string hostAddress)
		{
			this.port = port;
			this.hostAddress = hostAddress;
		}
	}

	public class SystemAddress
	{
		readonly string ip;
		readonly ushort port;

		public SystemAddress() : this("0.0.0.0", 0) { }

		public SystemAddress(string ip, ushort port)
		{
			this.ip = ip;
			this.port = port;
		}

		public ushort GetPort() { return port; }
		public override string ToString() { return ToString(true); }
		public string ToString(bool writePort, char portDelineator = '|') { return writePort ? ip + portDelineator + port : ip; }
		public override bool Equals(object o) { SystemAddress a = o as SystemAddress; return a != null && a.ip == ip && a.port == port; }
		public override int GetHashCode() { return ip.GetHashCode() ^ port; }
		public static bool operator ==(SystemAddress a, SystemAddress b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(SystemAddress a, SystemAddress b) { return !(a == b); }
	}

	public class RakNetGUID
	{
		public ulong g;

		public RakNetGUID(ulong g) { this.g = g; }

		public override string ToString() { return g.ToString(); }
		public override bool Equals(object o) { RakNetGUID r = o as RakNetGUID; return r != null && r.g == g; }
		public override int GetHashCode() { return g.GetHashCode(); }
		public static bool operator ==(RakNetGUID a, RakNetGUID b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(RakNetGUID a, RakNetGUID b) { return !(a == b); }
	}

	public class AddressOrGUID
	{
		public SystemAddress systemAddress = RakNet.UNASSIGNED_SYSTEM_ADDRESS;
		public RakNetGUID rakNetGuid = RakNet.UNASSIGNED_RAKNET_GUID;

		public static implicit operator AddressOrGUID(SystemAddress a) { return new AddressOrGUID { systemAddress = a }; }
		public static implicit operator AddressOrGUID(RakNetGUID g) { return new AddressOrGUID { rakNetGuid = g }; }
	}

	public class Packet
	{
		public SystemAddress systemAddress;
		public RakNetGUID guid;
		public uint length;
		public byte[] data;
	}

	public class PluginInterface2
	{
	}

	/// <summary>
	/// Empty in this stub; RakNet's PacketLogger, once attached, logs each packet that is sent or
	/// received.
	/// </summary>
	public class PacketLogger : PluginInterface2
	{
	}

	public class PacketFileLogger : PacketLogger
	{
		/// <summary>
		/// Does nothing in this stub; RakNet's PacketFileLogger opens a log file whose name begins
		/// with the prefix and writes logged packets to it.
		/// </summary>
		public void StartLog(string filenamePrefix) { }
	}
}
