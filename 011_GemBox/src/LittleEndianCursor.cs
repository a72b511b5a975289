/*
 * Reads and writes 32-bit little-endian integers at a movable offset in a byte array. Increment
 * and Reset step the offset by one four-byte slot, and the other members act on the slot at the
 * current offset. A copy of this struct keeps its own offset but shares the same array.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
internal struct LittleEndianCursor : IPageCounter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] data;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int offset;

    internal LittleEndianCursor(byte[] data, int offset = 0)
    {
        this.data = data;
        this.offset = offset;
    }

    /// <summary>
    /// The byte at offset is the lowest: bytes 01 00 00 80 give 0x80000001, which is -2147483647.
    /// An offset with fewer than four bytes left throws IndexOutOfRangeException.
    /// </summary>
    [SpecialName]
    public int GetCurrent() =>
          (data[offset + 3] << 24)
        | (data[offset + 2] << 16)
        | (data[offset + 1] << 8)
        | data[offset];

    [SpecialName]
    public void SetCurrent(int value)
    {
        data[offset + 3] = (byte)(value >> 24);
        data[offset + 2] = (byte)(value >> 16);
        data[offset + 1] = (byte)(value >> 8);
        data[offset + 0] = (byte)value;
    }

    public void Increment() => offset += 4;

    /// <summary>
    /// Reset moves back one slot, not to the start. From offset 0 it leaves -4, and the next access
    /// throws.
    /// </summary>
    public void Reset() => offset -= 4;

    public override string ToString() =>
        string.Format(
            CultureInfo.InvariantCulture,
            StringLookup.ogo(-1326094431),
            GetCurrent(),
            HexFormatter.awud(data[offset + 3], 8) + StringLookup.ogo(-1325933700)
            + HexFormatter.awud(data[offset + 2], 8) + StringLookup.ogo(-1325933700)
            + HexFormatter.awud(data[offset + 1], 8) + StringLookup.ogo(-1325933700)
            + HexFormatter.awud(data[offset], 8));
}
