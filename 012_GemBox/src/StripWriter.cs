internal abstract partial class StripWriter<T> : System.IDisposable where T : unmanaged, IElement<T>
{
    protected StripWriter(CommandList<T> source, MemoryAllocatorBase allocator, RenderContext context, TagDirectory directory)
    {
        _source = source;
        _allocator = allocator;
        _context = context;
        _directory = directory;
    }

    public int BytesPerRow()
    {
        // Rounds the bit count up to whole bytes, e.g. width 10 at 1 bit per pixel gives (10 + 7)
        // / 8 = 2 bytes.
        return (Source.GetWidth() * GetBitsPerPixel() + 7) / 8;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected CommandList<T> Source
    {
        get
        {
            return _source;
        }
    }

    protected MemoryAllocatorBase Destination()
    {
        return _allocator;
    }

    protected RenderContext Parameters()
    {
        return _context;
    }

    protected TagDirectory GetDirectory()
    {
        return _directory;
    }

    public virtual void WriteStrips(EncodeStream stream, int rowsPerStrip)
    {
        // Ceiling division, e.g. height 100 with 16 rows per strip gives (100 + 15) / 16 = 7
        // strips; rowsPerStrip must be positive, since zero makes this throw.
        int stripCount = (Source.GetHeight() + rowsPerStrip - 1) / rowsPerStrip;
        uint[] offsets = new uint[stripCount];
        uint[] byteCounts = new uint[stripCount];
        int index = 0;

        stream.SetRowsPerStrip(rowsPerStrip);

        for (int row = 0; row < Source.GetHeight(); row += rowsPerStrip)
        {
            // Position before and after WriteRows brackets exactly the bytes one strip produced,
            // giving its offset and byte count.
            long start = stream.GetStream().Position;

            // Caps the final strip at the rows that remain, e.g. 100 - 96 = 4 rows in the seventh
            // strip of the example above.
            int rowCount = System.Math.Min(rowsPerStrip, Source.GetHeight() - row);
            WriteRows(row, rowCount, stream);

            long end = stream.GetStream().Position;
            offsets[index] = (uint)start;
            byteCounts[index] = (uint)(end - start);
            index++;
        }

        // Tags are written only after every strip, because offsets and counts are known only once
        // all rows are in the stream.
        WriteStripTags(rowsPerStrip, offsets, byteCounts);
    }

    public void Dispose()
    {
        if (_disposed)
            return;

        // Setting the flag before DisposeResources makes repeated Dispose calls return early, so
        // resources are released at most once.
        _disposed = true;

        DisposeResources(true);
    }

    /// <summary>
    /// Adds three entries to the directory from GetDirectory: rows per strip, then the offsets and
    /// byte counts arrays, which hold one value per strip in strip order.
    /// </summary>
    private void WriteStripTags(int rowsPerStrip, uint[] offsets, uint[] byteCounts)
    {
        TagDirectory rowsDirectory = GetDirectory();

        FloatValue rowsTag = new FloatValue(ValueSource.RowsPerStrip);
        rowsTag.SetValue((uint)rowsPerStrip);
        rowsDirectory.Add(rowsTag);

        TagDirectory offsetsDirectory = GetDirectory();
        ArrayTag offsetsTag = new ArrayTag(ValueSource.StripOffsets);
        offsetsTag.SetValue(offsets);
        offsetsDirectory.Add(offsetsTag);

        TagDirectory countsDirectory = GetDirectory();
        ArrayTag countsTag = new ArrayTag(ValueSource.StripByteCounts);
        countsTag.SetValue(byteCounts);
        countsDirectory.Add(countsTag);
    }
}
