/*
 * Forwards each posted game message to sendAction and each received one to receiveAction. A call
 * with no callback attached does nothing, and Clear detaches both.
 */
using UnityEngine;

public class GameMessageBridge
{
	public System.Action<PvP.NetMessage> sendAction;
	public System.Action<PvP.NetMessage> receiveAction;

	public void Clear()
	{
		this.sendAction = null;
		this.receiveAction = null;
	}
	
	public void PostMessage(PvP.NetMessage m)
	{
		if (sendAction != null)
		{
			sendAction(m);
		}
	}
	
	public void OnMessageReceive(PvP.NetMessage m)
	{
		if (receiveAction != null)
		{
			receiveAction(m);
		}
	}
}
