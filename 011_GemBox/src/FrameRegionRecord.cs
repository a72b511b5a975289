/// <summary>
/// Represents a frame region record.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_FRAMEREGION, Size = 7u)]
internal sealed class FrameRegionRecord : WmfRecordBase
{
    /// <summary>
    /// The fields are read and written in this order as two unsigned and two signed 16-bit values,
    /// so reordering them breaks the round trip.
    /// </summary>
    private ushort regionSize;
    private ushort frameWidth;
    private short frameHeight;
    private short frameDepth;

    public FrameRegionRecord()
    {
    }

    public ushort GetRegionSize()
    {
        return this.regionSize;
    }

    public void SetRegionSize(ushort hRgn)
    {
        this.regionSize = hRgn;
    }

    public ushort GetFrameWidth()
    {
        return this.frameWidth;
    }

    public void SetFrameWidth(ushort nBrush)
    {
        this.frameWidth = nBrush;
    }

    public short GetFrameHeight()
    {
        return this.frameHeight;
    }

    public void SetFrameHeight(short width)
    {
        this.frameHeight = width;
    }

    public short GetFrameDepth()
    {
        return this.frameDepth;
    }

    public void SetFrameDepth(short height)
    {
        this.frameDepth = height;
    }

    /// <summary>
    /// Reads the record from the specified <see cref="System.IO.BinaryReader"/> instance.
    /// </summary>
    /// <param name="reader">The <see cref="System.IO.BinaryReader"/> instance.</param>
    public override void __n3feeae33f01038b13b820d0b(System.IO.BinaryReader reader)
    {
        // Reads the fields in declaration order, and writing must keep the same order.
        this.SetRegionSize(reader.ReadUInt16());
        this.SetFrameWidth(reader.ReadUInt16());
        this.SetFrameHeight(reader.ReadInt16());
        this.SetFrameDepth(reader.ReadInt16());
    }

    /// <summary>
    /// Writes the record to the specified <see cref="System.IO.BinaryWriter"/> instance.
    /// </summary>
    /// <param name="writer">The <see cref="System.IO.BinaryWriter"/> instance.</param>
    public override void __n4566adbcecd4dc6d93a4fb75(System.IO.BinaryWriter writer)
    {
        // The base header is written first, followed by the four 16-bit fields.
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(this.GetRegionSize());
        writer.Write(this.GetFrameWidth());
        writer.Write(this.GetFrameHeight());
        writer.Write(this.GetFrameDepth());
    }

    /// <summary>
    /// Appends debug representation of the record to be specified
    /// <see cref="System.Text.StringBuilder"/> instance.
    /// </summary>
    /// <param name="stringBuilder">The target <see cref="System.Text.StringBuilder"/> instance.</param>
    protected override void __n05a3c5f34523ed1a9ae3d8cc(System.Text.StringBuilder stringBuilder)
    {
        base.__n05a3c5f34523ed1a9ae3d8cc(stringBuilder);

        // The labels follow the record layout rather than the property names, so the two
        // intentionally differ.
        stringBuilder.AppendLine("\tRegion Index: " + this.GetRegionSize());
        stringBuilder.AppendLine("\tBrush: " + this.GetFrameWidth());
        stringBuilder.AppendLine("\tWidth: " + this.GetFrameHeight());
        stringBuilder.AppendLine("\tHeight: " + this.GetFrameDepth());
    }
}
