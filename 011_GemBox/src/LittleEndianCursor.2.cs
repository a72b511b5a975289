/*
 * Reads and writes a 32-bit integer in little-endian order at a movable offset in a shared byte
 * array. Advance and Retreat move one 4-byte step. Copies of the struct keep their own offset but
 * share the same array.
 */
using System.Diagnostics;
using System.Globalization;

internal struct LittleEndianCursor : ICursorState
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int offset;

	internal LittleEndianCursor(byte[] a, int b = 0)
	{
		buffer = a;
		offset = b;
	}

	public int Value
	{
		get
		{
			// Byte offset is the lowest, so bytes 01 00 00 00 read as 1. The setter stores bytes
			// in the same order.
			return (buffer[offset + 3] << 24) | (buffer[offset + 2] << 16) | (buffer[offset + 1] << 8) | buffer[offset];
		}
		set
		{
			buffer[offset + 3] = (byte)(value >> 24);
			buffer[offset + 2] = (byte)(value >> 16);
			buffer[offset + 1] = (byte)(value >> 8);
			buffer[offset] = (byte)value;
		}
	}

	public void Advance()
	{
		offset += 4;
	}

	public void Retreat()
	{
		offset -= 4;
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1060794102), Value, BitOps2.aokj(buffer[offset + 3], 8) + StringTable.bvwc(-1060646714) + BitOps2.aokj(buffer[offset + 2], 8) + StringTable.bvwc(-1060646714) + BitOps2.aokj(buffer[offset + 1], 8) + StringTable.bvwc(-1060646714) + BitOps2.aokj(buffer[offset], 8));
	}
}
