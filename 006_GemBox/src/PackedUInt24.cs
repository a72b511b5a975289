/*
 * Reads and writes a big-endian 24-bit unsigned value at a movable offset in a shared byte array,
 * stepping three bytes at a time with Advance and Retreat.
 */
using System.Diagnostics;
using System.Globalization;

internal struct PackedUInt24 : IByteCursor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] bytes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	internal PackedUInt24(byte[] bytes, int offset = 0)
	{
		this.bytes = bytes;
		this.offset = offset;
	}

	public int Value
	{
		get
		{
			// Bytes 0x01, 0x02, 0x03 give 66051; results range from 0 to 16777215.
			return this.bytes[this.offset] << 16 | this.bytes[this.offset + 1] << 8 | this.bytes[this.offset + 2];
		}
		set
		{
			// Only the low 24 bits of the value are stored.
			this.bytes[this.offset] = (byte)(value >> 16);
			this.bytes[this.offset + 1] = (byte)(value >> 8);
			this.bytes[this.offset + 2] = (byte)value;
		}
	}

	public void Advance()
	{
		this.offset += 3;
	}

	public void Retreat()
	{
		this.offset -= 3;
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864925323), this.Value,
			BinaryFormatting.ToBinaryString(this.bytes[this.offset + 2], 8) + ResourceStrings.GetString(-1865222804) +
			BinaryFormatting.ToBinaryString(this.bytes[this.offset + 1], 8) + ResourceStrings.GetString(-1865222804) +
			BinaryFormatting.ToBinaryString(this.bytes[this.offset], 8));
	}
}
