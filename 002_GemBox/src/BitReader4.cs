/// <summary>
/// Reads bits most-significant first from a ByteBuffer3, one byte at a time; a byte that follows
/// 0xFF gives only its low seven bits, and its top bit is skipped. HasPendingBits reports whether
/// more data remains, and it does not count leftover bits equal to the matching low bits of 0x55,
/// or a source read that returns -1.
/// </summary>
internal sealed class BitReader4
{
    internal ByteBuffer3 source;
    internal int buffer;
    internal int bitIndex = -1;

    public BitReader4(ByteBuffer3 source)
    {
        this.source = source;
    }

    public int ReadBit()
    {
        if (bitIndex < 0)
        {
            if ((buffer & 0xFF) != 0xFF)
            {
                buffer = source.TryReadByte();
                bitIndex = 7;
            }
            else
            {
                buffer = source.TryReadByte();
                bitIndex = 6;
            }
        }
        return (buffer >> bitIndex--) & 1;
    }

    public bool HasPendingBits()
    {
        if (bitIndex < 0 && (buffer & 0xFF) == 0xFF)
        {
            buffer = source.TryReadByte();
            bitIndex = 6;
        }
        // Compares the unread low bits with the same number of low bits of 0x55; with bitIndex 3
        // the mask is 0x0F and the pattern is 0x05. The reads below advance the source without
        // storing the byte.
        if (bitIndex >= 0 && (buffer & ((1 << (bitIndex + 1)) - 1)) != (0x55 >> (7 - bitIndex)))
            return true;
        if (buffer != -1)
        {
            if (buffer == 0xFF && bitIndex == 0)
            {
                if ((source.TryReadByte() & 0xFF) >= 0x80)
                    return true;
            }
            else if (source.TryReadByte() != -1)
                return true;
        }
        return false;
    }

    internal void Reset()
    {
        buffer = 0;
        bitIndex = -1;
    }

    internal void Feed(byte[] data, int offset, int length)
    {
        source.SetBuffer(data, offset, length);
        buffer = 0;
        bitIndex = -1;
    }
}
