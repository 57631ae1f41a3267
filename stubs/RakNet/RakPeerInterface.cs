// Stands in for RakNet's RakPeerInterface: a peer over TCP (loopback only). Each message is one frame:
// int32 big-endian length of the rest, a kind byte (0 data, 1 hello: 8-byte GUID + status byte, 2 bye), the bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace RakNet
{
	public class RakPeerInterface
	{
		class Connection
		{
			public TcpClient tcp;
			public NetworkStream stream;
			public SystemAddress address;
			public RakNetGUID guid = RakNet.UNASSIGNED_RAKNET_GUID;
			public bool incoming;
			public volatile bool accepted, closed;
		}

		const byte DATA = 0, HELLO = 1, BYE = 2;
		readonly ConcurrentQueue<Packet> received = new ConcurrentQueue<Packet>();
		readonly List<Connection> connections = new List<Connection>();
		readonly RakNetGUID myGuid = new RakNetGUID((ulong)Random.Shared.NextInt64(1, long.MaxValue));
		TcpListener listener;
		uint maxConnections, sent;
		ushort maxIncoming;
		bool started;

		public static RakPeerInterface GetInstance() { return new RakPeerInterface(); }
		public static void DestroyInstance(RakPeerInterface i) { i.Shutdown(0); }

		public StartupResult Startup(uint maxConnections, SocketDescriptor socketDescriptor, uint socketDescriptorCount)
		{
			if (started)
				return StartupResult.RAKNET_ALREADY_STARTED;
			if (maxConnections == 0)
				return StartupResult.INVALID_MAX_CONNECTIONS;
			// With port 0 this stub opens no listener at all, so no incoming connections can
			// arrive; RakNet binds any free port in that case. socketDescriptorCount is ignored.
			if (socketDescriptor != null && socketDescriptor.port != 0) {
				try {
					string host = socketDescriptor.hostAddress;
					listener = new TcpListener(string.IsNullOrEmpty(host) ? IPAddress.Loopback : IPAddress.Parse(host), socketDescriptor.port);
					listener.Start();
				} catch (Exception e) {
					listener = null;
					SocketException se = e as SocketException;
					return se != null && se.SocketErrorCode == SocketError.AddressAlreadyInUse ? StartupResult.SOCKET_PORT_ALREADY_IN_USE : StartupResult.SOCKET_FAILED_TO_BIND;
				}
				TcpListener l = listener;
				Run(() => Accept(l));
			}
			this.maxConnections = maxConnections;
			started = true;
			return StartupResult.RAKNET_STARTED;
		}

		public void SetMaximumIncomingConnections(ushort numberAllowed) { maxIncoming = numberAllowed; }
		/// <summary>
		/// This method, AllowConnectionResponseIPMigration and AttachPlugin ignore their arguments
		/// in this stub; in RakNet they turn on periodic pings, allow IP migration on connection
		/// responses, and register plugins that see traffic.
		/// </summary>
		public void SetOccasionalPing(bool doPing) { }
		public void AllowConnectionResponseIPMigration(bool allow) { }
		public void AttachPlugin(PluginInterface2 plugin) { }

		public ConnectionAttemptResult Connect(string host, ushort remotePort, string passwordData, int passwordDataLength)
		{
			IPAddress ip;
			// passwordData is ignored here, where RakNet checks it against the server's incoming
			// password. Only "localhost" or a literal IP is accepted, with no DNS lookup, and a
			// non-loopback IP fails later with ID_CONNECTION_ATTEMPT_FAILED.
			if (!started || remotePort == 0 || string.IsNullOrEmpty(host))
				return ConnectionAttemptResult.INVALID_PARAMETER;
			if (host == "localhost")
				ip = IPAddress.Loopback;
			else if (!IPAddress.TryParse(host, out ip))
				return ConnectionAttemptResult.CANNOT_RESOLVE_DOMAIN_NAME;
			Connection conn = new Connection { address = new SystemAddress(ip.ToString(), remotePort) };
			lock (connections) {
				Connection old = connections.Find(c => c.address == conn.address);
				if (old != null)
					return old.accepted ? ConnectionAttemptResult.ALREADY_CONNECTED_TO_ENDPOINT : ConnectionAttemptResult.CONNECTION_ATTEMPT_ALREADY_IN_PROGRESS;
				connections.Add(conn);
			}
			Run(() => {
				try {
					if (!IPAddress.IsLoopback(ip))
						throw new SocketException((int)SocketError.HostUnreachable);
					conn.tcp = new TcpClient(ip.AddressFamily);
					if (!conn.tcp.ConnectAsync(ip, remotePort).Wait(5000))
						throw new TimeoutException();
				} catch (Exception) {
					Lost(conn);
					return;
				}
				Serve(conn);
			});
			return ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED;
		}

		public uint Send(BitStream bitStream, PacketPriority priority, PacketReliability reliability, char orderingChannel, AddressOrGUID systemIdentifier, bool broadcast)
		{
			return Send(bitStream.GetData(), (int)bitStream.GetNumberOfBytesUsed(), priority, reliability, orderingChannel, systemIdentifier, broadcast);
		}

		// broadcast: to every connection but systemIdentifier (to all when it is unassigned); else to systemIdentifier only
		public uint Send(byte[] data, int length, PacketPriority priority, PacketReliability reliability, char orderingChannel, AddressOrGUID systemIdentifier, bool broadcast)
		{
			List<Connection> to;
			lock (connections)
				to = connections.FindAll(c => c.accepted && !c.closed && Matches(c, systemIdentifier) != broadcast);
			if (length <= 0 || to.Count == 0)
				return 0;
			foreach (Connection c in to) {
				try {
					Write(c, DATA, data, length);
				} catch (Exception) {
					c.tcp.Close();
				}
			}
			return Interlocked.Increment(ref sent);
		}

		public Packet Receive()
		{
			Packet p;
			return received.TryDequeue(out p) ? p : null;
		}

		public void DeallocatePacket(Packet packet) { }

		public void CloseConnection(AddressOrGUID target, bool sendDisconnectionNotification, byte orderingChannel = 0, PacketPriority disconnectionNotificationPriority = PacketPriority.LOW_PRIORITY)
		{
			List<Connection> drop;
			lock (connections) {
				drop = connections.FindAll(c => Matches(c, target));
				connections.RemoveAll(c => Matches(c, target));
			}
			foreach (Connection c in drop)
				Close(c, sendDisconnectionNotification);
		}

		/// <summary>
		/// blockDuration is ignored here: every accepted connection is sent a bye at once, where
		/// RakNet waits up to that many milliseconds for outgoing messages.
		/// </summary>
		public void Shutdown(uint blockDuration, byte orderingChannel = 0, PacketPriority disconnectionNotificationPriority = PacketPriority.LOW_PRIORITY)
		{
			if (listener != null)
				listener.Stop();
			listener = null;
			List<Connection> all;
			lock (connections) {
				all = new List<Connection>(connections);
				connections.Clear();
			}
			foreach (Connection c in all)
				Close(c, true);
			started = false;
			received.Clear();
		}

		static bool Matches(Connection c, AddressOrGUID id)
		{
			if (id == null)
				return false;
			return id.rakNetGuid != RakNet.UNASSIGNED_RAKNET_GUID ? c.guid == id.rakNetGuid : c.address == id.systemAddress;
		}

		static void Run(Action a)
		{
			new Thread(() => a()) { IsBackground = true }.Start();
		}

		// a bye, then the reader drains until the other side closes (or 3 s pass)
		static void Close(Connection c, bool notify)
		{
			c.closed = true;
			TcpClient tcp = c.tcp;
			if (tcp == null)
				return;
			try {
				if (notify && c.accepted)
					Write(c, BYE, new byte[0], 0);
				tcp.Client.Shutdown(SocketShutdown.Send);
				Task.Delay(3000).ContinueWith(t => tcp.Close());
			} catch (Exception) {
				tcp.Close();
			}
		}

		static void Write(Connection c, byte kind, byte[] data, int length)
		{
			byte[] f = new byte[5 + length];
			BinaryPrimitives.WriteInt32BigEndian(f, length + 1);
			f[4] = kind;
			Array.Copy(data, 0, f, 5, length);
			lock (c)
				c.stream.Write(f, 0, f.Length);
		}

		static byte[] ReadFrame(NetworkStream s)
		{
			byte[] h = new byte[4];
			s.ReadExactly(h);
			int n = BinaryPrimitives.ReadInt32BigEndian(h);
			if (n < 1 || n > (1 << 26))
				throw new IOException("bad frame");
			byte[] f = new byte[n];
			s.ReadExactly(f);
			return f;
		}

		byte[] Hello(byte status)
		{
			byte[] b = new byte[9];
			BinaryPrimitives.WriteUInt64BigEndian(b, myGuid.g);
			b[8] = status;
			return b;
		}

		void Event(Connection c, DefaultMessageIDTypes id, byte[] data = null)
		{
			data = data ?? new byte[] { (byte)id };
			received.Enqueue(new Packet { data = data, length = (uint)data.Length, systemAddress = c.address, guid = c.guid });
		}

		void Accept(TcpListener l)
		{
			while (true) {
				TcpClient tcp;
				try {
					tcp = l.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				IPEndPoint ep = (IPEndPoint)tcp.Client.RemoteEndPoint;
				Connection conn = new Connection { tcp = tcp, incoming = true, address = new SystemAddress(ep.Address.ToString(), (ushort)ep.Port) };
				Run(() => Serve(conn));
			}
		}

		void Serve(Connection conn)
		{
			try {
				conn.tcp.NoDelay = true;
				conn.stream = conn.tcp.GetStream();
				if (!conn.incoming)
					Write(conn, HELLO, Hello(0), 9);
				byte[] f = ReadFrame(conn.stream);
				if (f[0] != HELLO || f.Length != 10)
					throw new IOException("bad hello");
				conn.guid = new RakNetGUID(BinaryPrimitives.ReadUInt64BigEndian(new ReadOnlySpan<byte>(f, 1, 8)));
				if (conn.incoming) {
					bool room;
					lock (connections) {
						room = started && !conn.closed && connections.Count < maxConnections && connections.FindAll(c => c.incoming).Count < maxIncoming;
						if (room)
							connections.Add(conn);
					}
					Write(conn, HELLO, Hello((byte)(room ? 0 : 1)), 9);
					if (!room) {
						Close(conn, false);
						return;
					}
					conn.accepted = true;
					Event(conn, DefaultMessageIDTypes.ID_NEW_INCOMING_CONNECTION);
				} else if (f[9] != 0) {
					lock (connections)
						connections.Remove(conn);
					Event(conn, DefaultMessageIDTypes.ID_NO_FREE_INCOMING_CONNECTIONS);
					Close(conn, false);
					return;
				} else {
					conn.accepted = true;
					Event(conn, DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED);
				}
				while (true) {
					f = ReadFrame(conn.stream);
					if (conn.closed)
						continue;
					if (f[0] == BYE) {
						lock (connections)
							connections.Remove(conn);
						conn.closed = true;
						conn.tcp.Close();
						Event(conn, DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION);
						return;
					}
					if (f[0] == DATA)
						Event(conn, 0, f.AsSpan(1).ToArray());
				}
			} catch (Exception) {
				Lost(conn);
			}
		}

		void Lost(Connection conn)
		{
			if (conn.tcp != null)
				conn.tcp.Close();
			lock (connections)
				connections.Remove(conn);
			if (conn.closed)
				return;
			if (conn.accepted)
				Event(conn, DefaultMessageIDTypes.ID_CONNECTION_LOST);
			else if (!conn.incoming)
				Event(conn, DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED);
		}
	}
}
