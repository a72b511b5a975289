/*
 * Packs values most-significant-bit first into a growable byte array. bytePosition is the byte
 * being filled, and bitPosition is the number of free bits left in it, where 8 means the byte is
 * empty. Once a byte is full, the next byte gets 7 free bits instead of 8 if the full byte equals
 * ByteText.boma(255L), so the new byte's top bit stays zero. WriteBit and WriteBits share this
 * state, GetByteCount, CopyBytes and ToString read it, and Reset returns it to empty.
 */
using System;

internal sealed class BitWriter2
{
    internal byte[] buffer;
    internal int bytePosition;
    internal int bitPosition = 8;

    public BitWriter2()
    {
        this.buffer = new byte[32];
    }

    public int GetByteCount()
    {
        // A partly filled byte is counted too: bytePosition 3 with bitPosition 5 gives 4 bytes.
        return this.bitPosition == 8 ? this.bytePosition : this.bytePosition + 1;
    }

    public byte[] GetBuffer()
    {
        return this.buffer;
    }

    public void Reset()
    {
        this.bytePosition = 0;
        this.bitPosition = 8;
        // The buffer must be zeroed because every write ORs into it; the buffer keeps any size it
        // has grown to.
        ArrayFiller.Fill(this.buffer, 0);
    }

    public void WriteBit(int value)
    {
        // The pre-decrement picks the highest free bit, so on an empty byte the bit lands at bit
        // 7.
        this.buffer[this.bytePosition] |= (byte)(value << --this.bitPosition);
        if (this.bitPosition <= 0)
        {
            if (this.buffer[this.bytePosition] == (byte)ByteText.boma(255L))
                this.bitPosition = 7;
            else
                this.bitPosition = 8;

            this.bytePosition++;
            // The buffer grows by 16 bytes as soon as the position reaches its end, so
            // bytePosition always indexes an existing byte.
            if (this.bytePosition == this.buffer.Length)
            {
                var tmp = this.buffer;
                this.buffer = new byte[tmp.Length + 16];
                Array.Copy(tmp, 0, this.buffer, 0, tmp.Length);
            }
        }
    }

    public void WriteBits(int value, int count)
    {
        // Free bits are the bytes after the current one times 8, plus bitPosition. For example,
        // length 32, bytePosition 30 and bitPosition 8 give 16, so writing 14 bits first grows the
        // buffer by 16 bytes.
        if (((this.buffer.Length - this.bytePosition) << 3) - 8 + this.bitPosition <= count + 2)
        {
            var tmp = this.buffer;
            this.buffer = new byte[tmp.Length + 16];
            Array.Copy(tmp, 0, this.buffer, 0, tmp.Length);
        }

        // If count reaches the free bits, the high bits of value finish the current byte and whole
        // bytes follow. When a byte has only 7 free bits, the mask keeps its top bit clear.
        if (count >= this.bitPosition)
        {
            count -= this.bitPosition;
            buffer[bytePosition] |= (byte)(value >> count);
            if (buffer[bytePosition] == (byte)ByteText.boma(255L))
                bitPosition = 7;
            else
                bitPosition = 8;

            this.bytePosition++;
            while (count >= this.bitPosition)
            {
                count -= this.bitPosition;
                buffer[bytePosition] |= (byte)((value >> count) & ~(1 << bitPosition));
                if (buffer[bytePosition] == (byte)ByteText.boma(255L))
                    bitPosition = 7;
                else
                    bitPosition = 8;

                this.bytePosition++;
            }
        }
        // The remaining low count bits go at the top of the free space. For example, WriteBits(5,
        // 3) on an empty byte leaves bitPosition at 5 and ORs in 0xA0.
        if (count > 0)
        {
            this.bitPosition -= count;
            buffer[bytePosition] |= (byte)((value & ((1 << count) - 1)) << this.bitPosition);
        }

        if (this.bitPosition == 0)
        {
            if (this.buffer[this.bytePosition] == (byte)ByteText.boma(255L))
                this.bitPosition = 7;
            else
                this.bitPosition = 8;

            this.bytePosition++;
        }
    }

    public byte[] CopyBytes(byte[] bytes)
    {
        // A null argument gets an array exactly GetByteCount() long; a supplied array must hold at
        // least that many bytes.
        if (bytes == null)
            bytes = new byte[this.bitPosition == 8 ? this.bytePosition : this.bytePosition + 1];

        Array.Copy(this.buffer, 0, bytes, 0, this.bitPosition == 8 ? this.bytePosition : this.bytePosition + 1);
        return bytes;
    }
    
    public override string ToString()
    {
        // The reported bit count is bytePosition*8 plus the used bits of the current byte.
        return ResourceStrings.GetString(-1865192471) + (this.bytePosition * 8 + (8 - this.bitPosition)).ToString() +
            ResourceStrings.GetString(-1865192509) + this.bytePosition.ToString() +
            ResourceStrings.GetString(-1865192912) + this.bitPosition.ToString();
    }
}
