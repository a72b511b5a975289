/*
 * Writes LZW codes in the GIF image-data layout: a code-size byte, then variable-width codes
 * packed least significant bit first into length-prefixed sub-blocks, then a zero terminator.
 * Output is the single path for codes. It packs bits into the accumulator, passes whole bytes to
 * AddByte, widens the code once freeEntry passes maxCode, and returns to the initial width after a
 * clear code. The two pooled tables are released by Dispose.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class LzwEncoder2 : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int initialCodeSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<int> hashTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryOwner<int> codeTable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int currentBits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maxCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int freeEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool clearFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int initialBits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int clearCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int endCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int accumulator;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int accumulatorBits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int packetLength;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] packetBuffer;
    /// <summary>
    /// masks[n] equals 2^n - 1 and keeps the low n bits, for n from 0 to 16.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int[] masks = new int[]{0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535};
    public void Encode(PixelBuffer2<byte> pixels, Stream stream)
    {
        stream.WriteByte((byte)initialCodeSize);
        // Codes start one bit wider than the code-size byte, so a code size of 8 gives 9-bit
        // codes.
        Compress(pixels, initialCodeSize + 1, stream);
        stream.WriteByte((byte)0);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int GetMaxCode(int bits)
    {
        return (1 << bits) - 1;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AddByte(byte value, ref byte buffer, Stream stream)
    {
        Unsafe.Add<byte>(ref buffer, packetLength++) = value;
        // Sub-blocks are flushed at 254 data bytes, so packetBuffer must hold at least that many.
        if (packetLength >= (254))
        {
            FlushPacket(stream);
        }
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ClearBlock(Stream stream)
    {
        ResetHashTable();
        // After a clear, the first new dictionary entry sits two codes past clearCode. clearFlag
        // is set before the clear code is output so that this code goes out at the old width and
        // only then is the width reset.
        freeEntry = clearCode + 2;
        clearFlag = true;
        Output(clearCode, stream);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void FlushPacket(Stream stream)
    {
        stream.WriteByte((byte)packetLength);
        stream.Write(packetBuffer, 0, packetLength);
        packetLength = 0;
    }
    private void Output(int code, Stream stream)
    {
        ref byte buffer = ref MemoryMarshal.GetReference(packetBuffer.AsSpan());
        // Stale bits above the pending count are masked off, and then the new code is shifted in
        // above them. For example, 3 pending bits plus a 9-bit code make 12 bits: one byte goes
        // out and 4 bits remain.
        accumulator &= masks[accumulatorBits];
        if (accumulatorBits > 0)
        {
            accumulator |= code << accumulatorBits;
        }
        else
        {
            accumulator = code;
        }
        accumulatorBits += currentBits;
        while (accumulatorBits >= (8))
        {
            AddByte((byte)accumulator, ref buffer, stream);
            accumulator >>= (8);
            accumulatorBits -= (8);
        }
        if (freeEntry > maxCode || clearFlag)
        {
            if (clearFlag)
            {
                maxCode = GetMaxCode(currentBits = initialBits);
                clearFlag = false;
            }
            else
            {
                currentBits++;
                if (currentBits == (12))
                {
                    // At 12 bits, maxCode is set to 4096 instead of 2^12 - 1 = 4095.
                    maxCode = 4096;
                }
                else
                {
                    maxCode = GetMaxCode(currentBits);
                }
            }
        }
        if (code == endCode)
        {
            // The end code pushes out any partial byte and flushes the last short sub-block, so
            // nothing stays buffered before Encode writes the terminator.
            while (accumulatorBits > 0)
            {
                AddByte((byte)accumulator, ref buffer, stream);
                accumulator >>= (8);
                accumulatorBits -= (8);
            }
            if (packetLength > 0)
            {
                FlushPacket(stream);
            }
        }
    }
    public void Dispose()
    {
        hashTable?.Dispose();
        codeTable?.Dispose();
    }
}
