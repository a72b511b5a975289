/*
 * Turns rows of tile data from an ITileSource into float samples in an ImageBuffer. Fill handles
 * one row of blocks per call. Each tile is loaded into a block, combined with the table picked
 * from quantTables, passed through fwo.bfef, scaled with the texture's maximum value and written
 * at its block position.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class GlyphVertexBuffer : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Size2 blockSize;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextureData texture;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int rowsPerBlock;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ITileSource tileSource;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly flz quantTables;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageBuffer<float> values;

    public ImageBuffer<float> GetValueBuffer()
    {
        return values;
    }

    public void Dispose()
    {
        // Only the value buffer is released; the tile source and texture are not disposed here.
        GetValueBuffer().Dispose();
    }

    public void Fill(int blockRow)
    {
        int row, column;
        var tiles = tileSource.__n19a5098bfe5508dd41dd5573();
        float maxValue = texture.GetMaxValue();
        int stride = GetValueBuffer().bsjp();
        // For example, rowsPerBlock 2 and blockRow 3 read tile rows 6 and 7. If blockSize.bvsh()
        // is 8, they land at value rows 0 and 8, so every call writes from row 0 whatever blockRow
        // is.
        int firstRow = blockRow * rowsPerBlock;
        int rowOffset, columnOffset;
        var sourceSize = tileSource.__ndb5ce0472a2ae494931e4d18();
        var quantTable = quantTables.__neb2684975bc3e5787ea33226()[tileSource.__n83f8af60e05be4788a9883a8()];
        Span<float> targetRow;
        Span<Tile> tileRow;
        var block = default(QuantTable);
        for (row = 0; row < rowsPerBlock; row++)
        {
            rowOffset = row * blockSize.bvsh();
            targetRow = GetValueBuffer().bsjx(rowOffset);
            tileRow = tiles.bsjx(firstRow + row);
            for (column = 0; column < tiles.bsjp(); column++)
            {
                block.cfwp(ref tileRow[column]);
                block.cfws(ref quantTable);
                fwo.bfef(ref block);
                block.cfwx(maxValue);
                columnOffset = column * blockSize.bvsf();
                block.cfwq(ref targetRow[columnOffset], stride, sourceSize.bvsf(), sourceSize.bvsh());
            }
        }
    }

    public void ClearAll()
    {
        var tiles = tileSource.__n19a5098bfe5508dd41dd5573();
        for (int row = 0; row < tiles.bsjr(); row++)
            tiles.bsjx(row).Clear();
    }

    public Span<float> GetRow(int row)
    {
        return GetValueBuffer().bsjx(row);
    }
}
