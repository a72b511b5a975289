/// <summary>
/// Reads bits most-significant first from a ByteInput, one byte at a time, using currentByte and
/// bitsLeft, which ReadBit and HasMoreBits share. When the byte just consumed was 255, the next
/// byte is loaded with bitsLeft 6, so its top bit is skipped and only seven bits are delivered.
/// Reset and Attach zero both fields, so the next read fetches a fresh byte without applying the
/// 255 rule.
/// </summary>
internal sealed class BitReader3
{
    internal ByteInput source;
    internal int currentByte;
    /// <summary>
    /// -1 means no bits remain in currentByte, so the next ReadBit loads a byte first.
    /// </summary>
    internal int bitsLeft = -1;

    public BitReader3(ByteInput stream)
    {
        source = stream;
    }

    public int ReadBit()
    {
        if (bitsLeft < 0)
        {
            if ((currentByte & 255) != 255)
            {
                currentByte = source.ReadByte();
                bitsLeft = 7;
            }
            else
            {
                currentByte = source.ReadByte();
                bitsLeft = 6;
            }
        }

        // Shifts down by bitsLeft, then decrements it; for example, bitsLeft 7 returns bit 7 and
        // leaves 6.
        return currentByte >> bitsLeft-- & 1;
    }

    public bool HasMoreBits()
    {
        if (bitsLeft < 0 && (currentByte & 255) == 255)
        {
            currentByte = source.ReadByte();
            bitsLeft = 6;
        }

        // Check next bit.
        if (bitsLeft >= 0 && (currentByte & (1 << (bitsLeft + 1)) - 1) != (85 >> (7 - bitsLeft)))
        {
            // Reached when the unread low bits differ from an alternating pattern; for bitsLeft 3
            // the mask keeps four bits and the comparison value is 85 >> 4 = 5, binary 0101.
            return true;
        }

        if (currentByte != -1)
        {
            // Check rest of byte.
            if (currentByte == 255 && bitsLeft == 0)
            {
                // After a 255 with no bits left, a following byte of 128 or more counts as more
                // data; that byte is taken from source, not put back.
                if ((source.ReadByte() & 255) >= 128)
                {
                    return true;
                }
            }
            else
            {
                if (source.ReadByte() != -1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    internal void Reset()
    {
        this.currentByte = 0;
        this.bitsLeft = -1;
    }

    internal void Attach(byte[] bytes, int low, int high)
    {
        this.source.SetData(bytes, low, high);
        this.currentByte = 0;
        this.bitsLeft = -1;
    }
}
