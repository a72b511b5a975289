using System;

/// <summary>
/// Reads single bits from a byte source; after a 0xFF byte
/// the top bit of the next byte is skipped.
/// </summary>
internal sealed class BitReader2
{
    /// <summary>
    /// The source of the bytes.
    /// </summary>
    internal ByteSource Source;
    /// <summary>
    /// The current byte.
    /// </summary>
    internal int BitBuffer;
    /// <summary>
    /// Index of the next bit in the current byte.
    /// </summary>
    internal int BitCount = -1;
    /// <summary>
    /// Initialize a new instance of BitReader2
    /// with the given byte source.
    /// </summary>
    public BitReader2(ByteSource source)
    {
        Source = source;
    }
    /// <summary>
    /// Read a single bit.
    /// </summary>
    public int ReadBit()
    {
        // A byte is fetched only once every bit of the current one has been used.
        if (BitCount < 0)
        {
            // After a 0xFF byte the top bit of the next byte is a stuffed bit, so reading starts
            // at bit 6 and that bit is skipped.
            if ((BitBuffer & 255) != 255)
            {
                BitBuffer = Source.ReadByte();
                BitCount = 7;
            }
            else
            {
                BitBuffer = Source.ReadByte();
                BitCount = 6;
            }
        }
        // Returns the bit at BitCount, then moves down; once bit 0 has been read BitCount becomes
        // -1 and the next call fetches a byte.
        return BitBuffer >> BitCount-- & 1;
    }
    /// <summary>
    /// Get whether any data other than padding remains.
    /// </summary>
    public bool HasNonPaddingData()
    {
        if (BitCount < 0 && (BitBuffer & 255) == 255)
        {
            BitBuffer = Source.ReadByte();
            BitCount = 6;
        }
        // The unread low bits are compared with the same number of low bits of the alternating
        // pattern 85; when they differ, real data is left. For example with BitCount 2 the three
        // bits are compared with 85 >> 5, which is 2.
        if (BitCount >= 0 && (BitBuffer & (1 << BitCount + 1) - 1) != 85 >> 7 - BitCount)
        {
            return true;
        }
        if (BitBuffer != -1)
        {
            // When 0xFF was just read with one bit left, the next byte's top bit decides whether
            // data follows.
            if (BitBuffer == 255 && BitCount == 0)
            {
                if ((Source.ReadByte() & 255) >= 128)
                {
                    return true;
                }
            }
            else if (Source.ReadByte() != -1)
            {
                return true;
            }
        }
        return false;
    }
    internal void Reset()
    {
        BitBuffer = 0;
        BitCount = -1;
    }
    /// <summary>
    /// Resets the bit state too, so no bits from the old buffer leak into reading the new one.
    /// </summary>
    internal void SetBuffer(byte[] buffer, int offset, int length)
    {
        Source.SetBuffer(buffer, offset, length);
        BitBuffer = 0;
        BitCount = -1;
    }
}
