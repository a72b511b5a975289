/*
 * Holds four 32-bit integer edges and moves them to and from a binary stream as 16 bytes in the
 * order left, top, right, bottom, matching the declared layout size. Describe adds one labelled
 * line per edge after the base description.
 */
using System.IO;
using System.Text;

[Layout(Size = 16)]
internal sealed class QuadIntRecord : StructureBase
{
    private int left;
    private int top;
    private int right;
    private int bottom;

    public QuadIntRecord()
    {
    }

    public int GetLeftValue() => left;

    public void SetLeftValue(int value) => left = value;

    public int GetTopValue() => top;

    public void SetTopValue(int value) => top = value;

    public int GetRightValue() => right;

    public void SetRightValue(int value) => right = value;

    public int GetBottomValue() => bottom;

    public void SetBottomValue(int value) => bottom = value;

    /// <summary>
    /// Read and Write use the same field order, each field a little-endian Int32, so changing one
    /// order requires changing the other.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        SetLeftValue(reader.ReadInt32());
        SetTopValue(reader.ReadInt32());
        SetRightValue(reader.ReadInt32());
        SetBottomValue(reader.ReadInt32());
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(GetLeftValue());
        writer.Write(GetTopValue());
        writer.Write(GetRightValue());
        writer.Write(GetBottomValue());
    }

    public override void Describe(StringBuilder builder)
    {
        // The base description comes first, then each edge as a resolved label followed by its
        // value.
        base.Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898319542) + GetLeftValue().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319524) + GetTopValue().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319577) + GetRightValue().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319560) + GetBottomValue().ToString());
    }
}
