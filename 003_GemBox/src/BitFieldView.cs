/*
 * Reads and writes four packed bit fields inside consecutive two-byte records of a shared byte
 * array, addressed relative to a movable offset. Advance steps to the next record, and every
 * accessor works on the caller's array directly.
 */
using System.Diagnostics;
using System.Globalization;

internal struct BitFieldView
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	internal BitFieldView(byte[] buffer, int offset)
	{
		this.buffer = buffer;
		this.offset = offset;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte this[int i]
	{
		get
		{
			return this.buffer[this.offset + i];
		}
		set
		{
			this.buffer[this.offset + i] = value;
		}
	}

	/// <summary>
	/// Assembles a little-endian 16-bit word in which the byte at index is the low half.
	/// </summary>
	private int ReadWord(int index)
	{
		return (this[index + 1] << 8) | this[index];
	}

	private void WriteWord(int index, int value)
	{
		this[index] = (byte)value;
		this[index + 1] = (byte)(value >> 8);
	}

	public int GetFormat()
	{
		return this[0] & 0b_1_1111;
	}

	/// <summary>
	/// Setters OR the value in without masking it, so it must fit its field: five bits for format,
	/// length and count, one bit for the flag.
	/// </summary>
	public void SetFormat(int value)
	{
		this[0] = (byte)((this[0] & 0b_1110_0000) | value);
	}

	public int GetLength()
	{
		// Length sits in bits 5 to 9 of the word and straddles both bytes. Bytes 0x23, 0x01 give
		// word 0x0123 = 291, so format 3 and length 291 >> 5 = 9.
		return (this.ReadWord(0) >> 5) & 0b_1_1111;
	}

	public void SetLength(int value)
	{
		this.WriteWord(0, this.ReadWord(0) & 0b_1111_1100_0001_1111 | (value << 5));
	}

	public int GetCount()
	{
		return (this[1] >> 2) & 0b_1_1111;
	}

	public void SetCount(int value)
	{
		this[1] = (byte)((this[1] & 0b_1000_0011) | (value << 2));
	}

	public int GetFlag()
	{
		return (this[1] >> 7) & 0b_1;
	}

	public void SetFlag(int value)
	{
		this[1] = (byte)((this[1] & 0b_0111_1111) | (value << 7));
	}

	public void Advance()
	{
		this.offset += 2;
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535358220),
			this.GetFormat(), this.GetLength(), this.GetCount(), this.GetFlag(),
			BinaryFormatter.ToBinaryPadded(GetFormat(), 5), BinaryFormatter.ToBinaryPadded(GetLength(), 5), BinaryFormatter.ToBinaryPadded(GetCount(), 5), GetFlag());
	}
}
