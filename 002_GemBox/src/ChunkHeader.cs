/*
 * Holds a packed 9-byte header of four 16-bit edge values and a flags byte, and moves it to and
 * from byte spans by reinterpreting memory directly. Pack = 1 keeps the fields contiguous, so the
 * struct maps byte for byte onto its stored form. The flags byte carries single-bit flags in bits
 * 7 and 6, a third bit 5 set only by MakeFlags, and a level exponent in the low three bits.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal readonly struct ChunkHeader
{
	private readonly ushort left;
	private readonly ushort top;
	private readonly ushort right;
	private readonly ushort bottom;
	private readonly byte flags;

	public ChunkHeader(ushort left, ushort top, ushort right, ushort bottom, byte flags)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		this.flags = flags;
	}

	public ushort GetLeft()
	{
		return left;
	}

	public ushort GetTop()
	{
		return top;
	}

	public ushort GetRight()
	{
		return right;
	}

	public ushort GetBottom()
	{
		return bottom;
	}

	public byte GetFlags()
	{
		return flags;
	}

	public bool IsFlagA()
	{
		return (GetFlags() & 128) >> 7 == 1;
	}

	public int GetLevelCount()
	{
		// The low three bits n give 2 << n; e.g. bits 011 (3) yield 16, so the range is 2 to 256.
		return 2 << (GetFlags() & 7);
	}

	public bool IsFlagB()
	{
		return (GetFlags() & 64) >> 6 == 1;
	}

	public void WriteTo(Span<byte> destination)
	{
		destination[0] = 44;
		// Byte 0 holds the marker 44 and the nine header bytes follow in memory order, so
		// destination needs at least 10 bytes and field byte order follows the machine's
		// endianness.
		Unsafe.As<byte, ChunkHeader>(ref MemoryMarshal.GetReference(destination.Slice(1))) = this;
	}

	public static ChunkHeader Read(ReadOnlySpan<byte> source)
	{
		// source must begin at the first field, not the marker; with fewer than nine bytes the
		// cast yields an empty span and indexing throws.
		return MemoryMarshal.Cast<byte, ChunkHeader>(source)[0];
	}

	public static byte MakeFlags(bool flagA, bool flagB, bool flagC, int levelBits)
	{
		byte result = 0;
		if (flagA)
			result |= 128;
		if (flagB)
			result |= 64;
		if (flagC)
			result |= 32;
		result |= (byte)levelBits;
		return result;
	}
}
