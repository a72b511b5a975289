/*
 * Wraps one ushort. Read takes it little-endian from the first two bytes of a span. ReadInto
 * writes a 16-byte form: byte 11, then Signature.askj copied into bytes 1–11, then bytes 3 and 1,
 * then the value. It returns 16.
 */
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct IdRecord : IStreamReader
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort value;

	public IdRecord(ushort structure)
	{
		value = structure;
	}

	[SpecialName]
	public byte ReadByte()
	{
		return 255;
	}

	[SpecialName]
	public int ReadInt32()
	{
		return 16;
	}

	public ushort GetValue()
	{
		return value;
	}

	public static IdRecord Read(ReadOnlySpan<byte> span)
	{
		return new IdRecord(BinaryPrimitives.ReadUInt16LittleEndian(span.Slice(0, 2)));
	}

	public int ReadInto(Span<byte> span)
	{
		span[0] = 11;
		Signature.askj().CopyTo(span.Slice(1, 11));
		span[12] = 3;
		span[13] = 1;
		BinaryPrimitives.WriteUInt16LittleEndian(span.Slice(14, 2), GetValue());
		return ReadInt32();
	}
}
