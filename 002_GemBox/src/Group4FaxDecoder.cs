/// <summary>
/// Handles CCITT Group 4 fax data: it reports that compression type, holds a pooled buffer that is
/// released on dispose, and offers helpers that find run boundaries in a line of bytes and write
/// run lengths as code words.
/// </summary>
internal sealed class Group4FaxDecoder : fji
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Buffers.IMemoryOwner<byte> buffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.ValueTuple<uint, uint>[] modeCodes = new System.ValueTuple<uint, uint>[7]
    {
        new System.ValueTuple<uint, uint>(7u, 3u),
        new System.ValueTuple<uint, uint>(6u, 3u),
        new System.ValueTuple<uint, uint>(3u, 3u),
        new System.ValueTuple<uint, uint>(1u, 1u),
        new System.ValueTuple<uint, uint>(3u, 2u),
        new System.ValueTuple<uint, uint>(6u, 2u),
        new System.ValueTuple<uint, uint>(7u, 2u)
    };

    public override CompressionType2 Compression()
    {
        return CompressionType2.CcittGroup4Fax;
    }

    protected override void Dispose3(bool disposing)
    {
        // The buffer may be null, which is why the null check is there; base disposal always runs
        // afterwards.
        buffer?.Dispose();
        base.Dispose3(disposing);
    }

    private uint FindRunEnd(System.Span<byte> line, uint start, byte? color)
    {
        if (start >= line.Length)
        {
            return (uint)line.Length;
        }
        byte value = color ?? line[(int)start];
        for (int i = (int)start; i < line.Length; i++)
        {
            if (line[i] != value)
            {
                return (uint)i;
            }
        }
        return (uint)line.Length;
    }

    /// <summary>
    /// Runs longer than 63 are written as chunks whose size comes from axys, each chunk subtracted
    /// from the remainder. A final code from axyt then covers the leftover 0 to 63.
    /// </summary>
    private void WriteRunLength(uint runLength, bool white, System.Span<byte> output)
    {
        while (runLength > 63)
        {
            uint num = axys(runLength);
            uint code = axyu(num, out uint bitCount, white);
            axyw(bitCount, code, output);
            runLength -= num;
        }
        uint code2 = axyt(runLength, out uint bitCount2, white);
        axyw(bitCount2, code2, output);
    }

    public Group4FaxDecoder(System.IO.Stream stream, MemoryPoolBase pool, int columns, int rows)
        : base(stream, pool, columns, rows)
    {
    }
}
