/*
 * Reads bytes, big-endian 16-bit integers and 16.16 fixed-point numbers from a span, advancing a
 * position after each read. As a ref struct, it can live only on the stack.
 */
using System;

internal ref struct SpanByteReader
{
	readonly ReadOnlySpan<byte> data;

	public SpanByteReader(ReadOnlySpan<byte> data)
	{
		this.data = data;
		SetPosition(0);
	}

	public int GetLength()
	{
		return data.Length;
	}

	public readonly int GetPosition()
	{
		return position;
	}

	public void SetPosition(int value)
	{
		position = value;
	}

	public bool IsNotAtEnd()
	{
		// The unsigned cast makes a negative position count as being at the end.
		return (uint) GetPosition() < data.Length;
	}

	public byte ReadByte()
	{
		var current = GetPosition();
		SetPosition(current + 1);
		return data[current];
	}

	public int ReadShort()
	{
		var low = data[GetPosition() + 1];
		var high = data[GetPosition()];

		SetPosition(GetPosition() + 2);
		// Bytes FF FE give 0xFFFE, which the cast to short turns into -2, then widens to int.
		return (short) (high << 8 | low);
	}

	/// <summary>
	/// Signed 16.16 fixed point: 00 01 80 00 gives 1 + 0x8000 as an unsigned fraction, which is 1 + 0.5 =
	/// 1.5.
	/// </summary>
	public float ReadFixedPoint()
	{
		var fractionLow = data[GetPosition() + 3];
		var fractionHigh = data[GetPosition() + 2];
		var integerLow = data[GetPosition() + 1];
		var integerHigh = data[GetPosition() + 0];

		SetPosition(GetPosition() + 4);

		// The integer half is signed and the fraction is not, so FF FF 80 00 gives -1 + 0.5 =
		// -0.5.
		var integerPart = (short) (integerHigh << 8 | integerLow);
		var fractionPart = (ushort) (fractionHigh << 8 | fractionLow) / 65536.0f;

		return integerPart + fractionPart;
	}

	int position;
}
