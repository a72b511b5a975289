/// <summary>
/// Reads bits most significant first from bytes taken one at a time from a ByteSource2, and a byte
/// that follows 0xFF gives only its low seven bits. current holds the last byte read, and bitIndex
/// holds the next bit to return, with -1 meaning a new byte must be read first.
/// </summary>
internal sealed class BitReader2
{
    internal ByteSource2 source;
    internal int current;
    internal int bitIndex = -1;

    public BitReader2(ByteSource2 inputBlockOp)
    {
        source = inputBlockOp;
    }

    public int ReadBit()
    {
        if (bitIndex < 0)
        {
            // detect stuff
            if ((current & 0xFF) != 0xFF)
            {
                current = source.__n511cd83addf59e794d15a4ef();
                bitIndex = 7;
            }
            else
            {
                current = source.__n511cd83addf59e794d15a4ef();
                bitIndex = 6;
            }
        }
        // The post-decrement steps to the next lower bit. For example, current 0xB2 with bitIndex
        // 7 returns 1 and leaves bitIndex at 6.
        return (current >> bitIndex--) & 1;
    }

    public bool HasPendingData()
    {
        if (bitIndex < 0 && (current & 0xFF) == 0xFF)
        {
            current = source.__n511cd83addf59e794d15a4ef();
            bitIndex = 6;
        }

        // Bits left in current count as pending unless they equal the same low bits of 0x55. With
        // bitIndex 3 the mask is 0x0F and the pattern is 0x55 >> 4 = 0x5.
        if (bitIndex >= 0 && (current & (1 << (bitIndex + 1)) - 1) != (0x55 >> 7 - bitIndex))
        {
            return true;
        }

        if (current != -1)
        {
            if (current == 255 && bitIndex == 0)
            {
                if ((source.__n511cd83addf59e794d15a4ef() & 0xFF) >= 128)
                {
                    return true;
                }
            }
            else if (source.__n511cd83addf59e794d15a4ef() != -1)
            {
                return true;
            }
        }

        return false;
    }

    internal void ClearBuffer()
    {
        current = 0;
        bitIndex = -1;
    }

    internal void ReadBytes(byte[] rgbData, int ibStart, int cbCount)
    {
        source.__nc128698a7f7a18b1b6da3aa9(rgbData, ibStart, cbCount);

        // Setting current to 0 and bitIndex to -1 makes the next ReadBit start on a fresh byte
        // with no 0xFF skip.
        current = 0;
        bitIndex = -1;
    }
}
