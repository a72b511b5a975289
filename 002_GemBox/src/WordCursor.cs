/*
 * Walks a byte array two bytes at a time, reading and writing each pair as a little-endian 16-bit
 * word at the current index. Advance and Retreat move one word and check no bounds.
 */
using System.Diagnostics;
using System.Globalization;

internal struct WordCursor : IBitCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] _records;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _index;

    /// <remarks>
    /// Reads and writes 16-bit words in little-endian order.
    /// </remarks>
    internal WordCursor(byte[] records, int index = 0)
    {
        _records = records;
        _index = index;
    }

    /// <summary>
    /// Low byte first; e.g. bytes 0x34 then 0x12 read as 0x1234.
    /// </summary>
    public int ReadWord() =>
        _records[_index + 1] << 8 | _records[_index];

    public void WriteWord(int value)
    {
        _records[_index] = (byte)value;
        _records[_index + 1] = (byte)(value >> 8);
    }

    public void Advance()
    {
        _index += 2;
    }

    public void Retreat()
    {
        _index -= 2;
    }

    public override string ToString() =>
        string.Format(CultureInfo.InvariantCulture, "{0} ({1})", ReadWord(), BinaryFormat.ToBinaryString(_records[_index + 1], 8) + "-" + BinaryFormat.ToBinaryString(_records[_index], 8));
}
