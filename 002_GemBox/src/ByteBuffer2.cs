/*
 * Growable byte list: Append stores the low 8 bits of an int at count, and GetByte reads a stored
 * byte back as a value from 0 to 255.
 */
using System;

internal sealed class ByteBuffer2
{
    internal byte[] data;
    internal int count;

    public ByteBuffer2()
    {
        data = new byte[256];
    }

    public ByteBuffer2(int capacity)
    {
        data = new byte[capacity];
    }

    public void Append(int value)
    {
        // When the array is full, a new array 512 bytes larger is made and only the first count
        // bytes are copied, so a zero-capacity buffer grows to 512 on its first append.
        if (count == data.Length)
        {
            byte[] old = data;
            data = new byte[data.Length + 512];
            Array.Copy(old, 0, data, 0, count);
        }
        data[count++] = (byte)value;
    }

    public void CopyTo(int sourceIndex, int length, byte[] destination, int destinationIndex)
    {
        Array.Copy(data, sourceIndex, destination, destinationIndex, length);
    }

    public int GetCount()
    {
        return count;
    }

    public void Clear()
    {
        // Resets only count; the old bytes and the capacity stay in data.
        count = 0;
    }

    public int GetByte(int index)
    {
        // An index at or past count throws even when data has a byte at that position.
        if (index >= count)
            throw new ArgumentException();
        return data[index] & 255;
    }
}
