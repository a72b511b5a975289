/// <summary>
/// Variable-size record of a start index, width, height, end index, a format version that must be
/// 1, bits per pixel and pixel data. Read and Write use the same order: four 16-bit values, the
/// version byte, the bits-per-pixel byte, then the data.
/// </summary>
[LayoutAttribute(SizeIsVariable = true)]
internal sealed class LookupTableBox : StructureBase {
    private short startIndex;
    private short width;
    private short height;
    private short endIndex;
    private byte bitsPerPixel;
    private byte[] data;
    public LookupTableBox() {
    }
    public short GetStartIndex() {
        return startIndex;
    }
    public void SetStartIndex(short value) {
        startIndex = value;
    }
    public short GetWidth() {
        return width;
    }
    public void SetWidth(short value) {
        width = value;
    }
    public short GetHeight() {
        return height;
    }
    public void SetHeight(short value) {
        height = value;
    }
    public short GetEndIndex() {
        return endIndex;
    }
    public void SetEndIndex(short value) {
        endIndex = value;
    }
    public byte FormatVersion() {
        return 1;
    }
    public byte GetBitsPerPixel() {
        return bitsPerPixel;
    }
    public void SetBitsPerPixel(byte value) {
        bitsPerPixel = value;
    }
    public byte[] GetData() {
        return data;
    }
    public void SetData(byte[] value) {
        data = value;
    }
    public override int __n88a7188abeaf9d236c756bd1() {
        // Ten header bytes (four shorts and two single bytes) plus the data length; missing data
        // counts as 0.
        return 10 + (GetData() != null ? GetData().Length : 0);
    }
    public override void Read(System.IO.BinaryReader reader) {
        SetStartIndex(reader.ReadInt16());
        SetWidth(reader.ReadInt16());
        SetHeight(reader.ReadInt16());
        SetEndIndex(reader.ReadInt16());
        if (reader.ReadByte() != FormatVersion()) {
            throw new InvalidFormatException(ResourceStrings.ResolveString(1898318438));
        }
        SetBitsPerPixel(reader.ReadByte());
        // Each row's bits are rounded up to whole 16-bit words and then counted in bytes. For
        // example, width 5 at 4 bits is 20 bits; (20 + 15) >> 4 = 2 words, and << 1 gives 4 bytes.
        // With height 3, 12 bytes are read.
        int channels = ((GetWidth() * GetBitsPerPixel() + 15) >> 4) << 1;
        int bytes = channels * GetHeight();
        // ReadBytes returns fewer bytes if the stream ends early, so the data can be shorter than
        // the computed size.
        SetData(reader.ReadBytes(bytes));
    }
    public override void Write(System.IO.BinaryWriter writer) {
        writer.Write(GetStartIndex());
        writer.Write(GetWidth());
        writer.Write(GetHeight());
        writer.Write(GetEndIndex());
        writer.Write(FormatVersion());
        writer.Write(GetBitsPerPixel());
        // Data must be set first, because BinaryWriter.Write throws on a null array.
        writer.Write(GetData());
    }
    /// <summary>
    /// Adds one labelled line per field, with the data rendered by TextEncodings.afem.
    /// </summary>
    public override void Describe(System.Text.StringBuilder builder) {
        base.Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898318514) + GetStartIndex());
        builder.AppendLine(ResourceStrings.ResolveString(1898318496) + GetWidth());
        builder.AppendLine(ResourceStrings.ResolveString(1898318551) + GetHeight());
        builder.AppendLine(ResourceStrings.ResolveString(1898318535) + GetEndIndex());
        builder.AppendLine(ResourceStrings.ResolveString(1898318579) + FormatVersion());
        builder.AppendLine(ResourceStrings.ResolveString(1898318563) + GetBitsPerPixel());
        builder.AppendLine(ResourceStrings.ResolveString(1898318606) + TextEncodings.afem(GetData()));
    }
}
