internal sealed partial class PixelDataBuffer : BaseEncoder
{
    /// <summary>
    /// Passes the allocator and size to the base with BufferMode.None, then keeps the context, data
    /// array and cursor for later use.
    /// </summary>
    public PixelDataBuffer(RenderContext context, MemoryAllocatorBase allocator, int width, int height, byte[] data, ImageCursor cursor) : base(allocator, width, height, BufferMode.None)
    {
        _context = context;
        _data = data;
        _cursor = cursor;
    }

    /// <summary>
    /// Packs the rows back to back into destination as raw bytes, with no padding between rows;
    /// destination must hold the total byte length of all rows, or the slice or copy throws.
    /// </summary>
    private static void CopyRows(System.Span<byte> destination, RowAccessor<PixelValueA> rows)
    {
        int offset = 0;

        for (int row = 0; row < rows.GetRowCount(); row++)
        {
            // Reinterprets the row's unmanaged pixels as bytes in place, so a row of N PixelValueA
            // values yields N times their size in bytes.
            System.Span<byte> bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes(rows.GetRow(row));
            bytes.CopyTo(destination.Slice(offset));
            offset += bytes.Length;
        }
    }

    /// <summary>
    /// Matches the PixelValueA overload, applied to PixelValueB rows.
    /// </summary>
    private static void CopyRows(System.Span<byte> destination, RowAccessor<PixelValueB> rows)
    {
        int offset = 0;

        for (int row = 0; row < rows.GetRowCount(); row++)
        {
            System.Span<byte> bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes(rows.GetRow(row));
            bytes.CopyTo(destination.Slice(offset));
            offset += bytes.Length;
        }
    }

    /// <summary>
    /// Holds no unmanaged or owned resources to release, so disposal has nothing to do here.
    /// </summary>
    protected override void DisposeResources(bool disposing)
    {
    }
}
