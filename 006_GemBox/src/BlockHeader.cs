/*
 * Lays out a seven-byte header (two ushorts, then flags, code and tag bytes) with one-byte
 * packing, so it can be written to and read from byte spans by reinterpreting memory rather than
 * by parsing fields. The flags byte holds an extended marker in its top bit and a three-bit size
 * field in its low bits; GetLength and GetCount both derive their values from that size field.
 * BuildFlags assembles a flags byte from its parts, and Read rejects headers whose derived length
 * exceeds 1020.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable enable

[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
internal readonly struct BlockHeader
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort firstValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort secondValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte code;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte tag;

	#endregion
	#region Constructors

	public BlockHeader(
		ushort a,
		ushort b,
		byte c,
		byte d,
		byte e = 0)
	{
		firstValue = a;
		secondValue = b;
		flags = c;
		code = d;
		tag = e;
	}

	#endregion
	#region Methods

	public ushort GetFirstValue()
	{
		return firstValue;
	}

	public ushort GetSecondValue()
	{
		return secondValue;
	}

	public byte GetFlags()
	{
		return flags;
	}

	public byte GetCode()
	{
		return code;
	}

	public byte GetTag()
	{
		return tag;
	}

	public bool IsExtended()
	{
		// Only bit 7 matters here; for example, flags 0xA3 gives true.
		return (GetFlags() & 0b10000000) >> 7 == 1;
	}

	public int GetLength()
	{
		// The low three bits select a power of two: bits 0 give 2, bits 3 give 2 << 3 = 16, and
		// bits 7 give 256.
		return 2 << (GetFlags() & 0b111);
	}

	public int GetCount()
	{
		// Uses the same three bits as GetLength, so the count runs from 1 to 8; for flags 0xA3 it
		// is 4.
		return (GetFlags() & 0b111) + 1;
	}

	#endregion
	#region Static Methods

	public void WriteTo(Span<byte> a)
	{
		// The write is not bounds-checked, so the span must hold at least seven bytes or memory
		// past its end is overwritten.
		Unsafe.As<byte, BlockHeader>(ref MemoryMarshal.GetReference(a)) = this;
	}

	public static BlockHeader Read(ReadOnlySpan<byte> a)
	{
		// Cast yields a.Length / 7 headers, so indexing [0] throws if the span is shorter than
		// seven bytes.
		var result = MemoryMarshal.Cast<byte, BlockHeader>(a)[0];

		// Max 1020 (255 * 4).
		if (result.GetLength() > 255 * 4)
		{
			throw new jrh($"{ResourceStrings.GetString(-1865273402)}{result.GetLength()}{ResourceStrings.GetString(-1865221059)}");
		}

		return result;
	}

	public static byte BuildFlags(bool a, int b, bool c, int d)
	{
		byte r = 0;

		if (a) r |= 0b10000000;

		// b lands in bits 4 and up; values above 7 reach bit 7 and collide with the extended flag.
		r |= (byte)(b << 4);

		if (c) r |= 0b1000;

		// d is not masked, so only values 0 to 7 stay inside the size field. For example,
		// BuildFlags(true, 2, false, 3) gives 0x80 | 0x20 | 0x03 = 0xA3.
		r |= (byte)d;

		return r;
	}

	#endregion
}
