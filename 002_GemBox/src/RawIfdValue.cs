/*
 * Reads a raw value record at an absolute position. It skips one leading word, then reads a 16-bit
 * type, a 16-bit count and that many 16-bit values. The caller supplies the id.
 */
using System.IO;

sealed class RawIfdValue
{
    readonly uint id;
    readonly ushort dataType;
    readonly ushort[] data = System.Array.Empty<ushort>();

    RawIfdValue(uint a, ushort b, ushort[] c)
    {
        id = a;
        dataType = b;
        data = c;
    }

    public uint GetId() => id;
    public ushort GetDataType() => dataType;
    public ushort[] GetData() => data;

    public static RawIfdValue Read(uint a, ByteReader b, long c)
    {
        b.Seek(c, SeekOrigin.Begin);

        // The leading word is read and discarded only to move past it.
        b.ReadWord();
        ushort d = b.ReadUInt16();
        ushort e = b.ReadUInt16();
        var f = b.ReadUInt16Array(e);

        return new RawIfdValue(a, d, f);
    }
}
