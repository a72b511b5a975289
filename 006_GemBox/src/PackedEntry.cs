/*
 * Reads and writes four bit fields packed into a 4-byte little-endian word at an offset in a
 * shared byte array: three 10-bit fields at bits 0–9, 10–19 and 20–29 and a 2-bit field at bits
 * 30–31. Advance moves to the next word, so one struct can walk a run of entries.
 */
using System.Diagnostics;
using System.Globalization;

internal struct PackedEntry
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] bytes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	internal PackedEntry(byte[] bytes, int offset)
	{
		this.bytes = bytes;
		this.offset = offset;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public byte this[int index]
	{
		get { return this.bytes[this.offset + index]; }
		set { this.bytes[this.offset + index] = value; }
	}

	private int ReadUInt16(int index)
	{
		return this[index + 1] << 8 | this[index];
	}

	private void WriteUInt16(int index, int value)
	{
		this[index] = (byte)value;
		this[index + 1] = (byte)(value >> 8);
	}

	public int GetLowBits()
	{
		// Byte 0 plus the low two bits of byte 1: bytes 0xFF, 0x07 give 1023.
		return (this[1] & 0x3) << 8 | this[0];
	}

	/// <summary>
	/// Setters keep the neighbouring bits through their masks but do not mask the value, so it must
	/// fit the field's width.
	/// </summary>
	public void SetLowBits(int value)
	{
		this[0] = (byte)value;
		this[1] = (byte)(this[1] & 0xFC | value >> 8);
	}

	public int GetMidBits()
	{
		// Bits 2–11 of the 16-bit word at bytes 1–2: byte 1 = 0x07 and byte 2 = 0 give 1.
		return this.ReadUInt16(1) >> 2 & 0x3FF;
	}

	public void SetMidBits(int value)
	{
		this.WriteUInt16(1, this.ReadUInt16(1) & 0xF003 | value << 2);
	}

	public int GetHighBits()
	{
		return this.ReadUInt16(2) >> 4 & 0x3FF;
	}

	public void SetHighBits(int value)
	{
		this.WriteUInt16(2, this.ReadUInt16(2) & 0xC00F | value << 4);
	}

	public int GetTopBits()
	{
		return this[3] >> 6 & 0x3;
	}

	public void SetTopBits(int value)
	{
		this[3] = (byte)(this[3] & 0x3F | value << 6);
	}

	public void Advance()
	{
		this.offset += 4;
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864925379),
			this.GetLowBits(), this.GetMidBits(), this.GetHighBits(), this.GetTopBits(),
			BinaryFormatting.ToBinaryString(this.GetLowBits(), 10),
			BinaryFormatting.ToBinaryString(this.GetMidBits(), 10),
			BinaryFormatting.ToBinaryString(this.GetHighBits(), 10),
			BinaryFormatting.ToBinaryString(this.GetTopBits(), 2));
	}
}
