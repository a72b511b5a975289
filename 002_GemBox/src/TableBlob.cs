/// <summary>
/// Holds one resource's raw bytes together with its offset and flag value, and writes them back
/// out. Create writes the offset twice, flushing the second time, then a zero. It then reads a
/// big-endian 32-bit size and that many bytes, writes another zero, and reads the flag bits
/// according to isRandomAccess. BuildTable writes the byte length and the bytes, returns the flags
/// through its out parameter, and returns the offset.
/// </summary>
internal sealed class TableBlob : RawTableBase
{
  private readonly byte[] data;
  private readonly uint resourceOffset, flags;

  private TableBlob(byte[] xpsFontResourceBufferArray, uint xpsFontResourceFontFileBufferOffset, uint xpsFontResourceFontFileBufferLength)
  {
    this.data = xpsFontResourceBufferArray;
    this.resourceOffset = xpsFontResourceFontFileBufferOffset;
    this.flags = xpsFontResourceFontFileBufferLength;
  }

  internal static TableBlob Create(FieldReader resourcesReader, uint resourceOffset, bool isRandomAccess)
  {
    resourcesReader.WriteUInt32(resourceOffset);
    resourcesReader.WriteUInt32AndFlush(resourceOffset);

    resourcesReader.WriteUInt32(0);

    var RESOURCE_SIze = resourcesReader.ReadUInt32Be();
    var resourceBytes = new byte[RESOURCE_SIze];
    resourcesReader.ReadBytes(resourceBytes, 0, resourceBytes.Length);

    resourcesReader.WriteUInt32(0);

    var familyNamesOffsetBufferLength = resourcesReader.ReadFlagBits(isRandomAccess);

    return new TableBlob(resourceBytes, resourceOffset, familyNamesOffsetBufferLength);
  }

  internal override uint BuildTable(PackedWriter metadata, out uint? xpsFontResourceFontFileBufferOffset)
  {
    metadata.SetLength((uint)this.data.Length);
    metadata.WriteBytes(this.data, 0, this.data.Length);

    xpsFontResourceFontFileBufferOffset = this.flags;

    return this.resourceOffset;
  }
}
