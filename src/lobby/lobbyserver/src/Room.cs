
/*
 * Lobby room messages carry a ProtocolType that travels as one byte; RoomFunc writes that byte and
 * reads it back through the base class.
 */
namespace Lobby
{
	public class RoomMessage
	{
		public ProtocolType type;
		public RoomMessage(ProtocolType type)
		{
			this.type = type;
		}
		public virtual void SerializeIn(RakNet.BitStream bs)
		{
			byte byTe = 0;
			// Serialize with false reads from the stream instead of writing.
			bs.Serialize(false, ref byTe);
			this.type = (ProtocolType)byTe;
		}
		public virtual void SerializeOut(RakNet.BitStream bs)
		{

		}
	}
	public class RoomFunc : RoomMessage
	{
		public LobbyErrorCode resultCode;
		public RoomFunc(ProtocolType type) : base(type) { }
		public override void SerializeIn(RakNet.BitStream bs)
		{
			base.SerializeIn(bs);
		}
		public override void SerializeOut(RakNet.BitStream bs)
		{
			bs.Write((byte)type);
		}
	}
}
