/*
 * Packs five bytes, namely a kind byte fixed at 4, a flags byte, a ushort and an extra byte, into
 * a Pack = 1 struct that is copied straight to or from byte spans. GetCompressionMode and
 * IsLastChunk decode flag bits, and BuildFlags composes them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


[StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
internal readonly struct ChunkHeader5 : IStreamReader2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte kind;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte extra;

	public ChunkHeader5(byte packed, ushort delayTime, byte transparentColorIndex)
	{
		kind = 4;
		flags = packed;
		length = delayTime;
		extra = transparentColorIndex;
	}

	public byte GetKind()
	{
		return kind;
	}

	public byte GetFlags()
	{
		return flags;
	}

	public ushort GetLength()
	{
		return length;
	}

	public byte GetExtra()
	{
		return extra;
	}

	public ExtraState GetCompressionMode()
	{
		// Takes bits 2 to 4 of flags, so flags 0x0A gives (0x0A & 0x1C) >> 2 = 2.
		return (ExtraState)((GetFlags() & 0x1C) >> 2);
	}

	public bool IsLastChunk()
	{
		return (GetFlags() & 1) == 1;
	}

	byte IStreamReader2.ReadByte()
	{
		return 249;
	}

	int IStreamReader2.ReadInt32()
	{
		return 5;
	}

	public int ReadInto(Span<byte> target)
	{
		// Writes all five bytes, with the ushort in the host's byte order, so target must hold at
		// least five bytes.
		Unsafe.As<byte, ChunkHeader5>(ref MemoryMarshal.GetReference(target)) = this;
		return ((IStreamReader2)this).ReadInt32();
	}

	public static ChunkHeader5 Read(ReadOnlySpan<byte> source)
	{
		return MemoryMarshal.Cast<byte, ChunkHeader5>(source)[0];
	}

	public static byte BuildFlags(ExtraState disposalMethod, bool hasTransparentColor, bool hasUserInput)
	{
		byte bits = 0;
		// BuildFlags(2, true, false) gives 0x08 | 0x02 = 0x0A. Only values 0 to 7 fit the three
		// bits that GetCompressionMode reads back.
		bits |= (byte)((int)disposalMethod << 2);
		if (hasTransparentColor)
		{
			bits |= 2;
		}
		if (hasUserInput)
		{
			bits |= 1;
		}
		return bits;
	}
}
