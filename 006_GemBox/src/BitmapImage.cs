/*
 * Holds one device-independent bitmap as three parts: a header, an optional color table and pixel
 * bytes. It moves that bitmap between a record stream and a standalone BMP byte stream. Read picks
 * the header type from the first size field, then works out from that header how many color-table
 * bytes and pixel bytes follow. Write emits the parts back as a record padded to an even length.
 * ToStream puts a 14-byte file header in front of the same parts.
 */
using System;
using System.IO;
using System.Text;

#nullable disable
[VariableSize(SizeIsVariable = true)]
internal sealed class BitmapImage : BinaryRecord2
{
  private BitmapHeader header;
  private byte[] colorTable;
  private byte[] pixelData;

  public BitmapImage()
  {
  }

  public BitmapHeader GetHeader() => this.header;

  public void SetHeader(BitmapHeader value) => this.header = value;

  public byte[] GetColorTable() => this.colorTable;

  public void SetColorTable(byte[] value) => this.colorTable = value;

  public byte[] GetPixelData() => this.pixelData;

  public void SetPixelData(byte[] value) => this.pixelData = value;

  public override int GetSize()
  {
    // A null color table or pixel array counts as zero bytes here.
    return this.GetHeader().GetSize() + (this.GetColorTable() != null ? this.GetColorTable().Length : 0) + (this.GetPixelData() != null ? this.GetPixelData().Length : 0);
  }

  public override void Read(BinaryReader reader)
  {
    // The first 32-bit value is the header's own size field: 12 selects the core header, and any
    // other value selects the info-style TableHeader.
    if (reader.ReadUInt32() == 12u)
    {
      BitmapCoreHeader coreHeader = new BitmapCoreHeader();
      coreHeader.ReadFrom(reader, false);
      this.SetHeader(coreHeader);
    }
    else
    {
      TableHeader infoHeader = new TableHeader();
      infoHeader.ReadFrom(reader, false);
      this.SetHeader(infoHeader);
    }

    long colorTableSize;
    BitmapHeader currentHeader = this.GetHeader();
    BitmapCoreHeader core = currentHeader as BitmapCoreHeader;
    TableHeader info = currentHeader as TableHeader;
    if (core != null)
    {
      // Core headers use three bytes per palette entry, so 8 bits per pixel gives (1 << 8) * 3 =
      // 768 bytes; more than 8 bits means no palette is read.
      if ((int) core.GetRecordKind() <= 8)
        colorTableSize = (1 << (int) core.GetRecordKind()) * 3;
      else
        colorTableSize = 0;
    }
    else if (info != null)
    {
      // Info headers use four bytes per entry. BI_BITFIELDS reads exactly 12 bytes, which is three
      // 32-bit masks. Otherwise a non-zero colors-used count wins, so 16 colors give 64 bytes.
      // Only when that count is zero does the bit count decide, so 4 bits give 16 * 4 = 64 bytes.
      if (info.GetCompression() == BitmapCompression.BI_BITFIELDS)
        colorTableSize = 12;
      else if (info.GetColorsUsed() != 0u)
        colorTableSize = (long) info.GetColorsUsed() * 4L;
      else if ((int) info.GetBitCount() <= 8)
        colorTableSize = (1 << (int) info.GetBitCount()) * 4;
      else
        colorTableSize = 0;
    }
    else
    {
      colorTableSize = 0;
    }
    this.SetColorTable(BitmapImage.ReadBlock(reader, colorTableSize));

    BitmapCoreHeader coreForPixels = this.GetHeader() as BitmapCoreHeader;
    if (coreForPixels != null)
    {
      // Each row is padded to a multiple of 32 bits: (bits + 31) & -32 rounds up, the division by
      // 8 turns bits into bytes, and the result is multiplied by the absolute row count.
      long length = (((long) coreForPixels.GetMajorVersion() * coreForPixels.GetFormatVersion() * (int) coreForPixels.GetRecordKind() + 31L) & -32L) / 8L * Math.Abs((long) (int) coreForPixels.GetMinorVersion());
      this.SetPixelData(BitmapImage.ReadBlock(reader, length));
      return;
    }

    TableHeader infoForPixels = this.GetHeader() as TableHeader;
    if (infoForPixels != null)
    {
      BitmapCompression compression = infoForPixels.GetCompression();
      if (compression == BitmapCompression.BI_RGB || compression == BitmapCompression.BI_BITFIELDS || compression == BitmapCompression.BI_CMYK)
      {
        // Uncompressed, bitfield and CMYK data are sized from the dimensions. For example, width
        // 10, one plane and 24 bits give (240 + 31) & -32 = 256 bits, which is 32 bytes per row. A
        // height of -5 then gives 32 * 5 = 160 bytes.
        long length = (((long) infoForPixels.GetWidth() * infoForPixels.GetPlanes() * (int) infoForPixels.GetBitCount() + 31L) & -32L) / 8L * Math.Abs((long) infoForPixels.GetHeight());
        this.SetPixelData(BitmapImage.ReadBlock(reader, length));
        return;
      }
      // Other compressions cannot be sized from the dimensions, so the byte count comes from the
      // header's image size field.
      this.SetPixelData(BitmapImage.ReadBlock(reader, (long) infoForPixels.GetImageSize()));
    }
  }

  /// <summary>
  /// Negative lengths are rejected. On a seekable stream the length is clipped to the bytes left,
  /// so an oversized header value yields a short array rather than an exception. Anything still
  /// above int.MaxValue is rejected because ReadBytes takes an int.
  /// </summary>
  private static byte[] ReadBlock(BinaryReader reader, long length)
  {
    if (length < 0L)
      throw new InvalidDataException();
    Stream baseStream = reader.BaseStream;
    if (baseStream.CanSeek)
      length = Math.Min(length, Math.Max(0L, baseStream.Length - baseStream.Position));
    if (length > int.MaxValue)
      throw new InvalidDataException();
    return reader.ReadBytes((int) length);
  }

  internal MemoryStream ToStream()
  {
    int colorTableLength = this.GetColorTable()?.Length ?? 0;
    int pixelDataLength = this.GetPixelData()?.Length ?? 0;
    // The file header is 14 bytes: a 2-byte signature, the 4-byte file size, two 2-byte reserved
    // fields and the 4-byte pixel offset. The pixels therefore start after this header, the bitmap
    // header and the color table.
    int pixelDataOffset = 14 + this.GetHeader().GetSize() + colorTableLength;
    int fileSize = pixelDataOffset + pixelDataLength;
    MemoryStream stream = new MemoryStream(fileSize);
    // leaveOpen is true so that disposing the writer flushes it without closing the MemoryStream
    // that is returned.
    using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
    {
      // "BM" file signature
      writer.Write((ushort) 19778);
      writer.Write((uint) fileSize);
      writer.Write((ushort) 0);
      writer.Write((ushort) 0);
      writer.Write((uint) pixelDataOffset);
      this.GetHeader().Save(writer);
      if (colorTableLength != 0)
        writer.Write(this.GetColorTable());
      if (pixelDataLength != 0)
        writer.Write(this.GetPixelData());
    }
    // Rewound so the caller reads from the signature onward.
    stream.Position = 0L;
    return stream;
  }

  public override void Write(BinaryWriter writer)
  {
    this.GetHeader().Save(writer);
    if (this.GetColorTable() != null)
      writer.Write(this.GetColorTable());
    writer.Write(this.GetPixelData());
    // An odd pixel-data length is followed by one zero byte, so the written record ends on an even
    // byte count.
    if (this.GetPixelData().Length % 2 == 1)
      writer.Write((byte) 0);
  }

  public override void AppendDescription(StringBuilder builder)
  {
    // Appends three lines, each after a resource-string label: the header's key, then the byte
    // descriptions of the color table and of the pixel data.
    builder.AppendLine(ResourceStrings.GetString(-1865299043) + this.GetHeader().GetKey());
    builder.AppendLine(ResourceStrings.GetString(-1865298954) + WmfRecordRegistry.DescribeBytes(this.GetColorTable()));
    builder.AppendLine(ResourceStrings.GetString(-1865298970) + WmfRecordRegistry.DescribeBytes(this.GetPixelData()));
  }
}
