/*
 * Reads and checks the 512-byte header of a compound file and exposes its fields. The constructor
 * rewinds the stream and reads the header. A wrong signature is rejected with an exception chosen
 * by what the bytes look like instead. The constructor then picks the sector format from byte 30,
 * reads six int fields at fixed offsets, and skips extra bytes when the sector format's offset is
 * above 512. The header bytes are kept so that GetDifatEntries can read its table later.
 */
using System;
using System.IO;

internal sealed class CompoundFileHeader
{
  // See https://msdn.microsoft.com/en-us/library/dd926189.aspx.

  private const long Signature = -2226271756974174256L;

  private SectorPosition sectorFormat;

  private int fatSectorCount;

  private int directoryStart;

  private int miniFatStart;

  private int miniFatCount;

  private int difatStart;

  private int difatCount;

  private byte[] header;

  public CompoundFileHeader(Stream stream)
  {
    //Check the file siganture and get info on Format.
    stream.Position = 0;
    header = this.ReadHeader(stream);

    long signature = LittleEndianHelper.ReadInt64(header, 0);
    // If the four leading bytes match FileSignatures.mxm, the result is WorkbookArgumentException.
    // A masked match of the signature gives ArgumentException. Anything else gives IOException
    // naming both signatures.
    if (signature != Signature)
    {
      if (header[0] == FileSignatures.mxm[0] && header[1] == FileSignatures.mxm[1] && header[2] == FileSignatures.mxm[2] && header[3] == FileSignatures.mxm[3])
        throw new WorkbookArgumentException(StringTable.GetLabel(-535705799));

      if ((signature & -31525197391593473L) == 4503608217567241L)
        throw new ArgumentException(StringTable.GetLabel(-535705968));

      throw new IOException(StringTable.GetLabel(-535705913) + SignatureToString(signature) + StringTable.GetLabel(-535706560) + SignatureToString(Signature));
    }

    // Only 12 and 9 are accepted; any other value throws.
    if (header[30] == (byte)12)
      sectorFormat = FileSignatures.mxl;
    else if (header[30] == (byte)9)
      sectorFormat = FileSignatures.mxk;
    else
      throw new IOException(StringTable.GetLabel(-535705667) + header[30].ToString() + StringTable.GetLabel(-535705634));

    fatSectorCount = new ByteSegment2(44, header).GetCrc();
    directoryStart = new ByteSegment2(48, header).GetCrc();
    miniFatStart = new ByteSegment2(60, header).GetCrc();
    miniFatCount = new ByteSegment2(64, header).GetCrc();
    difatStart = new ByteSegment2(68, header).GetCrc();
    difatCount = new ByteSegment2(72, header).GetCrc();

    // The bytes between 512 and sectorFormat.GetOffset() are read and dropped, so the stream ends
    // up past them.
    if (sectorFormat.GetOffset() != 512)
    {
      byte[] buff = new byte[sectorFormat.GetOffset() - 512];
      StreamIO.abka(stream, buff);
    }
  }

  private byte[] ReadHeader(Stream s)
  {
    const int headerSize = 512;
    byte[] retval = new byte[headerSize];

    int ret = StreamIO.abka(s, retval);
    if (ret != headerSize)
      this.ThrowUnexpectedEnd(ret, headerSize);

    return retval;
  }

  private static string SignatureToString(long i)
  {
    return new string(ByteCodec.cbka(i));
  }

  private void ThrowUnexpectedEnd(int actual, int expected)
  {
    if (actual < 0)
      actual = 0;

    string writes = StringTable.GetLabel(-535606330) + (actual == 1 ? string.Empty : StringTable.GetLabel(-535622568));
    throw new IOException(StringTable.GetLabel(-535705603) + actual.ToString() + writes + StringTable.GetLabel(-535705838) + expected.ToString() + StringTable.GetLabel(-535617722));
  }

  public int GetDirectoryStart()
  {
    return directoryStart;
  }

  public int GetMiniFatStart()
  {
    return miniFatStart;
  }

  public int GetFatSectorCount()
  {
    return fatSectorCount;
  }

  public int[] GetDifatEntries()
  {
    int[] retval = new int[109];
    // 109 entries of 4 bytes starting at offset 76 end at 76 + 436 = 512, the end of the header
    // buffer.
    int pos = 76; //start at the end of the Header Structure

    for (int i = 0; i < 109; i++)
    {
      retval[i] = LittleEndianHelper.ReadInt32(header, pos);
      pos += 4;
    }

    return retval;
  }

  public int GetDifatCount()
  {
    return difatCount;
  }

  public int GetDifatStart()
  {
    return difatStart;
  }

  public SectorPosition GetSectorFormat()
  {
    return sectorFormat;
  }
}
