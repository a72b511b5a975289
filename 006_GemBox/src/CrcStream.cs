/// <summary>
/// Wraps a stream and keeps a running CRC-32 over every byte read or written through it. It uses
/// the reflected polynomial 0xEDB88320, starts the register at all ones and inverts the result.
/// WriteChecksum and VerifyChecksum write or read that value as four big-endian bytes, and
/// ResetChecksum starts a new span.
/// </summary>
internal sealed class CrcStream
    : UnseekableStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint checksum;
    public CrcStream(System.IO.Stream baseStream, bool readingRootStream = true)
        : base(baseStream, readingRootStream) {
        ResetChecksum();
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] crcTable = CreateTable();
    /// <summary>
    /// Each entry is the CRC of one byte value after eight shift-and-xor steps, so each update
    /// handles a byte with one table lookup.
    /// </summary>
    private static uint[] CreateTable() {
        uint[] result = new uint[256];
        for (int i = 0; i < result.Length; ++i) {
            uint value = (uint)i;

            for (int bitPosition = 0; bitPosition < 8; ++bitPosition) {
                if ((value & 1) != 0) value = 0xEDB88320 ^ (value >> 1);
                else value >>= 1;
            }

            result[i] = value;
        }
        return result;
    }
    public void ResetChecksum() {
        checksum = uint.MaxValue;
    }public uint GetChecksum() {
        return checksum ^ uint.MaxValue;
    }public override int Read(byte[] buffer, int offset, int count) {
        int read;
        read = base.Read(buffer, offset, count);
        // Only the bytes actually read are added. A read of zero at the end of the stream leaves
        // the checksum unchanged.
        if (read > 0) {
            checksum = UpdateChecksum(checksum, buffer, offset, read);
        }
        return read;
    }public override int ReadByte() {
        int value;
        // Reads the base stream directly, and -1 at the end of the stream is not added.
        value = GetBaseStream().ReadByte();
        if (value >= 0) {
            checksum = UpdateChecksum(checksum, value);
        }
        return value;
    }public override void Write(byte[] buffer, int offset, int count) {
        base.Write(buffer, offset, count);
        // The checksum is updated after the base write, so a write that throws leaves it
        // unchanged.
        checksum = UpdateChecksum(checksum, buffer, offset, count);
    }public override void WriteByte(byte value) {
        GetBaseStream().WriteByte(value);
        checksum = UpdateChecksum(checksum, (int)value);
    }public void WriteChecksum(System.IO.Stream stream) {
        BigEndianReader2.WriteUInt32(stream, GetChecksum());
    }public bool VerifyChecksum(System.IO.Stream stream) {
        return BigEndianReader2.ReadUInt32(stream) == GetChecksum();
    }internal static uint UpdateChecksum(uint crc, byte[] buffer, int offset, int count)
    {
        for (int i = 0; i < count; ++i) {
            crc = (crcTable[(int)(crc ^ buffer[offset + i]) & 0xFF] ^ (crc >> 8));
        }
        return crc;
    }private static uint UpdateChecksum(uint value, int b)
    {
        return crcTable[(value ^ b) & 0xFF] ^ (value >> 8);
    }
}
