/*
 * Fixed-size record holding two signed 16-bit values. They are written and read in the same order,
 * first then second. BinaryReader and BinaryWriter store each one little-endian. Debug output
 * appends one labelled line per value after the base text.
 */
using System.IO;
using System.Text;

/// <summary>
/// The declared size of 4 matches the two Int16 values that ReadFrom and WriteTo move.
/// </summary>
[Size(Size = 4)]
internal sealed class ShortPairRecord : SerializableRecord
{
    private short first;
    private short second;

    public ShortPairRecord()
    {
    }

    public short GetFirst()
    {
        return first;
    }

    public void SetFirst(short value)
    {
        first = value;
    }

    public short GetSecond()
    {
        return second;
    }

    public void SetSecond(short value)
    {
        second = value;
    }

    /// <summary>
    /// The read order must match WriteTo, or the two values come back swapped.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        SetFirst(reader.ReadInt16());
        SetSecond(reader.ReadInt16());
    }

    public override void WriteTo(BinaryWriter writer)
    {
        writer.Write(GetFirst());
        writer.Write(GetSecond());
    }

    public override void AppendDebugString(StringBuilder builder)
    {
        base.AppendDebugString(builder);
        builder.AppendLine(StringTable.GetLabel(-535789618) + GetFirst().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789575) + GetSecond().ToString());
    }
}
