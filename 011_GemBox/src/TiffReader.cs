/*
 * Reads a TIFF header's version and first directory offset in the byte order set by the
 * constructor; the stream must already be past the two byte-order bytes.
 */
using System.IO;

internal sealed class TiffReader : ByteStreamReader
{
    private bool isBigTiff;
    private ulong firstIfdOffset;

    public TiffReader(Stream stream, ByteOrder byteOrder) : base(stream, null)
    {
        SetBigEndian(byteOrder is ByteOrder.BigEndian);
    }

    public bool GetIsBigTiff()
    {
        return isBigTiff;
    }

    private void SetIsBigTiff(bool value)
    {
        isBigTiff = value;
    }

    public ulong GetFirstIfdOffset()
    {
        return firstIfdOffset;
    }

    private void SetFirstIfdOffset(ulong value)
    {
        firstIfdOffset = value;
    }

    public void ReadHeader()
    {
        ushort version = ReadUInt16();

        // 42 means classic TIFF with a 32-bit offset; 43 means BigTiff, which must declare 8-byte
        // offsets and a zero reserved word before its 64-bit offset; anything else is an invalid
        // format.
        if (version == 42)
        {
            SetIsBigTiff(false);

            SetFirstIfdOffset(ReadUInt32());
        }

        // Big Tiff (https://www.awaresystems.be/imaging/tiff/bigtiff.html).
        else if (version == 43)
        {
            SetIsBigTiff(true);

            ushort offsetSize = ReadUInt16();
            ushort reserved = ReadUInt16();

            if (offsetSize == 8 && reserved == 0)
            {
                SetFirstIfdOffset(ReadUInt64());
            }
            else ErrorHelper.ThrowInvalidFormat();
        }
        else ErrorHelper.ThrowInvalidFormat();
    }
}
