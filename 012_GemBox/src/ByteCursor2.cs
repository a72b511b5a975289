/*
 * Struct cursor that reads and writes a little-endian 32-bit integer at an offset in a byte array,
 * and moves that offset by four bytes in either direction.
 */
using System.Diagnostics;
using System.Globalization;

internal struct ByteCursor2 : IBitAccessor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int i;

	internal ByteCursor2(byte[] array, int i = 0)
	{
		this.array = array;
		this.i = i;
	}

	public int Capacity()
	{
		// Combines the four bytes with the least significant byte first, so bytes 78 56 34 12 give
		// 0x12345678. If fewer than four bytes remain past the offset, this throws
		// IndexOutOfRangeException.
		return (this.array[this.i + 3] << 24) | (this.array[this.i + 2] << 16) | (this.array[this.i + 1] << 8) | this.array[this.i];
	}

	public void SetCapacity(int value)
	{
		this.array[this.i + 3] = (byte)(value >> 24);
		this.array[this.i + 2] = (byte)(value >> 16);
		this.array[this.i + 1] = (byte)(value >> 8);
		this.array[this.i] = (byte)value;
	}

	public void Reset()
	{
		// Moves forward four bytes to the next integer. Because this is a struct, only this copy's
		// offset changes.
		this.i += 4;
	}

	public void Flush()
	{
		this.i -= 4;
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "0x{0:X8} (bytes: 0x{1})", this.Capacity(), IndexHelper.ToHex(this.array[this.i + 3], 8) + " 0x" + IndexHelper.ToHex(this.array[this.i + 2], 8) + " 0x" + IndexHelper.ToHex(this.array[this.i + 1], 8) + " 0x" + IndexHelper.ToHex(this.array[this.i], 8));
	}
}
