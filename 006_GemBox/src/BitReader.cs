/*
 * Reads bits most-significant first from an IBufferedStream or a MemoryStream, whichever
 * constructor ran, as useMemoryStream records. currentByte is the byte being consumed, and
 * bitsRemaining counts its unread low bits. After a 0xff byte, the next byte is fetched early into
 * nextByte. Once the 0xff is used up, that byte yields only its lower 7 bits. ReadBit and ReadBits
 * share this state and load bytes by the same rule.
 */
using System.IO;

internal sealed class BitReader
{
    internal IBufferedStream byteSource;
    internal MemoryStream memoryStream;
    internal bool useMemoryStream;
    internal int currentByte;
    internal int bitsRemaining;
    internal int nextByte;

    internal BitReader(IBufferedStream reader)
    {
        this.byteSource = reader;
        this.useMemoryStream = false;
    }

    internal BitReader(MemoryStream reader)
    {
        this.memoryStream = reader;
        this.useMemoryStream = true;
    }

    internal int ReadBit()
    {
        // read next byte
        if (this.bitsRemaining == 0)
        {
            if (this.currentByte != 0xff)
            {
                if (this.useMemoryStream == false)
                    this.currentByte = this.byteSource.ReadByte();
                else
                    this.currentByte = this.memoryStream.ReadByte();

                this.bitsRemaining = 8;
                if (this.currentByte == 0xff)
                {
                    if (this.useMemoryStream == false)
                        this.nextByte = this.byteSource.ReadByte();
                    else
                        this.nextByte = this.memoryStream.ReadByte();
                }
            }
            else
            {
                this.currentByte = this.nextByte;
                // The byte after 0xff gives up its top bit, so only 7 bits remain.
                this.bitsRemaining = 7;
            }
        }
        int i = this.currentByte;
        BitReader reader = this;
        // Decrementing first makes num the bit position: with 8 bits left and currentByte 0xb4
        // (10110100), num is 7 and the result is 1.
        int num = this.bitsRemaining - 1;
        reader.bitsRemaining = num;
        return (i >> num) & 1;
    }

    internal int ReadBits(int bits)
    {
        if (bits <= this.bitsRemaining)
        {
            return (this.currentByte >> (this.bitsRemaining -= bits)) & ((1 << bits) - 1);
        }
        int temp = 0;
        do
        {
            // E.g. with 3 bits left holding 101 and bits 5, temp becomes 5 and bits becomes 2; a
            // next byte 0xc0 then supplies 11, giving (5 << 2) | 3 = 23.
            temp <<= this.bitsRemaining;
            bits -= this.bitsRemaining;
            temp |= this.ReadBits(this.bitsRemaining);
            // read next byte
            if (this.currentByte != 0xff)
            {
                if (this.useMemoryStream == false)
                    this.currentByte = this.byteSource.ReadByte();
                else
                    this.currentByte = this.memoryStream.ReadByte();

                this.bitsRemaining = 8;
                if (this.currentByte == 0xff)
                {
                    if (this.useMemoryStream == false)
                        this.nextByte = this.byteSource.ReadByte();
                    else
                        this.nextByte = this.memoryStream.ReadByte();
                }
            }
            else
            {
                this.currentByte = this.nextByte;
                this.bitsRemaining = 7;
            }
        } while (bits > this.bitsRemaining);
        temp <<= bits;
        temp |= (this.currentByte >> (this.bitsRemaining -= bits)) & ((1 << bits) - 1);
        return temp;
    }

    internal void Reset()
    {
        // nextByte is kept, but with currentByte at 0 the next read loads a fresh byte instead of
        // using it.
        this.currentByte = 0;
        this.bitsRemaining = 0;
    }

    /// <summary>
    /// Only swaps the IBufferedStream source; useMemoryStream is left as it was.
    /// </summary>
    internal void ResetToSource(IBufferedStream source)
    {
        this.byteSource = source;
        this.currentByte = 0;
        this.bitsRemaining = 0;
    }

    internal void ResetToMemory(MemoryStream source)
    {
        this.memoryStream = source;
        this.currentByte = 0;
        this.bitsRemaining = 0;
    }
}
