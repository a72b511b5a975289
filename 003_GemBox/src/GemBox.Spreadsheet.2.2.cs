
/// <summary>
/// Reads and writes fixed-layout binary records, and keeps worksheet rows as deflate-compressed XML
/// chunks of 100 rows each. Each record constructor reads its fields from a BinaryRecordReader in
/// the same order that ProcessRecord writes them, and pads the flag bits to 8. CompressedRowCache
/// compresses the row elements into one stream per block when it is built. LoadBlock later
/// decompresses one block and passes each row to the WorksheetReader. The last two classes wrap a
/// short array as int-indexed values and a float array as a raw value.
/// </summary>
internal sealed class ScaledRecord : RecordBase4
{
    private double scaleX;

    private double scaleY;

    private int firstRow;

    private int lastRow;

    private int depth;

    private bool visible;

    private bool locked;

    /// <summary>
    /// The read order must match ProcessRecord: two scale values, three row integers and two flag
    /// bits. The reader then consumes the 6 bits that ProcessRecord writes as zeros.
    /// </summary>
    public ScaledRecord(BinaryRecordReader a)
    {
        this.SetScaleX(a.bmze());
        this.SetScaleY(a.bmze());
        this.SetFirstRow(a.bmzg());
        this.SetLastRow(a.bmzg());
        this.SetDepth(a.bmzg());
        this.SetVisible(a.bmzs());
        this.SetLocked(a.bmzs());
        a.bmzt(6);
    }

    public ScaledRecord()
    {
    }

    public override int GetRecordId() => 151;

    public double GetScaleX() => this.scaleX;

    public void SetScaleX(double a)
    {
        this.scaleX = a;
    }

    public double GetScaleY() => this.scaleY;

    public void SetScaleY(double a)
    {
        this.scaleY = a;
    }

    public int GetFirstRow() => this.firstRow;

    public void SetFirstRow(int a)
    {
        this.firstRow = a;
    }

    public int GetLastRow() => this.lastRow;

    public void SetLastRow(int a)
    {
        this.lastRow = a;
    }

    public int GetDepth() => this.depth;

    public void SetDepth(int a)
    {
        this.depth = a;
    }

    public bool IsVisible() => this.visible;

    public void SetVisible(bool a)
    {
        this.visible = a;
    }

    public bool IsLocked() => this.locked;

    public void SetLocked(bool a)
    {
        this.locked = a;
    }

    /// <summary>
    /// The two WriteBit calls and WriteZeroBits(6) make 8 bits. A new flag must take one of the
    /// padding bits, and the constructor's skip count must shrink with it.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter a)
    {
        a.Write(this.GetScaleX());
        a.Write(this.GetScaleY());
        a.Write(this.GetFirstRow());
        a.Write(this.GetLastRow());
        a.Write(this.GetDepth());
        a.WriteBit(this.IsVisible());
        a.WriteBit(this.IsLocked());
        a.WriteZeroBits(6);
    }

    protected override void AppendDebugText(System.Text.StringBuilder a)
    {
        a.AppendLine(StringTable.GetLabel(-535153301) + this.GetScaleX().ToString());
        a.AppendLine(StringTable.GetLabel(-535153508) + this.GetScaleY().ToString());
        a.AppendLine(StringTable.GetLabel(-535153523) + this.GetFirstRow().ToString());
        a.AppendLine(StringTable.GetLabel(-535153474) + this.GetLastRow().ToString());
        a.AppendLine(StringTable.GetLabel(-535153501) + this.GetDepth().ToString());
        a.AppendLine(StringTable.GetLabel(-535153464) + this.IsVisible().ToString());
        a.AppendLine(StringTable.GetLabel(-535153415) + this.IsLocked().ToString());
    }
}

internal sealed class IdentifiedRecord2 : RecordBase4
{
    private uint id;

    private bool enabled;

    /// <summary>
    /// Mirrors ProcessRecord's layout: a uint id, one enabled bit, then the 7 padding bits that
    /// fill out the byte.
    /// </summary>
    public IdentifiedRecord2(BinaryRecordReader a)
    {
        this.SetId(a.bmzj());
        this.SetEnabled(a.bmzs());
        a.bmzt(7);
    }

    public override int GetRecordId() => 363;

    public uint GetId() => this.id;

    public void SetId(uint a)
    {
        this.id = a;
    }

    public bool IsEnabled() => this.enabled;

    public void SetEnabled(bool a)
    {
        this.enabled = a;
    }

    protected override void ProcessRecord(BinaryBitWriter a)
    {
        a.Write(this.GetId());
        a.WriteBit(this.IsEnabled());
        a.WriteBits(0, 7);
    }
}

/// <summary>
/// Holds a worksheet's rows as compressed XML text keyed by block index (row index / 100), so rows
/// are parsed into cells block by block when LoadBlock runs.
/// </summary>
internal sealed class CompressedRowCache : CachedCellList
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly WorksheetReader rowReader;

    /// <summary>
    /// Maps a block index to its MemoryStream. The streams stay open after compression, so a block
    /// can be rewound and reread.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<int, System.IO.Stream> chunkStreams = new System.Collections.Generic.Dictionary<int, System.IO.Stream>();

    public CompressedRowCache(XElementHandle a, WorksheetReader b, GemBox.Spreadsheet.ExcelWorksheet c)
        : base(c)
    {
        this.rowReader = b;
        this.BuildChunks(a);
    }

    private void BuildChunks(XElementHandle a)
    {
        int rowIndex = -1;
        System.IO.MemoryStream memoryStream = null;
        System.IO.Compression.DeflateStream deflateStream = null;
        System.IO.StreamWriter streamWriter = null;
        int chunkIndex = -1;
        using (NodeEnumerator nodes = a.TakeNodes().blqj())
        {
            while (nodes.MoveNext())
            {
                XElementHandle current = nodes.Current;
                if (current.GetLocalName() == StringTable.GetLabel(-535732551))
                {
                    string source = current[StringTable.GetLabel(-535606900)];
                    int parsedIndex;
                    // A parsable row index attribute wins. A missing or unparsable one follows the
                    // previous row, so rows without the attribute at the start of a sheet get 0,
                    // 1, 2.
                    if (!string.IsNullOrEmpty(source) && GemBox.Spreadsheet.ExcelRowCollection.TryParseRowIndex(source, out parsedIndex))
                        rowIndex = parsedIndex;
                    else
                        ++rowIndex;
                    // Starts a new chunk once the row passes the current chunk's end. For example,
                    // the first row 0 with chunkIndex -1 gives 0 >= 0 and opens chunk 0. A later
                    // row 250 gives 250 >= 100, which closes chunk 0 and opens chunk 2, so block 1
                    // gets no stream.
                    if (rowIndex >= (chunkIndex + 1) * 100)
                    {
                        if (memoryStream != null)
                        {
                            // Closes the previous chunk by writing its trailing text and flushing
                            // buffered characters into the compressor. Disposing the compressor
                            // then emits its final data, and leaveOpen keeps the MemoryStream
                            // alive.
                            streamWriter.Write(StringTable.GetLabel(-535048783));
                            streamWriter.Flush();
                            deflateStream.Dispose();
                        }
                        memoryStream = new System.IO.MemoryStream();
                        chunkIndex = rowIndex / 100;
                        this.chunkStreams[chunkIndex] = memoryStream;
                        deflateStream = new System.IO.Compression.DeflateStream(memoryStream, System.IO.Compression.CompressionMode.Compress, true);
                        streamWriter = new System.IO.StreamWriter(deflateStream);
                        // This leading text and the trailing text written at close frame the rows
                        // as children of one element, which is the shape LoadBlock parses.
                        streamWriter.Write(StringTable.GetLabel(-535048796));
                    }
                    streamWriter.Write(current.TakeText());
                }
            }
        }
        if (memoryStream != null)
        {
            streamWriter.Write(StringTable.GetLabel(-535048783));
            streamWriter.Flush();
            deflateStream.Dispose();
        }
        // One past the last row index seen. With no row elements rowIndex stays -1, so the count
        // is 0.
        this.CachedCount = rowIndex + 1;
    }

    /// <summary>
    /// A block with no stored chunk stays empty and the method returns at once.
    /// </summary>
    protected override void LoadBlock(int a)
    {
        System.IO.Stream stream;
        if (!this.chunkStreams.TryGetValue(a, out stream))
            return;
        // Rewinds because after building, or after an earlier load, the stream sits at its end.
        stream.Position = 0L;
        XmlReaderWrapper xmlReader = new XmlReaderWrapper(new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, true));
        // Moves onto the wrapping element so that the enumeration below yields its children, one
        // per row.
        xmlReader.MoveToNextElement();
        using (NodeEnumerator nodes = new ChildCollection(xmlReader, false).blqj())
        {
            while (nodes.MoveNext())
            {
                XElementHandle current = nodes.Current;
                this.rowReader.ReadRow(current);
            }
        }
    }
}

/// <summary>
/// Keeps the given array itself rather than a copy. The indexer widens each short to int.
/// </summary>
internal sealed class ShortValueList : AdvanceWidths
{
    internal readonly short[] values;

    public ShortValueList(short[] a)
    {
        this.values = a;
    }

    [System.Runtime.CompilerServices.IndexerName("deeu")]
    public int this[int a] => this.values[a];
}

internal sealed class FloatArrayRecord : AffineMatrix2
{
    private float[] floats;

    public FloatArrayRecord()
    {
    }

    public override int ValueTypeCode() => 4;

    public override object RawValue() => this.floats;

    /// <summary>
    /// Throws InvalidCastException for anything but a float[] or null.
    /// </summary>
    public override void AssignRawValue(object a)
    {
        this.floats = (float[])a;
    }

    public float[] GetFloats() => this.floats;

    public void SetFloats(float[] a)
    {
        this.floats = a;
    }
}
