/// <summary>
/// Reads bits least-significant first from a byte buffer, keeping up to eight bytes in a 64-bit
/// window. bitOffset counts the bits already consumed from the low end of that window. Both
/// constructors preload the first min(length, 8) bytes and set position past them. ReadBits masks
/// off the requested bits, advances bitOffset, then calls FillBuffer, which shifts out whole
/// consumed bytes and loads the next bytes into the top of the window. SkipBits only moves
/// bitOffset, so a later ReadBits or RefillIfNeeded has to catch up the window.
/// </summary>
internal sealed class BitReader2 : BitReaderBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ulong bitBuffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long length;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long position;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitOffset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool finished;

    public BitReader2(System.Buffers.IMemoryOwner<byte> buffer)
    {
        SetBuffer(buffer);
        length = buffer.Memory.Length;
        bitBuffer = 0;
        bitOffset = 0;
        SetFinished(false);
        long count = length > 8 ? 8 : length;
        ulong bits = 0;
        System.Span<byte> data = GetBuffer().Memory.Span;
        for (int i = 0; i < count; i++)
        {
            // Byte i lands at bit 8*i, so the first byte holds the lowest bits; for bytes AB CD
            // the window becomes 0xCDAB.
            bits |= ((ulong) data[i]) << (8 * i);
        }
        bitBuffer = bits;
        // With fewer than eight bytes, the window stays partly empty and FillBuffer adds nothing,
        // because position already equals length.
        position = count;
    }

    public BitReader2(System.IO.Stream stream, uint size, MemoryPoolBase pool)
    {
        long count = size;
        LoadBuffer(stream, (int) size, pool);
        // length comes from size, not from the buffer that LoadBuffer produced, so the reader
        // never reads past size bytes.
        length = count;
        bitBuffer = 0;
        bitOffset = 0;
        SetFinished(false);
        if (count > 8)
        {
            count = 8;
        }
        int i;
        ulong bits = 0;
        System.Span<byte> data = GetBuffer().Memory.Span;
        for (i = 0; i < count; i++)
        {
            bits |= ((ulong) data[i]) << (8 * i);
        }
        bitBuffer = bits;
        position = count;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] masks = new uint[] { 0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535, 131071, 262143, 524287, 1048575, 2097151, 4194303, 8388607, 16777215 };

    public bool IsFinished()
    {
        return finished;
    }

    public void SetFinished(bool value)
    {
        finished = value;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public uint ReadBits(int count)
    {
        // 'count' should be less than or equal to 24
        if (!IsFinished() && count <= 24)
        {
            // With window 0xCDAB and bitOffset 0, ReadBits(4) gives 0xB and leaves bitOffset at 4.
            ulong bits = PeekBits() & masks[count];
            bitOffset += count;
            FillBuffer();
            return (uint) bits;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool ReadBit()
    {
        return ReadBits(1) != 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SkipBits(int count)
    {
        bitOffset += count;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ulong PeekBits()
    {
        // Bits below bitOffset were consumed earlier, so shifting them out puts the next unread
        // bit at bit 0.
        return bitBuffer >> (bitOffset & 63);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void RefillIfNeeded()
    {
        if (bitOffset >= 32)
        {
            Refill();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool IsAtEnd()
    {
        // Finishing also needs bitOffset past 64 after the last byte was loaded, not just position
        // reaching length.
        return IsFinished() || (position == length && bitOffset > 64);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void Refill()
    {
        FillBuffer();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void FillBuffer()
    {
        System.Span<byte> data = GetBuffer().Memory.Span;
        // Each pass drops one fully consumed byte and puts the next input byte into bits 56 to 63;
        // bitOffset 12 becomes 4 after one pass.
        while (bitOffset >= 8 && position < length)
        {
            bitBuffer >>= 8;
            bitBuffer |= ((ulong) data[(int) position]) << 56;
            position++;
            bitOffset -= 8;
        }
    }
}
