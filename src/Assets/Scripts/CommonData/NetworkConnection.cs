/*
 * Connects to one game server through a RakNet peer and moves two kinds of messages between that
 * peer and bridge objects: game NetMessages and lobby RoomMessages. Connect starts the peer and
 * creates a RaknetConnectionThread pump. Because multithread is false, no background thread
 * starts, and LateUpdate runs the pump each frame. The pump reads incoming packets into receive
 * queues and sends the queued outgoing messages. Update then hands the received messages to the
 * bridges and turns queued status changes into listener callbacks. The bridges must be made after
 * a successful Connect, and DestroyAll stops the pump and shuts the peer down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using RakNet;
using PvP;
using Lobby;

public class NetworkConnection : MonoBehaviour
{
    /// <summary>
    /// Callbacks are made from Update on the main thread. OnConnectFailed can also fire directly
    /// from Connect when the attempt cannot start.
    /// </summary>
    public interface NetworkStatusListener {
        void OnConnectFailed();
        void OnConnectionLost();
    }

    public NetworkStatusListener networkStatusListener;

    /// <summary>
    /// The pump queues these values and OnConnectionChanged filters out repeats. Only
    /// ConnectionLost and ConnectionFailed reach the listener.
    /// </summary>
    private enum NetworkStatusChangeReason :int {
        NoneReason = 0,
        ConnectionLost = 1,
		ConnectionFailed = 2,
        ConnectionSuccess = 3,
        UnknownStatus = 4,
    }
    /// <summary>
    /// Holds the last status handled. Connect resets it to NoneReason, so the first status of a new
    /// connection is always delivered.
    /// </summary>
    private NetworkStatusChangeReason lastReason = NetworkStatusChangeReason.NoneReason;
    
    /// <summary>
    /// Written as the first byte of every outgoing game packet, and matched in HandleReceive's
    /// switch to route incoming packets to HandleGamePacket.
    /// </summary>
    public const int game_logic_message_id = 201;
    
    private RakPeerInterface rakPeer;
    private PacketFileLogger packetLogger;
	private SocketDescriptor socketDesc; 
    
	/// <summary>
	/// While this is false, all pumping happens in LateUpdate, and Signal and the Post methods
	/// never pulse.
	/// </summary>
	private const bool  multithread = false;
    private RaknetConnectionThread thread;
    /// <summary>
    /// When true, a lost connection is not reported to the listener.
    /// </summary>
    public bool gameFinished { get; set; }
    public static string serverIP;

    private GameMessageBridge gameMessageBridge;
    private LobbyMessageBridge lobbyMessageBridge;
    private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NetworkConnection));

    /// <summary>
    /// Stops the pump before shutting the peer, so LateUpdate no longer touches it. Both steps
    /// check for null, so calling this twice is harmless.
    /// </summary>
    public void DestroyAll() {
        if (thread != null) {
            thread.Stop();
            thread = null;
        }
        CloseNetwork();
    }

	private void CloseNetwork() {
		if (rakPeer == null) {
			return;
		}
		Debug.Log("CloseNetwork");
		// Shutdown(0) closes with no wait before DestroyInstance releases the peer. Setting
		// rakPeer to null lets Connect run again.
		rakPeer.Shutdown(0);
		RakPeerInterface.DestroyInstance(rakPeer);
		rakPeer = null;
	}
    
    
    public bool Connect(string ip, int port) {
		// Only one peer can exist at a time. If the attempt below fails to start, rakPeer stays
		// set, so Connect keeps returning false until DestroyAll runs.
		if (rakPeer != null) {
			return false;
		}
        serverIP = ip;
        lastReason = NetworkStatusChangeReason.NoneReason;

		Debug.Log("NetworkConnection Init, ip=" + ip + ", port=" + port);
		// Local port 0 lets the OS choose one. The socket is IPv4, and Startup(1, ..., 1) allows a
		// single connection on one socket.
		socketDesc = new SocketDescriptor((ushort) 0, null);
		socketDesc.socketFamily = (int)System.Net.Sockets.AddressFamily.InterNetwork;
		rakPeer = RakPeerInterface.GetInstance();
		rakPeer.SetOccasionalPing(true);
		rakPeer.AllowConnectionResponseIPMigration(false);
		rakPeer.Startup(1, socketDesc, 1);
		
		packetLogger = new PacketFileLogger();
        packetLogger.StartLog(Application.persistentDataPath + "/RunnerLog");
		rakPeer.AttachPlugin(packetLogger);
		
        // This only checks that the attempt started. The result arrives later as a packet that
        // HandleReceive turns into a status.
        ConnectionAttemptResult result = rakPeer.Connect(ip, (ushort)port, string.Empty, 0);
		if (result != ConnectionAttemptResult.CONNECTION_ATTEMPT_STARTED) {
            Debug.LogWarning("error while connect to server");
			if (networkStatusListener != null) {
				networkStatusListener.OnConnectFailed();
			}
			return false;
		} 
        Debug.Log("NetworkConnection Startup");
		// The pump is created only after a started attempt, and the Make...Bridge methods need it.
		thread = new RaknetConnectionThread(rakPeer, multithread);
		thread.Start();
        return true;
	}

    public void ClearGameMessageBridge() {
        if (gameMessageBridge != null) {
            gameMessageBridge.Clear();
        }
    }
    
    /// <summary>
    /// Clears and replaces any earlier bridge. It needs a successful Connect, because the send
    /// action is bound to the pump's PostGameMessage.
    /// </summary>
    public GameMessageBridge MakeGameMessageBridge(System.Action<NetMessage> receiver) {
        if (gameMessageBridge != null) {
            gameMessageBridge.Clear();
            gameMessageBridge = null;
        }
        gameMessageBridge = new GameMessageBridge();
        gameMessageBridge.receiveAction = receiver;
        gameMessageBridge.sendAction = thread.PostGameMessage;
        return gameMessageBridge;
    }


   

    public LobbyMessageBridge MakeLobbyMessageBridge(System.Action<RoomMessage> receiver) {
        if (lobbyMessageBridge != null) {
            lobbyMessageBridge.Clear();
            lobbyMessageBridge = null;
        }
        lobbyMessageBridge = new LobbyMessageBridge();
        lobbyMessageBridge.receiveAction = receiver;
        lobbyMessageBridge.sendAction = thread.PostLobbyMessage;
        return lobbyMessageBridge;
    }

    
    /// <summary>
    /// Repeats are dropped. Example: a disconnection notification followed by a connection-lost
    /// packet both map to ConnectionLost, so the listener is called once. ConnectionSuccess and
    /// UnknownStatus call nothing, but they do reset this filter.
    /// </summary>
    private void OnConnectionChanged(NetworkStatusChangeReason status) {
        if (lastReason == status) {
            return;
        }
		lastReason = status;
		
        if (lastReason == NetworkStatusChangeReason.ConnectionLost) {
            if (networkStatusListener != null && gameFinished == false) {
                networkStatusListener.OnConnectionLost();
            }

        }else if (lastReason == NetworkStatusChangeReason.ConnectionFailed) {
            if (networkStatusListener != null) {
                networkStatusListener.OnConnectFailed();
            }
        }
		
    }
    
	private void Update() {
	    if (thread == null) {
            return;
        }
        // Game messages are delivered only while a GameManager exists. Otherwise they stay in the
        // pump's queue for a later frame.
        if (GameManager.instance != null) {
            LinkedList<NetMessage> gameMessageList = thread.GetPendingOutGameMessages();
	        if (gameMessageList != null && gameMessageBridge != null) {
	            while (gameMessageList.Count > 0) {
	                NetMessage m = gameMessageList.First.Value;
	                gameMessageList.RemoveFirst();

	                gameMessageBridge.OnMessageReceive(m);
		            // Free runs right after the bridge's receive action returns.
		            m.Free();
	            }
	        }
        }
        List<RoomMessage> roomMessageList = thread.GetPendingOutRoomMessages();
        if (roomMessageList != null) {
            // The list has already been taken from the pump, so room messages are dropped when no
            // lobby bridge is set.
            foreach (var m in roomMessageList) {
                if (lobbyMessageBridge != null) {
                    lobbyMessageBridge.OnMessageReceive(m);
                }
            }
        }
		List<NetworkStatusChangeReason> statusList = thread.GetPendingNetworkStatusChange();
		if (statusList != null) {
		    foreach (var act in statusList) {
				OnConnectionChanged(act);
			}
		}
    }

	/// <summary>
	/// LateUpdate runs after every Update, so packets read here reach the bridges in the next
	/// frame's Update.
	/// </summary>
	private void LateUpdate() {
		if (thread == null) {
            return;
        }
		thread.DoRun();
		thread.Signal();
	}

    /// <summary>
    /// Holds the send and receive queues for one peer. Post and Get methods lock on this object so
    /// that a background thread could share them.
    /// </summary>
    class RaknetConnectionThread {
        private RakPeerInterface rakPeer;
        private bool multithread;
        private bool connected = false;
		private bool willStop = false;
		private int msg_id = 0;
        private LinkedList<NetMessage> gameReceiveMessageQ = new LinkedList<NetMessage>();
        private List<RoomMessage> roomReceiveMessageQ = new List<RoomMessage>();
        private List<NetMessage> gameMessageQ = new List<NetMessage>();
        private List<RoomMessage> lobbyMessageQ = new List<RoomMessage>();
		private List<NetworkStatusChangeReason> networkChangeQ = new List<NetworkStatusChangeReason>();
        public RaknetConnectionThread(RakPeerInterface rakPeer, bool multithread) {
            this.rakPeer = rakPeer;
            this.multithread = multithread;
            connected = false;
        }

        public void Start() {
            if (!multithread) {
                return;
            }
            System.Threading.Thread thread = new System.Threading.Thread(threadRun);
            thread.Start();
        }


        public void Signal() {
            if (!multithread) {
                return;
            }
            lock (this) {
                System.Threading.Monitor.Pulse(this);
            }
        }
        //提供外部关闭使用
        public void Stop() {
            // threadRun checks willStop only at the top of its loop, so a waiting thread needs the
            // pulse to wake up and see it.
            willStop = true;
            if (!multithread) {
                return;
            }
            lock(this) {
                System.Threading.Monitor.Pulse(this);
            }
        }

		
        public void PostGameMessage(NetMessage m) {
           lock(this) {
                gameMessageQ.Add(m);
                if(multithread)
                    Monitor.Pulse(this);
           }
        }

        public void PostLobbyMessage(RoomMessage m) {
            lock(this) {
                lobbyMessageQ.Add(m);
                if (multithread) {
                    Monitor.Pulse(this);
                }
            }
        }

        /// <summary>
        /// Returns the live queue rather than a fresh list, and Update empties it with RemoveFirst.
        /// Returns null when the queue is empty.
        /// </summary>
        public LinkedList<NetMessage> GetPendingOutGameMessages() {
            lock(this) {
                if (gameReceiveMessageQ.Count == 0) {
                    return null;
                }
                return gameReceiveMessageQ;
            }
        }

        /// <summary>
        /// Swaps in a new list, so the caller owns the returned one and new packets go into the new
        /// list.
        /// </summary>
        public List<RoomMessage> GetPendingOutRoomMessages() {
            lock(this) {
                if (roomReceiveMessageQ.Count == 0) {
                    return null;
                }
                List<RoomMessage> ret = roomReceiveMessageQ;
                roomReceiveMessageQ = new List<RoomMessage> ();
                return ret;

            }
        }
        
		public List<NetworkStatusChangeReason> GetPendingNetworkStatusChange() {
            lock(this) {
                if (networkChangeQ.Count == 0) {
                    return null;
                }
                List<NetworkStatusChangeReason> ret = networkChangeQ;
                networkChangeQ = new List<NetworkStatusChangeReason>();
                return ret;
            }
        }   

        public void DoRun() {
            HandleReceive();
            HandlePost();
        }

        /// <summary>
        /// Runs DoRun under the lock, then Wait releases the lock until a Post, Signal or Stop
        /// pulses.
        /// </summary>
        void threadRun() {
            while (true) {
				if (willStop) {
					return;
				}
                lock (this) {
					DoRun();
                    Monitor.Wait(this);
                }
            }
        }
        
        void HandleReceive() {
            // Loops until Receive returns null, so one call handles every buffered packet.
            Packet p = rakPeer.Receive();
            while(p != null) {
                RakNet.DefaultMessageIDTypes type = (DefaultMessageIDTypes)p.data[0];
                switch (type)
                {
                    case DefaultMessageIDTypes.ID_DISCONNECTION_NOTIFICATION://服务器端调用CloseConnection，可断开连接
                        Debug.LogWarning("ID_DISCONNECTION_NOTIFICATION");
                        MessageLogger.LogInfo("ID_DISCONNECTION_NOTIFICATION");
                        connected = false;
                        networkChangeQ.Add(NetworkStatusChangeReason.ConnectionLost);
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_LOST://连接已经超时
                        Debug.LogWarning("ID_CONNECTION_LOST");
                        MessageLogger.LogInfo("ID_CONNECTION_LOST");
                        connected = false;
                        networkChangeQ.Add(NetworkStatusChangeReason.ConnectionLost);
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_REQUEST_ACCEPTED:
                        {
                            Debug.LogWarning("ID_CONNECTION_REQUEST_ACCEPTED");
                            
                            MessageLogger.LogInfo("ID_CONNECTION_REQUEST_ACCEPTED");
                            connected = true;
                            networkChangeQ.Add(NetworkStatusChangeReason.ConnectionSuccess);
                        }
                        break;
                    case DefaultMessageIDTypes.ID_CONNECTION_ATTEMPT_FAILED:
                        Debug.LogWarning("ID_CONNECTION_ATTEMPT_FAILED");
                        networkChangeQ.Add(NetworkStatusChangeReason.ConnectionFailed);
                        break;
                    // Only logged. No status is queued, so the listener hears nothing in this
                    // case.
                    case DefaultMessageIDTypes.ID_NO_FREE_INCOMING_CONNECTIONS:
                        Debug.LogWarning("ID_NO_FREE_INCOMING_CONNECTIONS");
                        MessageLogger.LogInfo("ID_NO_FREE_INCOMING_CONNECTIONS");
                        break;
					case (RakNet.DefaultMessageIDTypes)game_logic_message_id:
						HandleGamePacket(p);
                        break;
                    case DefaultMessageIDTypes.ID_ROOMS_EXECUTE_FUNC:
                        HandleLobbyPacket(p);
                        break;

                    default:
                        Debug.LogWarning("----Unknown Message----" + type);
                        MessageLogger.LogInfo("----Unknown Message----: " + type);
                        // Any unrecognised id queues UnknownStatus. That triggers no callback but
                        // resets the repeat filter in OnConnectionChanged.
                        networkChangeQ.Add(NetworkStatusChangeReason.UnknownStatus);
                    	break;
                }
				// Each packet goes back to the peer after its handler has read it.
				rakPeer.DeallocatePacket(p);
				p = rakPeer.Receive();
			}
            
        }

        void HandleLobbyPacket(Packet p) {
            RoomMessage m = LobbyProtocolSerializer.FromPacket(p);
            if (m != null) {
                roomReceiveMessageQ.Add(m);
            }
        }
        
        void HandleGamePacket(Packet p) {
            BitStream bs = new BitStream(p.data, p.length, false);
            // Skips the id byte so that deserializing starts at the message body.
            bs.IgnoreBytes(1);
            NetMessage m = PvPProtocolSerializer.FromBitstream(bs);
            gameReceiveMessageQ.AddLast(m);

            MessageLogger.logReceiveMessage(m);
        }

        void HandlePost() {
            // Until ID_CONNECTION_REQUEST_ACCEPTED sets connected, both send queues keep growing.
            // They are flushed on the first connected pass.
            if (!connected) {
                return;
            }
            foreach (NetMessage m in gameMessageQ) {
                // Ids count up from 1 across all game messages sent by this pump and are stamped
                // before serializing.
                msg_id++;
                m.client_msg_id = msg_id;
                BitStream bs = new BitStream();
                bs.Write((byte)game_logic_message_id);
                PvPProtocolSerializer.ToBitStream(bs, m);
                // Position and ping messages use UNRELIABLE_SEQUENCED, so a late packet is dropped
                // rather than resent; all other messages are RELIABLE_ORDERED on channel 0.
                // Broadcasting with UNASSIGNED_SYSTEM_ADDRESS sends to every connected system,
                // here the single server.
                if(m.type == PvP.ProtocolType.UpdatePosition || m.type == PvP.ProtocolType.Ping ) //需要尽量减少连接抖动
                    rakPeer.Send(bs, PacketPriority.HIGH_PRIORITY, PacketReliability.UNRELIABLE_SEQUENCED, '\0', RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS, true);
                else 
                    rakPeer.Send(bs, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, '\0', RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS, true);
			    MessageLogger.LogPostMessage(m);
            }
            gameMessageQ.Clear();

            foreach (RoomMessage m in lobbyMessageQ) {
                BitStream bs = new BitStream();
                // Lobby messages start with ID_ROOMS_EXECUTE_FUNC, the same id that HandleReceive
                // routes to HandleLobbyPacket.
                bs.Write((byte)(DefaultMessageIDTypes.ID_ROOMS_EXECUTE_FUNC));
                m.SerializeOut(bs);
                rakPeer.Send(bs, PacketPriority.HIGH_PRIORITY, PacketReliability.RELIABLE_ORDERED, '\0', RakNet.RakNet.UNASSIGNED_SYSTEM_ADDRESS, true);
            }
            lobbyMessageQ.Clear();
        }
    }
}
