/*
 * Forward-only stream wrapper that passes every byte read or written through to the inner stream
 * and folds it into one running CRC-32. Reads and writes update the same state, so checksumming
 * one direction means not mixing in the other, and ResetCrc starts a new run. WriteCrc and
 * VerifyCrc move the finished value as four big-endian bytes on a separate stream, once the data
 * has gone through.
 */
using System.Diagnostics;
using System.IO;

internal sealed class Crc32Stream : UnseekableStreamBase
{
	public Crc32Stream(Stream stream, bool leaveOpen = true) : base(stream, leaveOpen)
	{
		this.ResetCrc();
	}

	/// <summary>
	/// Each entry is byte i shifted right eight times, xoring the constant in whenever the bit
	/// shifted out was 1; the table lets UpdateCrc handle a whole byte per lookup.
	/// </summary>
	private static uint[] BuildCrcTable()
	{
		uint[] table = new uint[256];
		for (int i = 0; i < table.Length; i++)
		{
			uint value = (uint)i;
			for (int j = 0; j < 8; j++)
			{
				if ((value & 1U) != 0U)
				{
					value = 3988292384U ^ (value >> 1);
				}
				else
				{
					value >>= 1;
				}
			}
			table[i] = value;
		}
		return table;
	}

	public void ResetCrc()
	{
		// State starts as all ones; with no bytes fed, GetCrcValue returns all ones xor all ones,
		// which is 0.
		this.crc = uint.MaxValue;
	}

	public uint GetCrcValue()
	{
		return this.crc ^ uint.MaxValue;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		// Only bytesRead bytes, not count, are folded in, so a short read checksums just what
		// arrived.
		int bytesRead = base.Read(buffer, offset, count);
		if (bytesRead > 0)
		{
			this.crc = Crc32Stream.UpdateCrc(this.crc, buffer, offset, bytesRead);
		}
		return bytesRead;
	}

	public override int ReadByte()
	{
		// Goes to the inner stream directly, so base.ReadByte does not run; the -1 end marker is
		// not folded in.
		int value = this.GetBaseStream().ReadByte();
		if (value >= 0)
		{
			this.crc = Crc32Stream.UpdateCrc(this.crc, value);
		}
		return value;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		base.Write(buffer, offset, count);
		// The checksum is updated only after the inner write returns; if that write throws, the
		// state is unchanged.
		this.crc = Crc32Stream.UpdateCrc(this.crc, buffer, offset, count);
	}

	public override void WriteByte(byte value)
	{
		this.GetBaseStream().WriteByte(value);
		this.crc = Crc32Stream.UpdateCrc(this.crc, value);
	}

	public void WriteCrc(Stream output)
	{
		StreamExtensions3.WriteUInt32BigEndian(output, this.GetCrcValue());
	}

	public bool VerifyCrc(Stream input)
	{
		return StreamExtensions3.ReadUInt32BigEndian(input) == this.GetCrcValue();
	}

	internal static uint UpdateCrc(uint crc, byte[] buffer, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Xors the low byte of the state with the data byte, uses that as the table index, and
			// xors in the state shifted right by 8.
			crc = Crc32Stream.CrcTable[(int)((crc ^ buffer[offset + i]) & 255U)] ^ (crc >> 8);
		}
		return crc;
	}

	private static uint UpdateCrc(uint crc, int value)
	{
		return Crc32Stream.CrcTable[(int)(((ulong)crc ^ (ulong)((long)value)) & 255UL)] ^ (crc >> 8);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint crc;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly uint[] CrcTable = Crc32Stream.BuildCrcTable();
}
