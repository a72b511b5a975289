/*
 * A 40-byte bitmap info header read and written field by field in little-endian order. The layout
 * is size, width, height, planes, bit count, compression, image size, horizontal and vertical
 * pixels per meter, colors used and colors important. The plane count is fixed at 1 and checked on
 * read.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.IO;
using System.Text;

[VariableSize(Size = 40)]
internal sealed class TableHeader : BinaryRecord2, BitmapHeader, IBinaryRecord
{
    private uint size;
    private int width;
    private int height;
    private BitmapBitCountMode bitCount;
    private BitmapCompression compression;
    private uint imageSize;
    private int xPelsPerMeter;
    private int yPelsPerMeter;
    private uint colorsUsed;
    private uint colorsImportant;

    /// <summary>
    /// The size defaults to 40, the total of the fields written by Save: 4+4+4+2+2+4+4+4+4+4+4.
    /// </summary>
    public TableHeader() => this.SetSize(40);

    public uint GetSize3() => this.size;

    public void SetSize(uint value) => this.size = value;

    public int GetWidth() => this.width;

    public void SetWidth(int value) => this.width = value;

    public int GetHeight() => this.height;

    public void SetHeight(int value) => this.height = value;

    /// <summary>
    /// Planes are not stored; the value is always 1, both when checking reads and when writing.
    /// </summary>
    public ushort GetPlanes() => 1;

    public BitmapBitCountMode GetBitCount() => this.bitCount;

    public void SetBitCount(BitmapBitCountMode value) => this.bitCount = value;

    public BitmapCompression GetCompression() => this.compression;

    public void SetCompression(BitmapCompression value) => this.compression = value;

    public uint GetImageSize() => this.imageSize;

    public void SetImageSize(uint value) => this.imageSize = value;

    public int GetXPelsPerMeter() => this.xPelsPerMeter;

    public void SetXPelsPerMeter(int value) => this.xPelsPerMeter = value;

    public int GetYPelsPerMeter() => this.yPelsPerMeter;

    public void SetYPelsPerMeter(int value) => this.yPelsPerMeter = value;

    public uint GetColorsUsed() => this.colorsUsed;

    public void SetColorsUsed(uint value) => this.colorsUsed = value;

    public uint GetColorsImportant() => this.colorsImportant;

    public void SetColorsImportant(uint value) => this.colorsImportant = value;

    public override void Load(
        BinaryReader reader) => this.ReadFrom(reader, true);

    /// <summary>
    /// With readSize false the caller has already consumed the size field, and the stored size is
    /// kept.
    /// </summary>
    public void ReadFrom(BinaryReader reader, bool readSize)
    {
        if (readSize)

        {
            this.SetSize(reader.ReadUInt32());
        }

        this.SetWidth(reader.ReadInt32());
        this.SetHeight(reader.ReadInt32());
        // Any plane count other than 1 throws a FontFormatException before the remaining fields
        // are read.
        if (reader.ReadUInt16() != this.GetPlanes())

        {
            throw new FontFormatException(ResourceStrings.GetString(-1865296541));
        }

        // Bit count and compression are cast straight from raw integers, so values outside the
        // enums are kept as they are.
        this.SetBitCount((BitmapBitCountMode)reader.ReadUInt16());
        this.SetCompression((BitmapCompression)reader.ReadUInt32());
        this.SetImageSize(reader.ReadUInt32());
        this.SetXPelsPerMeter(reader.ReadInt32());
        this.SetYPelsPerMeter(reader.ReadInt32());
        this.SetColorsUsed(reader.ReadUInt32());
        this.SetColorsImportant(reader.ReadUInt32());
    }

    public override void Save(
        BinaryWriter writer)
    {
        // Save always writes the size field, so a header read with readSize false still
        // round-trips at full length.
        writer.Write(this.GetSize3());
        writer.Write(this.GetWidth());
        writer.Write(this.GetHeight());
        writer.Write(this.GetPlanes());
        writer.Write((ushort)this.GetBitCount());
        writer.Write((uint)this.GetCompression());
        writer.Write(this.GetImageSize());
        writer.Write(this.GetXPelsPerMeter());
        writer.Write(this.GetYPelsPerMeter());
        writer.Write(this.GetColorsUsed());
        writer.Write(this.GetColorsImportant());
    }

    public override void AppendDescription(
        StringBuilder builder)
    {
        // Each field is appended as a resource-string label followed by its value, in file order.
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.GetString(-1865296615) +
                     this.GetSize3());
        builder.AppendLine(ResourceStrings.GetString(-1865296197) +
                     this.GetWidth());
        builder.AppendLine(ResourceStrings.GetString(-1865296212) +
                     this.GetHeight());
        builder.AppendLine(ResourceStrings.GetString(-1865296248) +
                     this.GetPlanes());
        builder.AppendLine(ResourceStrings.GetString(-1865296523) +
                     this.GetBitCount());
        builder.AppendLine(ResourceStrings.GetString(-1865296475) +
                     this.GetCompression());
        builder.AppendLine(ResourceStrings.GetString(-1865296496) +
                     this.GetImageSize());
        builder.AppendLine(ResourceStrings.GetString(-1865296499) +
                     this.GetXPelsPerMeter());
        builder.AppendLine(ResourceStrings.GetString(-1865296410) +
                     this.GetYPelsPerMeter());
        builder.AppendLine(ResourceStrings.GetString(-1865296417) +
                     this.GetColorsUsed());
        builder.AppendLine(ResourceStrings.GetString(-1865296436) +
                     this.GetColorsImportant());
    }
}
