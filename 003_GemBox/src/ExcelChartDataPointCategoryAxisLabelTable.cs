/*
 * ChannelShuffle reorders the bytes of each four-byte pixel by fixed offsets. BitCursor walks a
 * byte array one bit at a time, from the high bit of each byte down to the low bit.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal readonly struct ChannelShuffle : IPixelTransform, IByteTransform
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte second;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte third;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte fourth;

	/// <summary>
	/// Control byte composed from the four offsets by ShuffleHelper and returned by ReadByte.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte control;

	public ChannelShuffle(byte first, byte second, byte third, byte fourth)
	{
		this.first = first;
		this.second = second;
		this.third = third;
		this.fourth = fourth;
		control = ShuffleHelper.Control.Compose(first, second, third, fourth);
	}

	public byte ReadByte()
	{
		return control;
	}

	/// <summary>
	/// Fills destination bytes from the offsets in reverse order: byte 0 takes the source byte at
	/// the fourth offset, and byte 3 takes the one at the first. With offsets 0, 1, 2, 3 each
	/// pixel's bytes come out reversed. No bounds checks run, so the source length must be a
	/// multiple of 4 and the destination at least as long. Offsets above 3 read past the last
	/// pixel.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Transform(ReadOnlySpan<byte> source, Span<byte> destination)
	{
		ref byte sourceStart = ref MemoryMarshal.GetReference(source);
		ref byte destinationStart = ref MemoryMarshal.GetReference(destination);
		int firstOffset = first;
		int secondOffset = second;
		int thirdOffset = third;
		int fourthOffset = fourth;

		for (int i = 0; i < source.Length; i += 4)
		{
			Unsafe.Add(ref destinationStart, i) = Unsafe.Add(ref sourceStart, fourthOffset + i);
			Unsafe.Add(ref destinationStart, i + 1) = Unsafe.Add(ref sourceStart, thirdOffset + i);
			Unsafe.Add(ref destinationStart, i + 2) = Unsafe.Add(ref sourceStart, secondOffset + i);
			Unsafe.Add(ref destinationStart, i + 3) = Unsafe.Add(ref sourceStart, firstOffset + i);
		}
	}
}

internal struct BitCursor : IBitReader, IBitWriter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int byteIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitIndex;

	internal BitCursor(byte[] data, int byteIndex = 0, int bitIndex = 7)
	{
		this.data = data;
		this.byteIndex = byteIndex;
		this.bitIndex = bitIndex;
	}

	public int Bit()
	{
		return data[byteIndex] >> bitIndex & 1;
	}

	public void SetBit(int value)
	{
		int mask = 1 << bitIndex;
		int current = data[byteIndex] & ~mask;
		if (value != 0)
			current |= mask;

		data[byteIndex] = (byte)current;
	}

	/// <summary>
	/// Fills the rest of the current byte with the given bit and stops at the next byte's high bit;
	/// for example, from bitIndex 2 it sets bits 2, 1 and 0. It does nothing when the cursor is
	/// already aligned.
	/// </summary>
	public void WriteBits(int value)
	{
		while (bitIndex != 7)
		{
			SetBit(value);
			MoveForward();
		}
	}

	public void MoveForward()
	{
		if (bitIndex == 0)
		{
			byteIndex++;
			bitIndex = 7;
			return;
		}

		bitIndex--;
	}

	public void MoveBackward()
	{
		if (bitIndex == 7)
		{
			byteIndex--;
			bitIndex = 0;
			return;
		}

		bitIndex++;
	}

	/// <summary>
	/// Skips to the next byte's high bit unless the cursor is already there.
	/// </summary>
	public void AlignToByte()
	{
		if (bitIndex != 7)
		{
			byteIndex++;
			bitIndex = 7;
		}
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535622446), Bit());
	}
}
