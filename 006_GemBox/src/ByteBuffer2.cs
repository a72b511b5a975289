/*
 * Growable byte buffer: WriteByte appends and enlarges the array by 512 bytes whenever it is full,
 * and count marks the valid bytes that GetByte and GetLength see.
 */
using System;

internal sealed class ByteBuffer2
	{
	internal byte[] buffer;
	internal int count;

	public ByteBuffer2() => buffer = new byte[256];

	public ByteBuffer2(int capacity) => buffer = new byte[capacity];

	public void WriteByte(int value)
		{
		if (count == buffer.Length)
			{
			byte[] old = buffer;

			buffer = new byte[buffer.Length + 512];
			Array.Copy(old, 0, buffer, 0, count);
			}
		// The cast keeps only the low eight bits, so writing 0x1FF stores 0xFF.
		buffer[count++] = (byte)value;
		}

	public void CopyTo(int sourceIndex, int length, byte[] destination, int destinationIndex) => Array.Copy(buffer, sourceIndex, destination, destinationIndex, length);

	public int GetLength() => count;

	public void Reset() => count = 0;

	public int GetByte(int index)
		{
		if (index >= count)
			throw new ArgumentException();

		return buffer[index] & 0xFF;
		}
	}
