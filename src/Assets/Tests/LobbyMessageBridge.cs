/*
 * Relays lobby room messages: posts go to sendAction and incoming ones to receiveAction. A call is
 * ignored while its callback is unset, and Clear unsets both.
 */
using UnityEngine;

public class LobbyMessageBridge
{
	public System.Action<Lobby.RoomMessage> sendAction;
	public System.Action<Lobby.RoomMessage> receiveAction;

	public void Clear()
	{
		this.sendAction = null;
		this.receiveAction = null;
	}
	
	public void PostMessage(Lobby.RoomMessage m)
	{
		if (sendAction != null)
		{
			sendAction(m);
		}
	}
	
	public void OnMessageReceive(Lobby.RoomMessage m)
	{
		if (receiveAction != null)
		{
			receiveAction(m);
		}
	}
}
