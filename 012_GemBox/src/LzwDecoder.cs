/// <summary>
/// Holds the state for decoding LZW-coded data that arrives as length-prefixed sub-blocks from a
/// ByteSource. IsValidCodeSize checks a minimum code size before decoding starts. ReadDataBlock
/// pulls one sub-block at a time into a caller-supplied span. The decoder owns four rented buffers
/// and releases them in Dispose, while the remaining fields carry per-stream code and bit-reading
/// state.
/// </summary>
internal sealed class LzwDecoder: System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ByteSource source;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<int> prefixTable;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<int> suffixTable;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<byte> blockBuffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Buffers.IMemoryOwner<int> pixelStack;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int minimumCodeSize;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int clearCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int endCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int codeSize;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int codeMask;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int availableCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int previousCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitBuffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitCount;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int blockLength;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int blockOffset;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int firstCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int stackTop;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int inputCode;

    public static bool IsValidCodeSize(int codeSize) 
    {
        // Example: a code size of 2 gives a 4-entry table and 12 gives 4096, both accepted, while
        // 13 fails the range test. Negative or tiny sizes are caught by the codeSize < 2 test.
        int tableSize = 1 << codeSize;

        if (codeSize < 2 || codeSize > 12 || tableSize > 4096)
        {
            return false;
        }

        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private int ReadDataBlock(System.Span<byte> buffer) 
    {
        // The leading byte gives the block length. A zero length or any negative result both end
        // reading with 0.
        int blockSize = source.ReadByte();

        if (blockSize < 1)
        {
            return 0;
        }

        // Exactly blockSize bytes are read into the start of the buffer, so it needs room for up
        // to 255 bytes. A short read also returns 0, which the caller sees the same way as a
        // terminator block.
        if (StreamReadHelper.ReadAll(source, buffer, 0, blockSize) == blockSize)
        {
            return blockSize;
        }

        return 0;
    }

    public void Dispose()
    {
        // Only the four rented buffers are released here; the source is left undisposed.
        prefixTable.Dispose();
        suffixTable.Dispose();
        pixelStack.Dispose();
        blockBuffer.Dispose();
    }
}
