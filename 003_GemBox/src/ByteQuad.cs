/*
 * Holds four bytes, writes them to a stream in field order, and shows only Major and Minor in
 * ToString, each after a StringTable label.
 */
using System.IO;

internal sealed class ByteQuad
{
    /// <summary>
    /// Set to 4 by the static constructor, matching the number of bytes WriteTo emits.
    /// </summary>
    public static readonly int ByteCount;

    public byte Major;

    public byte Minor;

    private byte firstRevision;

    private byte secondRevision;

    public ByteQuad(byte majorVersion, byte minorVersion, byte revision1, byte revision2)
    {
        Major = majorVersion;
        Minor = minorVersion;
        firstRevision = revision1;
        secondRevision = revision2;
    }

    static ByteQuad()
    {
        ByteCount = 4;
    }

    public void WriteTo(Stream stream)
    {
        stream.WriteByte(Major);
        stream.WriteByte(Minor);
        stream.WriteByte(firstRevision);
        stream.WriteByte(secondRevision);
    }

    public override string ToString()
    {
        return StringTable.GetLabel(-535562279) + Major.ToString() + StringTable.GetLabel(-535607933) + Minor.ToString();
    }
}
