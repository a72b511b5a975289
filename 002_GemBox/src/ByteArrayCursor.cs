/*
 * Reads and writes 32-bit little-endian integers at a movable offset in a byte array, and steps
 * one 4-byte word forward or back. It also formats the current word for display. As a struct, a
 * copy shares the array but keeps its own offset.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

internal struct ByteArrayCursor : IBitCursor
{
	readonly byte[] bytes;
	int offset;

	internal ByteArrayCursor(byte[] bytes, int offset = 0)
	{
		this.bytes = bytes;
		this.offset = offset;
	}

	[SpecialName]
	public int ReadInt32()
	{
		// Byte offset+0 is the least significant, so bytes 01 00 00 00 read as 1; the only bounds
		// check is the array's own.
		return (bytes[offset + 3] << 24) | (bytes[offset + 2] << 16) | (bytes[offset + 1] << 8) | (bytes[offset + 0]);
	}

	[SpecialName]
	public void WriteInt32(int value)
	{
		bytes[offset + 3] = (byte) (value >> 24);
		bytes[offset + 2] = (byte) (value >> 16);
		bytes[offset + 1] = (byte) (value >> 8);
		bytes[offset + 0] = (byte) (value >> 0);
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
		// The bytes are shown most significant first, each as eight binary digits.
		return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), ReadInt32(), BinaryFormat.ToBinaryString(bytes[offset + 3], 8) + ResourceStrings.ResolveString(1898377685) +
		                                                                                                  BinaryFormat.ToBinaryString(bytes[offset + 2], 8) + ResourceStrings.ResolveString(1898377685) +
		                                                                                                  BinaryFormat.ToBinaryString(bytes[offset + 1], 8) + ResourceStrings.ResolveString(1898377685) +
		                                                                                                  BinaryFormat.ToBinaryString(bytes[offset + 0], 8));
	}
}
