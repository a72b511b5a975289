/*
 * Reads and writes an OLE native package record: a 4-byte little-endian size followed by one of
 * three layouts. The byte constructor detects the layout. Parsed is a version, label, file path,
 * flags, OS type, source path and a sized data block. Compact is a version and raw data, and
 * unparsed is raw data only. The constructor then copies the payload. WriteTo writes the stored
 * layout back with a fresh size prefix, and the setters let callers build or change a package; the
 * first constructor marks it as parsed.
 */
using System;
using System.IO;
using System.Text;
using External.NPOI.POIFS.FileSystem;

internal sealed class Ole10NativePackage
{
    private enum PackageFormat : int
    {
        parsed = 0,
        unparsed = 1,
        compact = 2,
    }

    /// <summary>
    /// The size prefix as read. GetTotalSize returns it, and the setters do not update it.
    /// </summary>
    private int recordSize;

    private String label;

    private String filePath;

    private short flags;

    private String sourcePath;

    private byte[] nativeData;

    /// <summary>
    /// Written after the data in the parsed layout but never read by the byte constructor, so it
    /// stays 0 unless it is set.
    /// </summary>
    private short trailer;

    private PackageFormat format;

    private short version = (short)2;
    private short osType = (short)3;

    public Ole10NativePackage(String label, String fileName, String command, byte[] data)
    {
        SetLabel(label);
        SetFilePath(fileName);
        SetSourcePath(command);
        SetData(data);

        format = PackageFormat.parsed;
    }

    [Obsolete("parameter plain is ignored, use {@link #Ole10Native(byte[],int)}")]
    public Ole10NativePackage(byte[] data, int offset, bool plain) : this(data, offset)
    {
    }

    public Ole10NativePackage(byte[] data, int offset)
    {
        int totalSize;
        int pos = offset;

        if (data.Length < offset + 2)
        {
            throw new InvalidFormatException(StringTable.GetLabel(-535708432));
        }

        recordSize = LittleEndianHelper.ReadInt32(data, pos);

        pos += 4;

        format = PackageFormat.unparsed;

        // A 16-bit value of 2 after the size selects parsed or compact. The first byte after it
        // decides which: a control character means compact, otherwise it is taken as the start of
        // the label. Any other value means unparsed.
        if (LittleEndianHelper.ReadInt16(data, pos) == 2)
        {
            if (Char.IsControl((Char)data[pos + 2]))
                format = PackageFormat.compact;
            else
                format = PackageFormat.parsed;
        }

        switch (format)
        {
            case PackageFormat.parsed:
                totalSize = 0;

                version = LittleEndianHelper.ReadInt16(data, pos);
                pos += 2;

                // The length includes the terminating zero, so len - 1 bytes are decoded and pos
                // skips past the terminator.
                int len = GetStringLength(data, pos);
                label = ByteConverter.mwn(data, pos, len - 1);
                pos += len;

                len = GetStringLength(data, pos);
                filePath = ByteConverter.mwn(data, pos, len - 1);
                pos += len;

                flags = LittleEndianHelper.ReadInt16(data, pos);
                pos += 2;

                osType = LittleEndianHelper.ReadInt16(data, pos);
                pos += 2;

                // Unlike the label and the file path, the source path has an explicit 32-bit
                // length, and that length counts its terminator.
                len = LittleEndianHelper.ReadInt32(data, pos);
                pos += 4;

                sourcePath = ByteConverter.mwn(data, pos, len - 1);
                pos += len;

                if (recordSize < pos)
                {
                    throw new InvalidFormatException(StringTable.GetLabel(-535708648));
                }

                totalSize = LittleEndianHelper.ReadInt32(data, pos);
                pos += 4;

                // The data size must be non-negative and fit in the record size left after the
                // bytes that precede the data-size field.
                if ((totalSize < 0) || (recordSize - (pos - 4) < totalSize))
                {
                    throw new InvalidFormatException(StringTable.GetLabel(-535708648));
                }

                break;
            case PackageFormat.compact:
                version = LittleEndianHelper.ReadInt16(data, pos);
                pos += 2;

                // Compact data is the whole record minus the 2 version bytes.
                totalSize = recordSize - 2;

                break;
            case PackageFormat.unparsed:
            default:
                totalSize = recordSize;
                break;
        }

        // A final check for every layout that the payload fits in the actual array.
        if ((totalSize < 0) || (data.Length - pos < totalSize))
        {
            throw new InvalidFormatException(StringTable.GetLabel(-535708648));
        }

        nativeData = new byte[totalSize];
        Array.Copy(data, pos, nativeData, 0, totalSize);
        pos += totalSize;
    }

    public static String PackageStreamName = StringTable.GetLabel(-535708670);
    protected static String DefaultEncodingName = StringTable.GetLabel(-535600736);
    public static Ole10NativePackage Read(POIFSFileSystem fs)
    {
        return Read(fs.cner());
    }

    public static Ole10NativePackage Read(DirectoryNode root)
    {
        try
        {
            root.cndw(StringTable.GetLabel(-535708619));
        }
        catch (FileNotFoundException)
        {
        }

        // The whole package stream is read into a buffer and parsed from offset 0.
        var store = (IIndexedEntry)root.cndw(PackageStreamName);
        byte[] data = new byte[store.EntryIndex()];
        root.cndx((Entry)store).__n0901b397232aadef4b66a7a3(data);

        return new Ole10NativePackage(data, 0);
    }

    /// <summary>
    /// Counts bytes up to the first zero or the end of the array, then adds one for the terminator,
    /// so "ab" followed by a zero gives 3.
    /// </summary>
    private static int GetStringLength(byte[] data, int ofs)
    {
        int len;
        for (len = 0; (len + ofs < data.Length) && (data[ofs + len] != 0x00); len++) ;
        len++;
        return len;
    }

    public int GetTotalSize()
    {
        return recordSize;
    }

    public short GetVersion()
    {
        return version;
    }

    public void SetVersion(short version)
    {
        this.version = version;
    }

    public String GetLabel()
    {
        return label;
    }

    public void SetLabel(String label)
    {
        this.label = label;
    }

    public String GetFilePath()
    {
        return filePath;
    }

    public void SetFilePath(String filePath)
    {
        this.filePath = filePath;
    }

    public short GetFlags()
    {
        return flags;
    }

    public void SetFlags(short flags)
    {
        this.flags = flags;
    }

    public short GetOsType()
    {
        return osType;
    }

    public void SetOsType(short osType)
    {
        this.osType = osType;
    }

    public String GetSourcePath()
    {
        return sourcePath;
    }

    public void SetSourcePath(String sourcePath)
    {
        this.sourcePath = sourcePath;
    }

    public int GetDataSize()
    {
        return nativeData.Length;
    }

    public byte[] GetData()
    {
        return nativeData;
    }

    public void SetData(byte[] nativeData)
    {
        this.nativeData = nativeData;
    }

    public short GetTrailer()
    {
        return trailer;
    }

    public void SetTrailer(short trailer)
    {
        this.trailer = trailer;
    }

    public void WriteTo(Stream out1)
    {
        var outW = new BinaryOutputStream(out1);

        switch (format)
        {
            case PackageFormat.parsed:
                // The parsed body is built in memory first so that its byte length can be written
                // as the prefix.
                var bos = new MemoryStream();
                var @out = new BinaryOutputStream(bos);

                @out.WriteShort(GetVersion());
                @out.Write(Encoding.GetEncoding(DefaultEncodingName).GetBytes(GetLabel()));
                @out.WriteByte(0);
                @out.Write(Encoding.GetEncoding(DefaultEncodingName).GetBytes(GetFilePath()));
                @out.WriteByte(0);
                @out.WriteShort(GetFlags());
                @out.WriteShort(GetOsType());
                // The length includes the terminating zero, matching what the reader expects.
                @out.WriteInt(GetSourcePath().Length + 1);
                @out.Write(Encoding.GetEncoding(DefaultEncodingName).GetBytes(GetSourcePath()));
                @out.WriteByte(0);
                @out.WriteInt(GetDataSize());
                @out.Write(GetData());
                @out.WriteShort(GetTrailer());

                outW.WriteInt((int)bos.Length);
                bos.WriteTo(out1);
                break;
            case PackageFormat.compact:
                // The prefix adds 2 for the version bytes, mirroring the compact case when
                // reading.
                outW.WriteInt(GetDataSize() + 2);
                outW.WriteShort(GetVersion());
                out1.Write(GetData(), 0, GetData().Length);
                break;
            case PackageFormat.unparsed:
            default:
                outW.WriteInt(GetDataSize());
                out1.Write(GetData(), 0, GetData().Length);
                break;
        }
    }

}
