/// <summary>
/// Builds a 256-entry lookup table from a reflected CRC-32 polynomial, then updates a running CRC
/// one byte per table lookup. The checksum starts from the caller's value, or 0, and is returned
/// without any final inversion.
/// </summary>
internal sealed class Crc32
{
    private readonly uint _polynomial;
    private readonly uint[] _table;

    public Crc32() : this(0xEDB88320u)
    {
    }

    public Crc32(uint polynomial)
    {
        _polynomial = polynomial;
        _table = new uint[256];

        for (uint i = 0; i < 256; i++)
        {
            uint value = i;

            for (int bit = 8; bit > 0; bit--)
                value = (value & 1) != 0 ? (value >> 1) ^ _polynomial : value >> 1;

            _table[i] = value;
        }
    }

    public int ComputeChecksum(byte[] data, int offset, int count) => ComputeChecksum(data, offset, count, 0u);

    public int ComputeChecksum(byte[] data, int offset, int count, uint crc)
    {
        // Each step indexes the table with the low byte of crc XOR the input byte, then folds in
        // crc shifted right by 8. The returned int can be passed back as the starting crc to
        // continue over more data.
        for (int end = offset + count, i = offset; i < end; i++)
            crc = _table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);

        return (int)crc;
    }
}
