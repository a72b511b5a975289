/// <summary>
/// Holds one WMF chord record: a bounding rectangle and two radial points, stored as eight 16-bit
/// values. Read and Write move the fields in one fixed order: end point (Y before X), then start
/// point, then bottom, right, top, left. AppendDescription prints them in the same order, and
/// SetGeometry fills them from System.Drawing values. The attribute's Size of 11 counts 16-bit
/// words, and these eight fields account for eight of them.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_CHORD, Size = 11u)]
internal sealed class ChordRecord : WmfRecord2
{
    /// <summary>
    /// Fields are listed in stream order, which reverses the usual left, top, right, bottom reading
    /// of a rectangle.
    /// </summary>
    private short endY;

    private short endX;

    private short startY;

    private short startX;

    private short bottom;

    private short right;

    private short top;

    private short left;

    public ChordRecord()
    {
    }

    public short GetEndY()
    {
        return this.endY;
    }

    public void SetEndY(short value)
    {
        this.endY = value;
    }

    public short GetEndX()
    {
        return this.endX;
    }

    public void SetEndX(short value)
    {
        this.endX = value;
    }

    public short GetStartY()
    {
        return this.startY;
    }

    public void SetStartY(short value)
    {
        this.startY = value;
    }

    public short GetStartX()
    {
        return this.startX;
    }

    public void SetStartX(short value)
    {
        this.startX = value;
    }

    public short GetBottom()
    {
        return this.bottom;
    }

    public void SetBottom(short value)
    {
        this.bottom = value;
    }

    public short GetRight()
    {
        return this.right;
    }

    public void SetRight(short value)
    {
        this.right = value;
    }

    public short GetTop()
    {
        return this.top;
    }

    public void SetTop(short value)
    {
        this.top = value;
    }

    public short GetLeft()
    {
        return this.left;
    }

    public void SetLeft(short value)
    {
        this.left = value;
    }

    /// <summary>
    /// Each int is cast to short, so in an unchecked build any coordinate outside -32768..32767
    /// keeps only its low 16 bits. Rectangle.Bottom and Right are Y + Height and X + Width, so they
    /// are exclusive edges.
    /// </summary>
    public void SetGeometry(System.Drawing.Rectangle boundingRectangle, System.Drawing.Point radialStart, System.Drawing.Point radialEnd)
    {
        this.SetEndY((short)radialEnd.Y);
        this.SetEndX((short)radialEnd.X);

        this.SetStartY((short)radialStart.Y);
        this.SetStartX((short)radialStart.X);

        this.SetBottom((short)boundingRectangle.Bottom);
        this.SetRight((short)boundingRectangle.Right);
        this.SetTop((short)boundingRectangle.Top);
        this.SetLeft((short)boundingRectangle.Left);
    }

    /// <summary>
    /// Reads the eight Int16 fields in the same order that Write emits them.
    /// </summary>
    public override void Read(System.IO.BinaryReader reader)
    {
        this.SetEndY(reader.ReadInt16());
        this.SetEndX(reader.ReadInt16());

        this.SetStartY(reader.ReadInt16());
        this.SetStartX(reader.ReadInt16());

        this.SetBottom(reader.ReadInt16());
        this.SetRight(reader.ReadInt16());
        this.SetTop(reader.ReadInt16());
        this.SetLeft(reader.ReadInt16());
    }

    /// <summary>
    /// The base writer runs first, then the fields; BinaryWriter writes each short as two
    /// little-endian bytes.
    /// </summary>
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);

        writer.Write(this.GetEndY());
        writer.Write(this.GetEndX());

        writer.Write(this.GetStartY());
        writer.Write(this.GetStartX());

        writer.Write(this.GetBottom());
        writer.Write(this.GetRight());
        writer.Write(this.GetTop());
        writer.Write(this.GetLeft());
    }

    /// <summary>
    /// After the base description, appends one line per field, each a resource label followed by
    /// the value.
    /// </summary>
    protected override void AppendDescription(System.Text.StringBuilder output)
    {
        base.AppendDescription(output);

        output.AppendLine(ResourceStrings.ResolveString(1898316414) + this.GetEndY().ToString());
        output.AppendLine(ResourceStrings.ResolveString(1898316399) + this.GetEndX().ToString());

        output.AppendLine(ResourceStrings.ResolveString(1898316440) + this.GetStartY().ToString());
        output.AppendLine(ResourceStrings.ResolveString(1898316425) + this.GetStartX().ToString());

        output.AppendLine(ResourceStrings.ResolveString(1898319082) + this.GetBottom().ToString());
        output.AppendLine(ResourceStrings.ResolveString(1898319125) + this.GetRight().ToString());
        output.AppendLine(ResourceStrings.ResolveString(1898319111) + this.GetTop().ToString());
        output.AppendLine(ResourceStrings.ResolveString(1898319159) + this.GetLeft().ToString());
    }
}
