/// <summary>
/// Packs bits most-significant-first into bytes and passes each finished byte to the IByteSink,
/// counting bytes written. When a byte comes out as 0xFF it is held back in pendingFF, and the next
/// byte starts at bit 6, so its top bit is zero and it can never be 0xFF itself. The held 0xFF goes
/// out just before that next byte. WriteBits and WriteBit share currentByte and bitsLeft, Flush
/// pads and emits a partial byte, and Finish flushes, returns the count and resets.
/// </summary>
internal sealed class BitWriter3
{
    private bool terminateAfterFF;
    internal bool pendingFF;
    internal IByteSink output;
    internal int currentByte;
    internal int bytesWritten;
    internal int bitsLeft = 7;

    internal BitWriter3(IByteSink output)
    {
        this.output = output;
    }

    internal void SetTerminateAfterFF(bool value)
    {
        terminateAfterFF = value;
    }

    internal void WriteBits(int[] bits, int count)
    {
        int value = currentByte;
        int left = bitsLeft;

        for (int i = 0; i < count; i++)
        {
            value |= (bits[i] & 1) << left--;

            if (left < 0)
            {
                // Example: eight 1 bits give 0xFF, which is held with left = 6; the next seven 1
                // bits give 0x7F, and the held 0xFF is written just before it.
                if (value != 0xFF)
                {
                    if (pendingFF)
                    {
                        output.adxx(0xFF);
                        bytesWritten++;
                        pendingFF = false;
                    }

                    output.adxx(value);
                    bytesWritten++;
                    left = 7;
                }
                else
                {
                    pendingFF = true;
                    left = 6;
                }

                value = 0;
            }
        }

        currentByte = value;
        bitsLeft = left;
    }

    internal void WriteBit(int bit)
    {
        currentByte |= (bit & 1) << bitsLeft--;

        if (bitsLeft < 0)
        {
            if (currentByte != 0xFF)
            {
                if (pendingFF)
                {
                    output.adxx(0xFF);
                    bytesWritten++;
                    pendingFF = false;
                }

                output.adxx(currentByte);
                bytesWritten++;
                bitsLeft = 7;
            }
            else
            {
                pendingFF = true;
                bitsLeft = 6;
            }

            currentByte = 0;
        }
    }

    internal void Flush()
    {
        if (pendingFF)
        {
            // Bits were written after the held 0xFF, so both go out now; with bitsLeft still 6 and
            // terminateAfterFF off, the 0xFF stays held and nothing is written.
            if (bitsLeft != 6)
            {
                output.adxx(0xFF);
                bytesWritten++;
                pendingFF = false;
                currentByte |= FileSystemHelper.jrt(42, 6 - bitsLeft);
                output.adxx(currentByte);
                bytesWritten++;
                bitsLeft = 7;
                currentByte = 0;
                return;
            }

            if (terminateAfterFF)
            {
                output.adxx(0xFF);
                bytesWritten++;
                output.adxx(42);
                bytesWritten++;
                bitsLeft = 7;
                currentByte = 0;
                pendingFF = false;
            }
        }
        else if (bitsLeft != 7)
        {
            currentByte |= FileSystemHelper.jrt(42, 6 - bitsLeft);
            output.adxx(currentByte);
            bytesWritten++;
            bitsLeft = 7;
            currentByte = 0;
        }
    }

    public int Finish()
    {
        Flush();
        int written = bytesWritten;
        Reset();
        return written;
    }

    /// <summary>
    /// Leaves terminateAfterFF as it was set.
    /// </summary>
    internal void Reset()
    {
        pendingFF = false;
        bitsLeft = 7;
        currentByte = 0;
        bytesWritten = 0;
    }

    internal int GetLength()
    {
        // A held 0xFF counts as two bytes, itself and the byte that must follow it; otherwise a
        // partial byte counts as one.
        if (pendingFF)
            return bytesWritten + 2;

        return bytesWritten + (bitsLeft != 7 ? 1 : 0);
    }
}
