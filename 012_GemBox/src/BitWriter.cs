/*
 * Packs values into a growable byte array most significant bit first, through WriteBit for single
 * bits or WriteBits for runs. When a completed byte is 0xFF, the next byte takes only seven bits,
 * so its top bit stays zero. Bits are ORed into place, so Reset must clear the buffer before it is
 * reused.
 */
using System;

internal sealed class BitWriter
{
    internal byte[] Buffer;
    internal int BytePosition;
    /// <summary>
    /// Free bits left in the current byte, counting down from 8, or from 7 after a 0xFF byte; 8
    /// means nothing is written yet at BytePosition.
    /// </summary>
    internal int BitsRemaining = 8;

    public BitWriter()
    {
        Buffer = new byte[32];
    }

    public int GetByteCount()
    {
        if (BitsRemaining == 8)
            return BytePosition;
        else
            return BytePosition + 1;
    }

    public byte[] GetBuffer()
    {
        return Buffer;
    }

    public void Reset()
    {
        BytePosition = 0;
        BitsRemaining = 8;
        BufferUtils.Clear(Buffer, 0);
    }

    public void WriteBit(int val)
    {
        Buffer[BytePosition] |= (byte)(val << --BitsRemaining);

        if (BitsRemaining <= 0)
        {
            BitsRemaining = Buffer[BytePosition] != 255 ? 8 : 7;
            BytePosition++;

            if (BytePosition == Buffer.Length)
            {
                byte[] currentData = Buffer;
                Buffer = new byte[currentData.Length + 16];
                Array.Copy(currentData, 0, Buffer, 0, currentData.Length);
            }
        }
    }

    public void WriteBits(int bits, int count)
    {
        // Free bits from the current position to the end of the buffer; the buffer grows by one
        // 16-byte step, with two bits kept spare for stuffing.
        var totalBits = (((Buffer.Length - BytePosition) * 8) - 8) + BitsRemaining;
        if (totalBits <= (count + 2))
        {
            byte[] currentData = Buffer;
            Buffer = new byte[currentData.Length + 16];
            Array.Copy(currentData, 0, Buffer, 0, currentData.Length);
        }

        if (count >= BitsRemaining)
        {
            count -= BitsRemaining;
            Buffer[BytePosition] |= (byte)(bits >> count);
            BitsRemaining = Buffer[BytePosition] != 255 ? 8 : 7;
            BytePosition++;

            while (count >= BitsRemaining)
            {
                count -= BitsRemaining;
                // The mask clears the bit at BitsRemaining, so after a 0xFF byte the reserved top
                // bit stays zero; the byte cast drops any higher bits.
                Buffer[BytePosition] |= (byte)(bits >> count & ~(1 << BitsRemaining));
                BitsRemaining = Buffer[BytePosition] != 255 ? 8 : 7;
                BytePosition++;
            }
        }

        if (count > 0)
        {
            BitsRemaining -= count;
            // Example: WriteBits(5, 3) on a fresh writer skips the loop, sets BitsRemaining to 5
            // and ORs 0b101 << 5 = 0xA0.
            Buffer[BytePosition] |= (byte)((bits & ((1 << count) - 1)) << BitsRemaining);
        }

        if (BitsRemaining == 0)
        {
            BitsRemaining = Buffer[BytePosition] != 255 ? 8 : 7;
            BytePosition++;
        }
    }

    public byte[] CopyTo(byte[] result)
    {
        // A null result gets an array of exactly GetByteCount bytes; a given array must be at
        // least that long.
        if (result == null)
            result = new byte[BitsRemaining == 8 ? BytePosition : BytePosition + 1];

        Array.Copy(Buffer, 0, result, 0, BitsRemaining == 8 ? BytePosition : BytePosition + 1);

        return result;
    }

    public override string ToString()
    {
        return "BitStream. Bytes: " + ((BytePosition * 8) + (8 - BitsRemaining)) + " Index: " + BytePosition + " Bit Position: " + BitsRemaining;
    }
}
