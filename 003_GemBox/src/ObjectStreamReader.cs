/*
 * Reads a metafile stream as a sequence of objects, one per ReadObject call. The first call
 * returns the placeable header found by ReadHeaderRecord, the second returns the MetafileHeader
 * from ReadTrailer, and every later call reads one sized record; the two flags keep that order.
 * The BinaryReader is opened with leaveOpen set, so Dispose closes the reader but leaves the
 * stream open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
internal sealed class ObjectStreamReader : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BinaryReader reader;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool headerRead;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool footerRead;
    public ObjectStreamReader(Stream stream)
    {
        this.stream = stream;
        this.reader = new BinaryReader(stream, Encoding.UTF8, true);
    }
    public bool IsHeaderRead()
    {
        return this.headerRead;
    }
    protected void SetHeaderRead(bool value)
    {
        this.headerRead = value;
    }
    public bool IsFooterRead()
    {
        return this.footerRead;
    }
    protected void SetFooterRead(bool value)
    {
        this.footerRead = value;
    }
    public bool IsAtEnd()
    {
        return this.stream.Length == this.stream.Position;
    }
    internal IBinarySerializable ReadObject()
    {
        if (!this.IsHeaderRead())
        {
            this.SetHeaderRead(true);
            return this.ReadHeaderRecord();
        }
        if (!this.IsFooterRead())
        {
            this.SetFooterRead(true);
            return this.ReadTrailer();
        }
        long position = this.reader.BaseStream.Position;
        uint size = this.reader.ReadUInt32();
        WmfRecordType recordType = (WmfRecordType)this.reader.ReadUInt16();
        WmfRecord2 record = WmfRecordRegistry.CreateRecord(recordType) as WmfRecord2;
        if (record == null)
        {
            // A type with no registered class is kept as a PayloadBlock tagged with the type read,
            // so an unknown record does not stop the read.
            record = new PayloadBlock();
            record.SetRecordType(recordType);
        }
        record.SetSize(size);
        record.__n0901b397232aadef4b66a7a3(this.reader);
        long bytesRead = this.reader.BaseStream.Position - position;
        // The size counts 16-bit words, so a record spans twice that many bytes from its start.
        // Any bytes the parser left unread are skipped so the next call starts on the next record.
        // For size 5 the record spans 10 bytes, and if parsing used 8 the last 2 are skipped; if
        // parsing used as many or more, nothing is skipped.
        long remaining = 2u * size - bytesRead;
        if (remaining > 0L)
        {
            BinaryReaderExtensions.SkipBytes(this.reader, (int)remaining);
        }
        return record;
    }
    internal PlaceableHeader ReadHeaderRecord()
    {
        byte[] signature = this.reader.ReadBytes(4);
        // This only peeks at the four bytes: the position is rewound so the header parser, or the
        // next read, sees them again.
        this.reader.BaseStream.Position -= 4L;
        if (signature != null && signature.Length == 4)
        {
            // With this signature no placeable header is present, so an empty header is returned
            // and nothing is consumed. The next ReadObject call then parses the MetafileHeader
            // from these same bytes.
            if ((signature[0] == 1 || signature[0] == 2) && signature[1] == 0 && signature[2] == 9 && signature[3] == 0)
            {
                return new PlaceableHeader();
            }
            if (signature[0] == 215 && signature[1] == 205 && signature[2] == 198 && signature[3] == 154)
            {
                PlaceableHeader header = new PlaceableHeader();
                header.__n0901b397232aadef4b66a7a3(this.reader);
                return header;
            }
        }
        throw new InvalidFormatException2(StringTable.GetLabel(-535788499));
    }
    internal MetafileHeader ReadTrailer()
    {
        MetafileHeader header = new MetafileHeader();
        header.__n0901b397232aadef4b66a7a3(this.reader);
        return header;
    }
    public void Dispose()
    {
        if (this.reader != null)
        {
            this.reader.Close();
            this.reader = null;
        }
    }
}
