/// <summary>
/// Reads bit fields from a byte span, most significant bit first, tracking a byte index and a bit
/// index within that byte; ReadBits can cross byte boundaries, and AlignToByte skips the rest of a
/// partly read byte.
/// </summary>
internal ref struct BitReader {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.ReadOnlySpan<byte> data;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int byteIndex;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitIndex;

    public BitReader(System.ReadOnlySpan<byte> data)
    {
        this.data = data;
        byteIndex = 0;
        bitIndex = 0;
    }

    public int ReadBits(uint count)
    {
        int result = 0;

        for (uint index = 0u; index < count; index++)
        {
            // Takes bit (7 - bitIndex), so bits come out high to low: for the byte 1011 0000,
            // ReadBits(3) reads 1, 0, 1 and returns 5.
            int bit = data[byteIndex] >> 7 - bitIndex & 1;
            result = result << 1 | bit;
            bitIndex++;

            if (bitIndex == 8)
            {
                bitIndex = 0;
                byteIndex++;
            }
        }

        return result;
    }

    public void AlignToByte()
    {
        if (bitIndex > 0)
        {
            bitIndex = 0;
            byteIndex++;
        }
    }
}
