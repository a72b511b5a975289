/// <summary>
/// Holds the fields of a stretch-DIB metafile record and writes them as binary after the base
/// record data, with a variable size that depends on the attached bitmap. Describe produces a
/// labeled text dump of the same fields in the same order.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_STRETCHDIB, SizeIsVariable = true)]
internal sealed class StretchDibRecord : WmfRecord2 {
    /// <summary>
    /// The fields follow the write order: raster operation, color usage, then height, width, y and
    /// x for the source, and then the same four for the destination.
    /// </summary>
    private RasterOperation rasterOperation;
    private ColorUsage colorUsage;
    private short srcHeight;
    private short srcWidth;
    private short srcY;
    private short srcX;
    private short destHeight;
    private short destWidth;
    private short destY;
    private short destX;
    private BitmapDataBlock dibBitmap;

    public StretchDibRecord() {
    }

    public RasterOperation GetRasterOperation() {
        return rasterOperation;
    }

    public void SetRasterOperation(RasterOperation value) {
        rasterOperation = value;
    }

    public ColorUsage GetColorUsage() {
        return colorUsage;
    }

    public void SetColorUsage(ColorUsage value) {
        colorUsage = value;
    }

    public short GetSrcHeight() {
        return srcHeight;
    }

    public void SetSrcHeight(short value) {
        srcHeight = value;
    }

    public short GetSrcWidth() {
        return srcWidth;
    }

    public void SetSrcWidth(short value) {
        srcWidth = value;
    }

    public short GetSrcY() {
        return srcY;
    }

    public void SetSrcY(short value) {
        srcY = value;
    }

    public short GetSrcX() {
        return srcX;
    }

    public void SetSrcX(short value) {
        srcX = value;
    }

    public short GetDestHeight() {
        return destHeight;
    }

    public void SetDestHeight(short value) {
        destHeight = value;
    }

    public short GetDestWidth() {
        return destWidth;
    }

    public void SetDestWidth(short value) {
        destWidth = value;
    }

    public short GetDestY() {
        return destY;
    }

    public void SetDestY(short value) {
        destY = value;
    }

    public short GetDestX() {
        return destX;
    }

    public void SetDestX(short value) {
        destX = value;
    }

    public BitmapDataBlock GetDibBitmap() {
        return dibBitmap;
    }

    public void SetDibBitmap(BitmapDataBlock value) {
        dibBitmap = value;
    }

    public override void Write(System.IO.BinaryWriter writer) {
        // The size is set before base.Write runs: 28 fixed bytes plus the bitmap's byte length, or
        // 0 without a bitmap, so a 1000-byte bitmap gives 1028. This method itself writes 22 of
        // those fixed bytes: 4 for the raster operation, 2 for color usage and 2 for each of the
        // eight shorts.
        SetByteSize((uint) (28 + (GetDibBitmap() == null ? 0 : GetDibBitmap().GetByteLength())));
        base.Write(writer);
        // The enum values are cast to uint and ushort, fixing their widths at 4 and 2 bytes;
        // reordering these writes changes the record layout.
        writer.Write((uint) GetRasterOperation());
        writer.Write((ushort) GetColorUsage());
        writer.Write(GetSrcHeight());
        writer.Write(GetSrcWidth());
        writer.Write(GetSrcY());
        writer.Write(GetSrcX());
        writer.Write(GetDestHeight());
        writer.Write(GetDestWidth());
        writer.Write(GetDestY());
        writer.Write(GetDestX());
        // The bitmap follows the fixed fields, and its length is what the size above adds on top
        // of 28.
        BinaryWriterExtensions.Serialize(writer, GetDibBitmap());
    }

    protected override void Describe(System.Text.StringBuilder builder) {
        base.Describe(builder);
        builder.AppendLine(StringTable.GetLabel(-535789549) + GetRasterOperation().ToString());
        builder.AppendLine(StringTable.GetLabel(-535788233) + GetColorUsage().ToString());
        builder.AppendLine(StringTable.GetLabel(-535788198) + GetSrcHeight().ToString());
        builder.AppendLine(StringTable.GetLabel(-535788212) + GetSrcWidth().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789509) + GetSrcY().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789528) + GetSrcX().ToString());
        builder.AppendLine(StringTable.GetLabel(-535788163) + GetDestHeight().ToString());
        builder.AppendLine(StringTable.GetLabel(-535788192) + GetDestWidth().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789502) + GetDestY().ToString());
        builder.AppendLine(StringTable.GetLabel(-535789456) + GetDestX().ToString());
        // This label line is written even without a bitmap; the bitmap's own debug text follows
        // only when one is set.
        builder.AppendLine(StringTable.GetLabel(-535787155));
        GetDibBitmap()?.AppendDebugString(builder);
    }
}
