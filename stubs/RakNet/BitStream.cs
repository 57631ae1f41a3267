// Stands in for RakNet's BitStream (C# binding): byte-aligned, big-endian; bool is one byte, string is a ushort byte count then UTF-8.
using System;
using System.Buffers.Binary;
using System.Text;

namespace RakNet
{
	public class BitStream
	{
		byte[] buf;
		int used, readPos;

		public BitStream()
		{
			buf = new byte[64];
		}

		/// <summary>
		/// copyData is ignored because the bytes are always copied; with false, RakNet's BitStream
		/// would read the caller's buffer in place.
		/// </summary>
		public BitStream(byte[] data, uint lengthInBytes, bool copyData)
		{
			buf = new byte[Math.Max(lengthInBytes, 1u)];
			Array.Copy(data, buf, lengthInBytes);
			used = (int)lengthInBytes;
		}

		Span<byte> Grow(int n)
		{
			if (used + n > buf.Length)
				Array.Resize(ref buf, Math.Max(buf.Length * 2, used + n));
			used += n;
			return new Span<byte>(buf, used - n, n);
		}

		bool Take(int n, out ReadOnlySpan<byte> s)
		{
			if (readPos + n > used) {
				s = default;
				return false;
			}
			s = new ReadOnlySpan<byte>(buf, readPos, n);
			readPos += n;
			return true;
		}

		public void Write(byte v) { Grow(1)[0] = v; }
		public void Write(bool v) { Write((byte)(v ? 1 : 0)); }
		public void Write(short v) { BinaryPrimitives.WriteInt16BigEndian(Grow(2), v); }
		public void Write(int v) { BinaryPrimitives.WriteInt32BigEndian(Grow(4), v); }
		public void Write(uint v) { BinaryPrimitives.WriteUInt32BigEndian(Grow(4), v); }
		public void Write(long v) { BinaryPrimitives.WriteInt64BigEndian(Grow(8), v); }
		public void Write(float v) { Write(BitConverter.SingleToInt32Bits(v)); }
		public void Write(double v) { Write(BitConverter.DoubleToInt64Bits(v)); }

		public void Write(string v)
		{
			byte[] b = Encoding.UTF8.GetBytes(v ?? string.Empty);
			BinaryPrimitives.WriteUInt16BigEndian(Grow(2), (ushort)b.Length);
			b.CopyTo(Grow(b.Length));
		}

		public bool Read(out byte v)
		{
			ReadOnlySpan<byte> s;
			bool ok = Take(1, out s);
			v = ok ? s[0] : (byte)0;
			return ok;
		}

		public bool Read(out bool v)
		{
			byte b;
			bool ok = Read(out b);
			v = b != 0;
			return ok;
		}

		public bool Read(out short v)
		{
			ReadOnlySpan<byte> s;
			bool ok = Take(2, out s);
			v = ok ? BinaryPrimitives.ReadInt16BigEndian(s) : (short)0;
			return ok;
		}

		public bool Read(out int v)
		{
			ReadOnlySpan<byte> s;
			bool ok = Take(4, out s);
			v = ok ? BinaryPrimitives.ReadInt32BigEndian(s) : 0;
			return ok;
		}

		public bool Read(out uint v)
		{
			ReadOnlySpan<byte> s;
			bool ok = Take(4, out s);
			v = ok ? BinaryPrimitives.ReadUInt32BigEndian(s) : 0;
			return ok;
		}

		public bool Read(out long v)
		{
			ReadOnlySpan<byte> s;
			bool ok = Take(8, out s);
			v = ok ? BinaryPrimitives.ReadInt64BigEndian(s) : 0;
			return ok;
		}

		public bool Read(out float v)
		{
			int i;
			bool ok = Read(out i);
			v = BitConverter.Int32BitsToSingle(i);
			return ok;
		}

		public bool Read(out double v)
		{
			long l;
			bool ok = Read(out l);
			v = BitConverter.Int64BitsToDouble(l);
			return ok;
		}

		public bool Read(out string v)
		{
			ReadOnlySpan<byte> s;
			int start = readPos;
			if (!Take(2, out s) || !Take(BinaryPrimitives.ReadUInt16BigEndian(s), out s)) {
				readPos = start;
				v = string.Empty;
				return false;
			}
			v = Encoding.UTF8.GetString(s);
			return true;
		}

		public bool Serialize(bool writeToBitstream, ref byte v)
		{
			if (!writeToBitstream)
				return Read(out v);
			Write(v);
			return true;
		}

		public void IgnoreBytes(uint numberOfBytes) { readPos = (int)Math.Min((long)used, readPos + (long)numberOfBytes); }
		/// <summary>
		/// Always a multiple of 8 here, since every read and write moves whole bytes; RakNet's
		/// bit-packed stream can stop partway through a byte.
		/// </summary>
		public uint GetNumberOfUnreadBits() { return (uint)(used - readPos) * 8; }
		public uint GetNumberOfBytesUsed() { return (uint)used; }
		public void Reset() { used = readPos = 0; }

		public byte[] GetData()
		{
			byte[] d = new byte[used];
			Array.Copy(buf, d, used);
			return d;
		}
	}
}
