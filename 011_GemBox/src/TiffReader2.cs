/*
 * Reads TIFF-style directory entries from a byte array wrapped in a MemoryStream. ReadEntries sets
 * the byte order and returns an empty list unless the next value is 42. It then reads the first
 * directory, reads a second offset as a GPS directory whose entries set the primary and secondary
 * offsets, and finally loads values and subdirectories.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffReader2 : ByteStreamReader
{
    public TiffReader2(byte[] input) : this(input, null)
    {
    }

    public TiffReader2(byte[] input, MemoryPool observer) : base(new MemoryStream(input ?? throw new ArgumentNullException(StringTable.GetString(-1060744763))), observer)
    {
    }

    public List<IValueNode> ReadEntries()
    {
        var ifds = new List<IValueNode>();
        // The marker reads the same in either byte order, so it can be read before endianness is
        // set. Any other value selects big-endian.
        SetBigEndian(ReadUInt16() != 0x4949);

        // 42 is a magic number.
        if (ReadUInt16() != 42)
        {
            return ifds;
        }

        var ifd0Offset = ReadUInt32();

        ReadDirectory(ifds, ifd0Offset);

        var gpsIfdOffsetIndex = ReadUInt32();

        ReadGpsDirectory(gpsIfdOffsetIndex);

        LoadValues(ifds);
        LoadSubDirectories(ifds);

        return ifds;
    }

    private void ReadGpsDirectory(uint gpsIfdOffsetIndex)
    {
        if (gpsIfdOffsetIndex == 0)
            return;

        var gpsSubIfds = new List<IValueNode>();

        ReadDirectory(gpsSubIfds, gpsIfdOffsetIndex);

        foreach (TiffEntry gpsSubIfd in gpsSubIfds)
        {
            if (gpsSubIfd == CodeBase.GetPrimaryCode())
            {
                SetPrimaryOffset(((UnsignedLongObject)(object)gpsSubIfd).GetValue());
            }
            else if (gpsSubIfd == CodeBase.GetSecondaryCode())
            {
                SetSecondaryOffset(((UnsignedLongObject)(object)gpsSubIfd).GetValue());
            }
        }
    }
}
