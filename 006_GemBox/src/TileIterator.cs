/*
 * Splits the image of a single-tile source into a grid of tiles and tracks one current tile. The
 * constructor validates the source and its arguments, fills in zero steps, advances the origin,
 * and counts columns and rows. MoveTo or MoveNext fills the per-component position and size arrays
 * for the current tile, so these must run before those arrays are read. Block requests are shifted
 * by width and height, scaled per component, before and after the call reaches the source.
 */
using System;

internal sealed class TileIterator : IFilterSource, IOperations, IEquatableStructure
{
    private IOperations source;

    private int width, height, originX, originY, tileStepX, tileStepY;

    private int tilesX, tilesY;

    private int[] tileWidths, tileHeights, tileXs, tileYs;

    private int tileColumn, tileRow, currentTileWidth, currentTileHeight;

    public TileIterator(IOperations source, int width, int height, int originX, int originY, int tileStepX, int tileStepY) : base(source)
    {
        this.source = source;
        this.width = width;
        this.height = height;
        this.originX = originX;
        this.originY = originY;
        this.tileStepX = tileStepX;
        this.tileStepY = tileStepY;
        // The source must report a single tile and a width and height of 0, otherwise construction
        // fails.
        if (((IEquatableStructure)source).GridCount() != 1)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865202441));
        }
        if (source.Width() != 0 || source.Height() != 0)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865202463));
        }
        // Every value must be non-negative, and the origin may not lie past width or height.
        if (this.width < 0 || this.height < 0 || this.originX < 0 || this.originY < 0 || this.tileStepX < 0 || this.tileStepY < 0 || this.originX > this.width || this.originY > this.height)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865202490));
        }

        // A zero step makes one tile span from the origin to width plus the image width. For
        // example, width 10, image width 200 and origin 4 give a step of 206.
        if (this.tileStepX == 0)
        {
            this.tileStepX = this.width + source.ImageWidth() - this.originX;
        }
        if (this.tileStepY == 0)
        {
            this.tileStepY = this.height + source.ImageHeight() - this.originY;
        }
        // Moves the origin forward by whole steps until less than one step remains before width.
        // For example, width 250, origin 0 and step 100 move the origin to 200.
        if ((this.width - this.originX) >= this.tileStepX)
        {
            this.originX += (this.width - this.originX) / this.tileStepX * this.tileStepX;
        }
        if ((this.height - this.originY) >= this.tileStepY)
        {
            this.originY += (this.height - this.originY) / this.tileStepY * this.tileStepY;
        }
        if (this.width - this.originX >= this.tileStepX || this.height - this.originY >= this.tileStepY)
        {
            Diagnostics2.GetLogger().PrintMessage(1, ResourceStrings.GetString(-1865204985) + this.originX + ResourceStrings.GetString(-1865220891) + this.originY + ResourceStrings.GetString(-1865204904));
        }

        // Counts tiles from the origin up to width plus the image width, e.g. width 0, image width
        // 250, origin 0, step 100 gives 3 columns.
        tilesX = (int)Math.Ceiling((double)(this.width + source.ImageWidth() - this.originX) / this.tileStepX);
        tilesY = (int)Math.Ceiling((double)(this.height + source.ImageHeight() - this.originY) / this.tileStepY);
    }

    public override int CurrentTileWidth()
    {
        return currentTileWidth;
    }

    public override int CurrentTileHeight()
    {
        return currentTileHeight;
    }

    /// <summary>
    /// Tiles are numbered row by row, so column 2 of row 1 in a 3-column grid is index 5.
    /// </summary>
    public override int CurrentTileIndex()
    {
        return tileRow * tilesX + tileColumn;
    }

    public override int OriginX()
    {
        return originX;
    }

    public override int OriginY()
    {
        return originY;
    }

    public override int Width()
    {
        return width;
    }

    public override int Height()
    {
        return height;
    }

    public override int TileStepX()
    {
        return tileStepX;
    }

    public override int TileStepY()
    {
        return tileStepY;
    }

    public override int GetTileWidth(int tileIndex, int component)
    {
        // Only the current tile's sizes are kept, so any other index throws. The value is for one
        // component after subsampling.
        if (tileIndex != CurrentTileIndex())
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865204822));
        }
        return tileWidths[component];
    }

    public override int GetTileHeight(int tileIndex, int component)
    {
        if (tileIndex != CurrentTileIndex())
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865204822));
        }
        return tileHeights[component];
    }

    public int ComputeIndex(int component)
    {
        return source.ComputeIndex(component);
    }

    /// <summary>
    /// Rejects a block whose Depth or Width is negative, or whose Height or Stride exceeds the
    /// current tile's width or height for the component. It then shifts the block by width and
    /// height over the subsampling, rounded up, lets the source handle it, and shifts the result
    /// back. For example, width 5 with subsampling 2 shifts by 3.
    /// </summary>
    public ImageHeaderBase GetComponentData(ImageHeaderBase block, int component)
    {
        if (block.Depth < 0 || block.Width < 0 || block.Height > tileWidths[component] || block.Stride > tileHeights[component])
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865205201));
        }
        int xp = (int)Math.Ceiling((double)width / source.GetSubsamplingX(component));
        int yp = (int)Math.Ceiling((double)height / source.GetSubsamplingY(component));

        block.Depth -= xp;
        block.Width -= yp;
        block = source.GetComponentData(block, component);
        block.Depth += xp;
        block.Width += yp;
        return block;
    }

    /// <summary>
    /// Same checks and shifting as GetComponentData, but delegating to the source's Intersect.
    /// </summary>
    public ImageHeaderBase Intersect(ImageHeaderBase block, int component)
    {
        if (block.Depth < 0 || block.Width < 0 || block.Height > tileWidths[component] || block.Stride > tileHeights[component])
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865205201));
        }
        int xp = (int)Math.Ceiling((double)width / source.GetSubsamplingX(component));
        int yp = (int)Math.Ceiling((double)height / source.GetSubsamplingY(component));

        block.Depth -= xp;
        block.Width -= yp;
        block = source.Intersect(block, component);
        block.Depth += xp;
        block.Width += yp;
        return block;
    }

    public void Reset()
    {
    }

    public bool IsSet(int component)
    {
        return false;
    }

    /// <summary>
    /// Column 0 starts at width and the last column ends at width plus the image width; inner edges
    /// lie at the origin plus whole steps. With width 0, image width 250, origin 0 and step 100
    /// there are 3 columns: column 1 spans 100 to 200, and column 2 spans 200 to 250, a width of
    /// 50.
    /// </summary>
    public override void MoveTo(int column, int row)
    {
        if (column < 0 || row < 0 || column >= tilesX || row >= tilesY)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865205233));
        }

        tileColumn = column;
        tileRow = row;

        int t, cc;

        int x0 = column != 0 ? originX + (column * tileStepX) : width;
        int y0 = row != 0 ? originY + (row * tileStepY) : height;
        int x1 = column != tilesX - 1 ? originX + (column + 1) * tileStepX : width + source.ImageWidth();
        int y1 = row != tilesY - 1 ? originY + (row + 1) * tileStepY : height + source.ImageHeight();

        currentTileWidth = x1 - x0;
        currentTileHeight = y1 - y0;

        cc = source.ComponentCount();

        // The arrays are allocated on the first move, sized by the component count at that time,
        // and reused afterwards.
        if (tileWidths == null)
        {
            tileWidths = new int[cc];
        }
        if (tileHeights == null)
        {
            tileHeights = new int[cc];
        }
        if (tileXs == null)
        {
            tileXs = new int[cc];
        }
        if (tileYs == null)
        {
            tileYs = new int[cc];
        }

        // Both edges are divided by the component's subsampling and rounded up. For example,
        // bounds 200 to 250 with subsampling 2 give x 100 and width 25.
        for (t = 0; t < cc; t++)
        {
            tileXs[t] = (int)Math.Ceiling((double)x0 / source.GetSubsamplingX(t));
            tileYs[t] = (int)Math.Ceiling((double)y0 / source.GetSubsamplingY(t));
            tileWidths[t] = (int)Math.Ceiling((double)x1 / source.GetSubsamplingX(t)) - tileXs[t];
            tileHeights[t] = (int)Math.Ceiling((double)y1 / source.GetSubsamplingY(t)) - tileYs[t];
        }
    }

    /// <summary>
    /// Moves left to right, then to column 0 of the next row, and throws NotSupportedOperation on
    /// the last tile. The position starts at column 0, row 0, so MoveNext never loads that first
    /// tile; MoveTo(0, 0) must be called for it.
    /// </summary>
    public override void MoveNext()
    {
        if (tileColumn == tilesX - 1 && tileRow == tilesY - 1)
        {
            throw new NotSupportedOperation();
        }

        if (tileColumn < tilesX - 1)
        {
            MoveTo(tileColumn + 1, tileRow);
        }
        else
        {
            MoveTo(0, tileRow + 1);
        }
    }

    public override IntPoint GetPosition(IntPoint point)
    {
        // A passed point is filled and returned, and null gets a new point; GetGridSize and
        // GetOrigin follow the same pattern.
        if (point != null)
        {
            point.X = tileColumn;
            point.Y = tileRow;
            return point;
        }
        return new IntPoint(tileColumn, tileRow);
    }

    public override int GetTileX(int component)
    {
        return tileXs[component];
    }

    public override int GetTileY(int component)
    {
        return tileYs[component];
    }

    public override IntPoint GetGridSize(IntPoint point)
    {
        if (point != null)
        {
            point.X = tilesX;
            point.Y = tilesY;
            return point;
        }
        return new IntPoint(tilesX, tilesY);
    }

    public override int GridCount()
    {
        return tilesX * tilesY;
    }

    public IntPoint GetOrigin(IntPoint point)
    {
        if (point != null)
        {
            point.X = originX;
            point.Y = originY;
            return point;
        }
        return new IntPoint(originX, originY);
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(-1865205140) + source?.ToString() + ResourceStrings.GetString(-1865241361) + GridCount().ToString() + ResourceStrings.GetString(-1865205178) + tileStepX.ToString() + ResourceStrings.GetString(-1865205081) + tileStepY.ToString();
    }
}
