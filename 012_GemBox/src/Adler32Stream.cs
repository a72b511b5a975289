/// <summary>
/// Wraps a stream and keeps a running Adler-32 checksum of every byte that passes through its reads
/// and writes, held as a low byte sum and a high sum of those sums, both kept below 65521. After
/// the data has passed, WriteChecksum writes the high half and then the low half to another stream
/// as big-endian 16-bit values, and ValidateChecksum reads four bytes back in the same order and
/// compares them. ResetChecksum restores the starting state so that one wrapper can checksum
/// several segments in turn.
/// </summary>
internal sealed class Adler32Stream : DelegatingStream {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint adlerLow;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint adlerHigh;

    public Adler32Stream(System.IO.Stream stream, bool leaveOpen = true) : base(stream, leaveOpen) {
        ResetChecksum();
    }

    public void ResetChecksum() {
        // Adler-32 starts with a low sum of 1 and a high sum of 0, so empty input gives the
        // checksum 0x00000001.
        adlerLow = 1u;
        adlerHigh = 0u;
    }

    public override int Read(byte[] buffer, int offset, int count) {
        int read = base.Read(buffer, offset, count);
        // Only the bytes actually returned are counted; at end of stream read is 0 and the
        // checksum is unchanged.
        if (read > 0) {
            UpdateChecksum(ref adlerLow, ref adlerHigh, buffer, offset, read);
        }

        return read;
    }

    public override int ReadByte() {
        int value = GetInnerStream().ReadByte();
        if (value >= 0) {
            UpdateChecksum(ref adlerLow, ref adlerHigh, (byte)value);
        }

        return value;
    }

    public override void Write(byte[] buffer, int offset, int count) {
        base.Write(buffer, offset, count);
        // The checksum is updated after the inner write, so bytes from a write that throws are not
        // counted.
        UpdateChecksum(ref adlerLow, ref adlerHigh, buffer, offset, count);
    }

    public override void WriteByte(byte value) {
        GetInnerStream().WriteByte(value);
        UpdateChecksum(ref adlerLow, ref adlerHigh, value);
    }

    public void WriteChecksum(System.IO.Stream stream) {
        // The ushort casts lose nothing because both sums are always below 65521.
        StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)adlerHigh);
        StreamExtensions2.WriteUInt16BigEndian(stream, (ushort)adlerLow);
    }

    public bool ValidateChecksum(System.IO.Stream stream) {
        ushort high = StreamExtensions2.ReadUInt16BigEndian(stream);
        uint low = StreamExtensions2.ReadUInt16BigEndian(stream);

        return high == adlerHigh && low == adlerLow;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void UpdateChecksum(ref uint low, ref uint high, byte[] buffer, int offset, int count) {
        Adler32Checksum.Update(ref low, ref high, new System.ReadOnlySpan<byte>(buffer, offset, count));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void UpdateChecksum(ref uint low, ref uint high, byte value) {
        // One subtraction is enough because low stays below 65521 and value is at most 255. For
        // example, low 65520 plus a byte of 5 gives 65525, which reduces to 4.
        low += value;
        if (low >= 65521u) { // Adler prime
            low -= 65521u;
        }

        // high + low is below 2 × 65521, so a single conditional subtraction keeps it in range.
        high += low;
        if (high >= 65521u) { // Adler prime
            high -= 65521u;
        }
    }
}
