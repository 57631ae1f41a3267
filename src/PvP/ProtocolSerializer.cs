/*
 * Converts PvP network messages to and from RakNet bit streams and JSON. ToBitStream writes an
 * Int32 type tag and then hands the message to a per-class writer. That writer first emits the
 * inherited NetMessage fields, then the SkillOutputMessageBase fields for skill outputs, and then
 * the class's own fields. FromBitstream reads the tag, creates the matching class and fills it
 * through readers that mirror the writers, while primitive overloads make the actual BitStream
 * calls. Arrays travel as an Int32 count followed by their elements, and the count is checked
 * against the unread bits on the way in. Writers and readers must list fields in the same order,
 * because nothing on the wire names a field.
 */
using System;

using PvP;

/// <summary>
/// 协议类的序列化处理，此代码是工具自动生成的，请勿编辑
/// </summary>
public class PvPProtocolSerializer
{
	/// <summary>
	/// Enums go on the wire as their Int32 value, and reading back goes through the Int32 reader
	/// and a cast; changing the width here needs the same change in the ProtocolType reader.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, ProtocolType v)
	{
		bs.Write((Int32)v);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, Int32 v)
	{
		bs.Write((Int32)v);
	}
	/// <summary>
	/// Int16 values take 16 bits, half the width of the Int32 overloads, and must be read back with
	/// the Int16 reader or every later field shifts.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, Int16 v)
	{
		bs.Write((Int16)v);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, float v)
	{
		bs.Write((float)v);
	}
	/// <summary>
	/// Strings use the BitStream's own string encoding and are read back by the matching string
	/// Read overload.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, string v)
	{
		bs.Write((string)v);
	}
	/// <summary>
	/// Array layout is an Int32 count, then each element in index order. Example: {5, 7} becomes 2,
	/// 5, 7, three Int32 values or 96 bits.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, Int32[] v)
	{
		// A null array is written as count 0, so the reader returns an empty array rather than
		// null; after a round trip the two cannot be told apart.
		if (v == null)
		{
			bs.Write((Int32)0);
			return;
		}
		bs.Write((Int32)v.Length);
		for (Int32 __i = 0; __i < v.Length; ++__i)
		{
			bs.Write((Int32)v[__i]);
		}
	}
	/// <summary>
	/// Same layout as the Int32 array writer, with 32-bit float elements.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, float[] v)
	{
		if (v == null)
		{
			bs.Write((Int32)0);
			return;
		}
		bs.Write((Int32)v.Length);
		for (Int32 __i = 0; __i < v.Length; ++__i)
		{
			bs.Write((float)v[__i]);
		}
	}
	/// <summary>
	/// Readers take out parameters so they can fill message fields directly, and each consumes
	/// exactly as many bits as its matching writer produced.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, out Int16 v)
	{
		bs.Read(out v);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, out Int32 v)
	{
		bs.Read(out v);
	}
	/// <summary>
	/// Any Int32 is accepted and cast, so a value with no named ProtocolType member passes through
	/// unchanged.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, out ProtocolType v)
	{
		Int32 __temp0;
		PvPProtocolSerializer._ReadFromBitstream(bs, out __temp0);
		v = (PvP.ProtocolType)__temp0;
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, out string v)
	{
		bs.Read(out v);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, out float v)
	{
		bs.Read(out v);
	}
	/// <summary>
	/// Guards array allocation: a negative count, or one whose elements would need more bits than
	/// remain unread, throws FormatException before anything is allocated. The product is taken in
	/// long so large counts cannot wrap: 100000000 Int32s need 3200000000 bits, which is above
	/// Int32.MaxValue and would go negative in int arithmetic.
	/// </summary>
	private static void _CheckArrayLength(RakNet.BitStream bs, Int32 length, Int32 elementBits)
	{
		// Example: a count of 3 Int32s needs 96 bits, so the check throws with 64 unread bits and
		// passes with 96 or more. A count of 0 always passes and yields an empty array.
		if (length < 0 || (long)length * elementBits > (long)bs.GetNumberOfUnreadBits())
		{
			throw new FormatException("array length out of range: " + length);
		}
	}
	/// <summary>
	/// Reads the count, validates it with 32 bits per element, then allocates and fills the array
	/// in order.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, out Int32[] v)
	{
		Int32 __length1;
		bs.Read(out __length1);
		PvPProtocolSerializer._CheckArrayLength(bs, __length1, sizeof(Int32) * 8);
		v = new Int32[__length1];
		for (Int32 __i = 0; __i < __length1; ++__i)
		{
			// Each element is read straight into its slot, and the earlier check ensures enough
			// bits remain for all of them.
			bs.Read(out v[__i]);
		}
	}
	/// <summary>
	/// Float counterpart of the Int32 array reader; sizeof(float) * 8 gives the 32 bits per element
	/// used in the check.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, out float[] v)
	{
		Int32 __length1;
		bs.Read(out __length1);
		PvPProtocolSerializer._CheckArrayLength(bs, __length1, sizeof(float) * 8);
		v = new float[__length1];
		for (Int32 __i = 0; __i < __length1; ++__i)
		{
			bs.Read(out v[__i]);
		}
	}
	/// <summary>
	/// PlayerProfile has no type tag and no base part, and its fields are written in a fixed order
	/// that the PlayerProfile reader repeats exactly.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.PlayerProfile v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, v.name);
		PvPProtocolSerializer._WriteToBitstream(bs, v.cardid);
		PvPProtocolSerializer._WriteToBitstream(bs, v.advancedlevel);
		PvPProtocolSerializer._WriteToBitstream(bs, v.level);
		PvPProtocolSerializer._WriteToBitstream(bs, v.speedbuffmax);
		PvPProtocolSerializer._WriteToBitstream(bs, v.equip);
		PvPProtocolSerializer._WriteToBitstream(bs, v.initiativeskills);
		PvPProtocolSerializer._WriteToBitstream(bs, v.initiativeskilllevels);
		PvPProtocolSerializer._WriteToBitstream(bs, v.passiveskills);
		PvPProtocolSerializer._WriteToBitstream(bs, v.passiveskilllevels);
	}
	/// <summary>
	/// PlayerPosition is written field by field, and UpdatePositionMessage embeds it after its time
	/// field.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.PlayerPosition v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, v.id);
		PvPProtocolSerializer._WriteToBitstream(bs, v.x);
		PvPProtocolSerializer._WriteToBitstream(bs, v.y);
		PvPProtocolSerializer._WriteToBitstream(bs, v.xspeed);
		PvPProtocolSerializer._WriteToBitstream(bs, v.yspeed);
		PvPProtocolSerializer._WriteToBitstream(bs, v.hp);
	}
	/// <summary>
	/// Common header written ahead of every message body. ToBitStream has already written the type
	/// as a tag, so the type value appears twice in each encoded message.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.NetMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, v.id);
		PvPProtocolSerializer._WriteToBitstream(bs, v.type);
		PvPProtocolSerializer._WriteToBitstream(bs, v.gamePast);
		PvPProtocolSerializer._WriteToBitstream(bs, v.client_msg_id);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.GameLoadedMessage v)
	{
		// The cast makes C# choose the NetMessage overload; without it, overload resolution would
		// pick this same method and recurse endlessly.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		// The nested profile is written inline with no presence marker, so it must be non-null
		// because its fields are read directly, and the reader always expects one.
		PvPProtocolSerializer._WriteToBitstream(bs, v.profile);
		PvPProtocolSerializer._WriteToBitstream(bs, v.gameId);
		PvPProtocolSerializer._WriteToBitstream(bs, v.index);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.UpdateProfileMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.profile);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.StartGameMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.maxDistance);
		PvPProtocolSerializer._WriteToBitstream(bs, v.unique_id);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.FinishGameMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.result);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.GameWillFinishMessage v)
	{
		// GameWillFinish carries nothing beyond the common header.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.TouchEndMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.player);
		PvPProtocolSerializer._WriteToBitstream(bs, v.rank);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.UpdatePositionMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.time);
		// player must be non-null, since the PlayerPosition writer reads its fields directly.
		PvPProtocolSerializer._WriteToBitstream(bs, v.player);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillCastInMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.index);
		PvPProtocolSerializer._WriteToBitstream(bs, v.quick);
		PvPProtocolSerializer._WriteToBitstream(bs, v.logid);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillHackUseInMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.skill);
		PvPProtocolSerializer._WriteToBitstream(bs, v.param1);
		PvPProtocolSerializer._WriteToBitstream(bs, v.param2);
		PvPProtocolSerializer._WriteToBitstream(bs, v.param3);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillSilenceInMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.delay);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillImmuneInMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.delay);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.PlayerDeadInMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.delay);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.HackOutputSyncStateMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.state);
		PvPProtocolSerializer._WriteToBitstream(bs, v.delay);
	}
	/// <summary>
	/// Shared part of all five skill output messages: the header, then caster, index, targets,
	/// reason and logid. Each skill output writer below calls this before writing its own fields.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillOutputMessageBase v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.caster);
		PvPProtocolSerializer._WriteToBitstream(bs, v.index);
		PvPProtocolSerializer._WriteToBitstream(bs, v.targets);
		PvPProtocolSerializer._WriteToBitstream(bs, v.reason);
		PvPProtocolSerializer._WriteToBitstream(bs, v.logid);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillPrepareOutputMessage v)
	{
		// Casting to SkillOutputMessageBase picks the shared writer, which writes the NetMessage
		// header itself, so the body has three layers in order.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.SkillOutputMessageBase)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.successful);
		PvPProtocolSerializer._WriteToBitstream(bs, v.traceTargets);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillCancelOutputMessage v)
	{
		// SkillCancelOutput adds no fields, so its body is exactly the shared skill output part.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.SkillOutputMessageBase)v);
	}
	/// <summary>
	/// SkillUseOutput appends hits, values and traceTargets after the shared part, and the reader
	/// expects exactly this order.
	/// </summary>
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillUseOutputMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.SkillOutputMessageBase)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.hits);
		PvPProtocolSerializer._WriteToBitstream(bs, v.values);
		PvPProtocolSerializer._WriteToBitstream(bs, v.traceTargets);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.SkillTargetChangeOutputMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.SkillOutputMessageBase)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.traceTargets);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.PassiveSkillOutputMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.SkillOutputMessageBase)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.skills);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.TransformRespondMessage v)
	{
		// TransformRespond carries only the common header.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.PingMessage v)
	{
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
		PvPProtocolSerializer._WriteToBitstream(bs, v.timestamp);
	}
	private static void _WriteToBitstream(RakNet.BitStream bs, PvP.NotifyDisconnectMessage v)
	{
		// NotifyDisconnect carries only the common header.
		PvPProtocolSerializer._WriteToBitstream(bs, (PvP.NetMessage)v);
	}
	/// <summary>
	/// Entry point for binary encoding. The leading Int32 is the tag that FromBitstream switches
	/// on, and the body follows it. m.type must match m's runtime class, or the cast in the chosen
	/// case throws InvalidCastException. A type with no case here leaves only the tag in the
	/// stream.
	/// </summary>
	public static void ToBitStream(RakNet.BitStream bs, PvP.NetMessage m)
	{
		bs.Write((int)m.type);
		switch (m.type)
		{
			case ProtocolType.GameLoaded:
			{
				// Casting to the concrete class selects the class-specific writer at compile time;
				// passing m directly would reach only the NetMessage header writer.
				PvP.GameLoadedMessage v___1 = (PvP.GameLoadedMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.UpdateProfile:
			{
				PvP.UpdateProfileMessage v___1 = (PvP.UpdateProfileMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.StartGame:
			{
				PvP.StartGameMessage v___1 = (PvP.StartGameMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.FinishGame:
			{
				PvP.FinishGameMessage v___1 = (PvP.FinishGameMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.GameWillFinish:
			{
				PvP.GameWillFinishMessage v___1 = (PvP.GameWillFinishMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.TouchEnd:
			{
				PvP.TouchEndMessage v___1 = (PvP.TouchEndMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.UpdatePosition:
			{
				PvP.UpdatePositionMessage v___1 = (PvP.UpdatePositionMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillCastIn:
			{
				PvP.SkillCastInMessage v___1 = (PvP.SkillCastInMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillHackUseIn:
			{
				PvP.SkillHackUseInMessage v___1 = (PvP.SkillHackUseInMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillSilenceIn:
			{
				PvP.SkillSilenceInMessage v___1 = (PvP.SkillSilenceInMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillImmuneIn:
			{
				PvP.SkillImmuneInMessage v___1 = (PvP.SkillImmuneInMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.PlayerDeadIn:
			{
				PvP.PlayerDeadInMessage v___1 = (PvP.PlayerDeadInMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.HackOutputSyncState:
			{
				PvP.HackOutputSyncStateMessage v___1 = (PvP.HackOutputSyncStateMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillPrepareOutput:
			{
				PvP.SkillPrepareOutputMessage v___1 = (PvP.SkillPrepareOutputMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillCancelOutput:
			{
				PvP.SkillCancelOutputMessage v___1 = (PvP.SkillCancelOutputMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillUseOutput:
			{
				PvP.SkillUseOutputMessage v___1 = (PvP.SkillUseOutputMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.SkillTargetChangeOutput:
			{
				PvP.SkillTargetChangeOutputMessage v___1 = (PvP.SkillTargetChangeOutputMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.PassiveSkillOutput:
			{
				PvP.PassiveSkillOutputMessage v___1 = (PvP.PassiveSkillOutputMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.TransformRespond:
			{
				PvP.TransformRespondMessage v___1 = (PvP.TransformRespondMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.Ping:
			{
				PvP.PingMessage v___1 = (PvP.PingMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
			case ProtocolType.NotifyDisconnect:
			{
				PvP.NotifyDisconnectMessage v___1 = (PvP.NotifyDisconnectMessage)m;
				PvPProtocolSerializer._WriteToBitstream(bs, v___1);
				break;
			}
		}
	}
	/// <summary>
	/// Class readers fill an existing object instead of returning one, so the caller decides
	/// whether it is new or reused. Field order mirrors the PlayerProfile writer.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.PlayerProfile v)
	{
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.name);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.cardid);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.advancedlevel);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.level);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.speedbuffmax);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.equip);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.initiativeskills);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.initiativeskilllevels);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.passiveskills);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.passiveskilllevels);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.PlayerPosition v)
	{
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.id);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.x);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.y);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.xspeed);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.yspeed);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.hp);
	}
	/// <summary>
	/// Reads the common header and sets v.type from the second copy of the type in the stream; for
	/// streams built by ToBitStream, that copy equals the tag already consumed.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.NetMessage v)
	{
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.id);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.type);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.gamePast);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.client_msg_id);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.GameLoadedMessage v)
	{
		// The upcast to NetMessage selects the header reader; reading through v directly would
		// resolve to this method again.
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		// The nested profile is created only when missing, so an object that already holds one
		// gets it refilled in place.
		if (v.profile == null)
		{
			v.profile = new PvP.PlayerProfile();
		}
		PvPProtocolSerializer._ReadFromBitstream(bs, v.profile);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.gameId);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.index);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.UpdateProfileMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		if (v.profile == null)
		{
			v.profile = new PvP.PlayerProfile();
		}
		PvPProtocolSerializer._ReadFromBitstream(bs, v.profile);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.StartGameMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.maxDistance);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.unique_id);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.FinishGameMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.result);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.GameWillFinishMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.TouchEndMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.player);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.rank);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.UpdatePositionMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.time);
		// An existing PlayerPosition is kept, so an UpdatePositionMessage obtained from the pool
		// in FromBitstream has its player object overwritten rather than replaced.
		if (v.player == null)
		{
			v.player = new PvP.PlayerPosition();
		}
		PvPProtocolSerializer._ReadFromBitstream(bs, v.player);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillCastInMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.index);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.quick);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.logid);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillHackUseInMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.skill);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.param1);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.param2);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.param3);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillSilenceInMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.delay);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillImmuneInMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.delay);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.PlayerDeadInMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.delay);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.HackOutputSyncStateMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.state);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.delay);
	}
	/// <summary>
	/// Shared reader for skill output messages. Its order must match the shared writer, and the
	/// arrays it reads are length-checked.
	/// </summary>
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillOutputMessageBase v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.caster);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.index);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.targets);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.reason);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.logid);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillPrepareOutputMessage v)
	{
		// Upcast to SkillOutputMessageBase so the shared reader runs first; that reader itself
		// reads the NetMessage header.
		PvP.SkillOutputMessageBase v___0 = (PvP.SkillOutputMessageBase)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.successful);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.traceTargets);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillCancelOutputMessage v)
	{
		PvP.SkillOutputMessageBase v___0 = (PvP.SkillOutputMessageBase)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillUseOutputMessage v)
	{
		PvP.SkillOutputMessageBase v___0 = (PvP.SkillOutputMessageBase)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.hits);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.values);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.traceTargets);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.SkillTargetChangeOutputMessage v)
	{
		PvP.SkillOutputMessageBase v___0 = (PvP.SkillOutputMessageBase)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.traceTargets);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.PassiveSkillOutputMessage v)
	{
		PvP.SkillOutputMessageBase v___0 = (PvP.SkillOutputMessageBase)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.skills);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.TransformRespondMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.PingMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
		PvPProtocolSerializer._ReadFromBitstream(bs, out v.timestamp);
	}
	private static void _ReadFromBitstream(RakNet.BitStream bs, PvP.NotifyDisconnectMessage v)
	{
		PvP.NetMessage v___0 = (PvP.NetMessage)v;
		PvPProtocolSerializer._ReadFromBitstream(bs, v___0);
	}
	/// <summary>
	/// Decodes one message by reading the Int32 tag, creating the matching class and filling it. A
	/// tag with no case returns null after consuming only the tag's 32 bits, which leaves the body
	/// unread. Array counts that exceed the remaining data raise FormatException from the length
	/// check.
	/// </summary>
	public static PvP.NetMessage FromBitstream(RakNet.BitStream bs)
	{
		Int32 __type;
		bs.Read(out __type);
		switch ((PvP.ProtocolType)__type)
		{
			case ProtocolType.GameLoaded:
			{
				PvP.GameLoadedMessage v___1 = new PvP.GameLoadedMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.UpdateProfile:
			{
				PvP.UpdateProfileMessage v___1 = new PvP.UpdateProfileMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.StartGame:
			{
				PvP.StartGameMessage v___1 = new PvP.StartGameMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.FinishGame:
			{
				PvP.FinishGameMessage v___1 = new PvP.FinishGameMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.GameWillFinish:
			{
				PvP.GameWillFinishMessage v___1 = new PvP.GameWillFinishMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.TouchEnd:
			{
				PvP.TouchEndMessage v___1 = new PvP.TouchEndMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.UpdatePosition:
			{
				// This case takes its instance from UpdatePositionMessage.pool.Get() instead of a
				// constructor. The reader writes every encoded field, including the nested player,
				// into whatever instance that returns.
				PvP.UpdatePositionMessage v___1 = PvP.UpdatePositionMessage.pool.Get();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillCastIn:
			{
				PvP.SkillCastInMessage v___1 = new PvP.SkillCastInMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillHackUseIn:
			{
				PvP.SkillHackUseInMessage v___1 = new PvP.SkillHackUseInMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillSilenceIn:
			{
				PvP.SkillSilenceInMessage v___1 = new PvP.SkillSilenceInMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillImmuneIn:
			{
				PvP.SkillImmuneInMessage v___1 = new PvP.SkillImmuneInMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.PlayerDeadIn:
			{
				PvP.PlayerDeadInMessage v___1 = new PvP.PlayerDeadInMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.HackOutputSyncState:
			{
				PvP.HackOutputSyncStateMessage v___1 = new PvP.HackOutputSyncStateMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillPrepareOutput:
			{
				PvP.SkillPrepareOutputMessage v___1 = new PvP.SkillPrepareOutputMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillCancelOutput:
			{
				PvP.SkillCancelOutputMessage v___1 = new PvP.SkillCancelOutputMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillUseOutput:
			{
				PvP.SkillUseOutputMessage v___1 = new PvP.SkillUseOutputMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.SkillTargetChangeOutput:
			{
				PvP.SkillTargetChangeOutputMessage v___1 = new PvP.SkillTargetChangeOutputMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.PassiveSkillOutput:
			{
				PvP.PassiveSkillOutputMessage v___1 = new PvP.PassiveSkillOutputMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.TransformRespond:
			{
				PvP.TransformRespondMessage v___1 = new PvP.TransformRespondMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.Ping:
			{
				PvP.PingMessage v___1 = new PvP.PingMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
			case ProtocolType.NotifyDisconnect:
			{
				PvP.NotifyDisconnectMessage v___1 = new PvP.NotifyDisconnectMessage();
				PvPProtocolSerializer._ReadFromBitstream(bs, v___1);
				return v___1;
			}
		}
		// Reached only for a tag with no case, so callers get null here.
		return null;
	}
	/// <summary>
	/// JSON decoding path in which type picks the concrete class JsonFx deserializes into.
	/// UpdatePosition messages decoded this way are newly created by the deserializer, not taken
	/// from the pool.
	/// </summary>
	public static PvP.NetMessage FromJson(PvP.ProtocolType type, string json)
	{
		PvP.NetMessage m = null;
		switch (type)
		{
			case ProtocolType.GameLoaded:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.GameLoadedMessage>(json);
				break;
			case ProtocolType.UpdateProfile:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.UpdateProfileMessage>(json);
				break;
			case ProtocolType.StartGame:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.StartGameMessage>(json);
				break;
			case ProtocolType.FinishGame:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.FinishGameMessage>(json);
				break;
			case ProtocolType.GameWillFinish:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.GameWillFinishMessage>(json);
				break;
			case ProtocolType.TouchEnd:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.TouchEndMessage>(json);
				break;
			case ProtocolType.UpdatePosition:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.UpdatePositionMessage>(json);
				break;
			case ProtocolType.SkillCastIn:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillCastInMessage>(json);
				break;
			case ProtocolType.SkillHackUseIn:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillHackUseInMessage>(json);
				break;
			case ProtocolType.SkillSilenceIn:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillSilenceInMessage>(json);
				break;
			case ProtocolType.SkillImmuneIn:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillImmuneInMessage>(json);
				break;
			case ProtocolType.PlayerDeadIn:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.PlayerDeadInMessage>(json);
				break;
			case ProtocolType.HackOutputSyncState:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.HackOutputSyncStateMessage>(json);
				break;
			case ProtocolType.SkillPrepareOutput:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillPrepareOutputMessage>(json);
				break;
			case ProtocolType.SkillCancelOutput:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillCancelOutputMessage>(json);
				break;
			case ProtocolType.SkillUseOutput:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillUseOutputMessage>(json);
				break;
			case ProtocolType.SkillTargetChangeOutput:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.SkillTargetChangeOutputMessage>(json);
				break;
			case ProtocolType.PassiveSkillOutput:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.PassiveSkillOutputMessage>(json);
				break;
			case ProtocolType.TransformRespond:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.TransformRespondMessage>(json);
				break;
			case ProtocolType.Ping:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.PingMessage>(json);
				break;
			case ProtocolType.NotifyDisconnect:
				m = (PvP.NetMessage)JsonFx.Json.JsonReader.Deserialize<PvP.NotifyDisconnectMessage>(json);
				break;
		}
		m.type = type; //这行代码确保从Json序列化出来的type和传入的type是一致的
		return m;
	}
	/// <summary>
	/// Serializes the message object with JsonFx's JsonWriter, and FromJson needs the type passed
	/// separately to decode the result.
	/// </summary>
	public static string ToJson(PvP.NetMessage m)
	{
		return JsonFx.Json.JsonWriter.Serialize(m);
	}
}
