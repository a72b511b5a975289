/// <summary>
/// Holds the eight 16-bit parameters of a WMF pie record: a bounding rectangle plus a start point
/// and an end point. Read and Write move them in one fixed order, end Y first and left last. Write
/// emits the base record data before them, while Read consumes only the eight values. SetArc fills
/// all eight from System.Drawing types, and AppendDescription prints one labelled line per value
/// after the base description.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_PIE, Size = 11)]
internal sealed class PieRecord : WmfRecord2
{
    /// <summary>
    /// Fields are declared in the same order they are read and written, from end Y down to left.
    /// </summary>
    private short endY;
    private short endX;
    private short startY;
    private short startX;
    private short bottom;
    private short right;
    private short top;
    private short left;

    public PieRecord()
    {
    }

    public short GetEndY() => endY;

    public void SetEndY(short value)
    {
        endY = value;
    }

    public short GetEndX() => endX;

    public void SetEndX(short value)
    {
        endX = value;
    }

    public short GetStartY() => startY;

    public void SetStartY(short value)
    {
        startY = value;
    }

    public short GetStartX() => startX;

    public void SetStartX(short value)
    {
        startX = value;
    }

    public short GetBottom() => bottom;

    public void SetBottom(short value)
    {
        bottom = value;
    }

    public short GetRight() => right;

    public void SetRight(short value)
    {
        right = value;
    }

    public short GetTop() => top;

    public void SetTop(short value)
    {
        top = value;
    }

    public short GetLeft() => left;

    public void SetLeft(short value)
    {
        left = value;
    }

    /// <summary>
    /// Each int is cast to short, which in an unchecked context keeps only the low 16 bits, so a
    /// coordinate of 40000 is stored as -25536. Right is X plus Width and Bottom is Y plus Height,
    /// so a rectangle at (10, 20) sized 100 by 50 gives left 10, top 20, right 110 and bottom 70.
    /// </summary>
    public void SetArc(System.Drawing.Rectangle bounds, System.Drawing.Point start, System.Drawing.Point end)
    {
        SetEndY((short)end.Y);
        SetEndX((short)end.X);
        SetStartY((short)start.Y);
        SetStartX((short)start.X);
        SetBottom((short)bounds.Bottom);
        SetRight((short)bounds.Right);
        SetTop((short)bounds.Top);
        SetLeft((short)bounds.Left);
    }

    /// <summary>
    /// Reads eight little-endian Int16 values in field order; nothing belonging to the base record
    /// is read here.
    /// </summary>
    public override void Read(System.IO.BinaryReader reader)
    {
        SetEndY(reader.ReadInt16());
        SetEndX(reader.ReadInt16());
        SetStartY(reader.ReadInt16());
        SetStartX(reader.ReadInt16());
        SetBottom(reader.ReadInt16());
        SetRight(reader.ReadInt16());
        SetTop(reader.ReadInt16());
        SetLeft(reader.ReadInt16());
    }

    public override void Write(System.IO.BinaryWriter writer)
    {
        // Base data is written first, then the eight values in the same order Read expects them.
        base.Write(writer);

        writer.Write(GetEndY());
        writer.Write(GetEndX());
        writer.Write(GetStartY());
        writer.Write(GetStartX());
        writer.Write(GetBottom());
        writer.Write(GetRight());
        writer.Write(GetTop());
        writer.Write(GetLeft());
    }

    protected override void AppendDescription(System.Text.StringBuilder builder)
    {
        // The base description comes first; each following line is a resolved label followed by
        // one value.
        base.AppendDescription(builder);

        builder.AppendLine(ResourceStrings.ResolveString(1898316414) + GetEndY().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316399) + GetEndX().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316440) + GetStartY().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316425) + GetStartX().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319082) + GetBottom().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319125) + GetRight().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319111) + GetTop().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898319159) + GetLeft().ToString());
    }
}
