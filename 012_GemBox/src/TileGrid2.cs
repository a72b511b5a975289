/*
 * Lays a regular tile grid over a single-tile image source placed at an offset on a larger canvas,
 * and reports geometry for whichever tile is current. The constructor checks the wrapped source
 * and the arguments, moves the grid origin to the tile that contains the offset, and counts the
 * tiles. SetCurrentTile then computes the current tile's canvas extent and, for each component,
 * its subsampled origin and size, which the span, origin and Transform methods read. Tiles are
 * visited in row-major order through SetCurrentTile or AdvanceTile, and the per-component arrays
 * exist only after the first SetCurrentTile call.
 */
using System;

internal sealed class TileGrid2 : SourceAdapterBase, ChannelLayout, IRasterSource
{
    /// <summary>
    /// Wrapped source; it must hold exactly one tile and report a zero offset.
    /// </summary>
    private ChannelLayout source;

    /// <summary>
    /// offsetX and offsetY give where the image's top-left corner sits on the canvas; they are
    /// exposed through SourceWidth and SourceHeight.
    /// </summary>
    private int offsetX;

    private int offsetY;

    /// <summary>
    /// Grid origin; it is never greater than the offset, and the constructor moves it by whole
    /// tiles toward the offset.
    /// </summary>
    private int originX;

    private int originY;

    private int tileWidth;

    private int tileHeight;

    /// <summary>
    /// Number of tile columns and rows, counted from the origin to the image's right and bottom
    /// edges.
    /// </summary>
    private int tilesX;

    private int tilesY;

    /// <summary>
    /// Per-component size and start of the current tile in subsampled coordinates, indexed by
    /// component; these arrays are null until the first SetCurrentTile call.
    /// </summary>
    private int[] componentWidths;

    private int[] componentHeights;

    private int[] componentOriginsX;

    private int[] componentOriginsY;

    private int currentTileX;

    private int currentTileY;

    /// <summary>
    /// Current tile's size in full-resolution canvas pixels, clipped to the image.
    /// </summary>
    private int currentWidth;

    private int currentHeight;

    public TileGrid2(ChannelLayout source, int offsetX, int offsetY, int originX, int originY, int tileWidth, int tileHeight)
        : base(source)
    {
        this.source = source;
        this.offsetX = offsetX;
        this.offsetY = offsetY;
        this.originX = originX;
        this.originY = originY;
        this.tileWidth = tileWidth;
        this.tileHeight = tileHeight;
        // The source must be neither tiled nor already offset, because this class supplies both.
        if (((IRasterSource)source).TileCount() != 1)
        {
            throw new System.ArgumentException(StringResources.GetString(1104383104));
        }
        if (source.SourceWidth() != 0 || source.SourceHeight() != 0)
        {
            throw new System.ArgumentException(StringResources.GetString(1104383166));
        }
        if (this.offsetX < 0 || this.offsetY < 0 || this.originX < 0 || this.originY < 0 || this.tileWidth < 0 || this.tileHeight < 0 || this.originX > this.offsetX || this.originY > this.offsetY)
        {
            throw new System.ArgumentException(StringResources.GetString(1104383187));
        }
        // A tile size of 0 means one tile spanning from the origin to the image's far edge.
        if (this.tileWidth == 0)
        {
            this.tileWidth = this.offsetX + source.ImageWidth() - this.originX;
        }
        if (this.tileHeight == 0)
        {
            this.tileHeight = this.offsetY + source.ImageHeight() - this.originY;
        }
        // Moves the origin forward by whole tiles so the first tile contains the offset. Example:
        // offsetX 100, originX 0 and tileWidth 32 give 100 / 32 = 3, so originX becomes 96.
        if (this.offsetX - this.originX >= this.tileWidth)
        {
            this.originX += (this.offsetX - this.originX) / this.tileWidth * this.tileWidth;
        }
        if (this.offsetY - this.originY >= this.tileHeight)
        {
            this.originY += (this.offsetY - this.originY) / this.tileHeight * this.tileHeight;
        }
        if (this.offsetX - this.originX >= this.tileWidth || this.offsetY - this.originY >= this.tileHeight)
        {
            Diagnostics2.GetLogger().Log(1, StringResources.GetString(1104382992) + this.originX.ToString() + StringResources.GetString(1104334560) + this.originY.ToString() + StringResources.GetString(1104383057));
        }
        // Tiles needed to cover the span from the origin to the far edge, rounded up. Continuing
        // the example with an image width of 200: (100 + 200 - 96) / 32 = 6.375, so tilesX is 7.
        this.tilesX = (int)System.Math.Ceiling((double)(this.offsetX + source.ImageWidth() - this.originX) / (double)this.tileWidth);
        this.tilesY = (int)System.Math.Ceiling((double)(this.offsetY + source.ImageHeight() - this.originY) / (double)this.tileHeight);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int CurrentWidth()
    {
        return this.currentWidth;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int CurrentHeight()
    {
        return this.currentHeight;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int CurrentIndex()
    {
        // Row-major index: tile (2, 1) in a 7-column grid is 1 * 7 + 2 = 9.
        return this.currentTileY * this.tilesX + this.currentTileX;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int OriginX()
    {
        return this.originX;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int OriginY()
    {
        return this.originY;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int SourceWidth()
    {
        // Reports the canvas offset in place of the wrapped source's offset, which the constructor
        // requires to be zero.
        return this.offsetX;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int SourceHeight()
    {
        return this.offsetY;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int TileWidth()
    {
        return this.tileWidth;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int TileHeight()
    {
        return this.tileHeight;
    }

    public override int TileSpanWidth(int bandIndex, int bufferIndex)
    {
        // Sizes are kept only for the current tile, so passing any other tile index throws.
        if (bandIndex != this.CurrentIndex())
        {
            throw new InvalidOperationException(StringResources.GetString(1104383079));
        }
        return this.componentWidths[bufferIndex];
    }

    public override int TileSpanHeight(int bandIndex, int bufferIndex)
    {
        if (bandIndex != this.CurrentIndex())
        {
            throw new InvalidOperationException(StringResources.GetString(1104383079));
        }
        return this.componentHeights[bufferIndex];
    }

    public int MapIndex(int x)
    {
        return this.source.MapIndex(x);
    }

    public ImageInfo Transform2(ImageInfo bounds, int row)
    {
        // Bounds are checked against the current tile's span for this component. They are then
        // shifted by the component's offset, ceil(offset / subsampling), into the wrapped source's
        // offset-free coordinates and shifted back after the call. Example: offsetX 100 with
        // horizontal subsampling 2 subtracts and re-adds 50.
        if (bounds.Width < 0 || bounds.Height < 0 || bounds.Channels > this.componentWidths[row] || bounds.TileSize > this.componentHeights[row])
        {
            throw new ArgumentException(StringResources.GetString(1104383480));
        }
        int num = (int)System.Math.Ceiling((double)this.offsetX / (double)this.source.GetSubsamplingX(row));
        int num2 = (int)System.Math.Ceiling((double)this.offsetY / (double)this.source.GetSubsamplingY(row));
        bounds.Width -= num;
        bounds.Height -= num2;
        bounds = this.source.Transform2(bounds, row);
        bounds.Width += num;
        bounds.Height += num2;
        return bounds;
    }

    public ImageInfo Transform(ImageInfo bounds, int row)
    {
        // Same check and shift as Transform2, wrapped around the source's Transform.
        if (bounds.Width < 0 || bounds.Height < 0 || bounds.Channels > this.componentWidths[row] || bounds.TileSize > this.componentHeights[row])
        {
            throw new ArgumentException(StringResources.GetString(1104383480));
        }
        int num = (int)System.Math.Ceiling((double)this.offsetX / (double)this.source.GetSubsamplingX(row));
        int num2 = (int)System.Math.Ceiling((double)this.offsetY / (double)this.source.GetSubsamplingY(row));
        bounds.Width -= num;
        bounds.Height -= num2;
        bounds = this.source.Transform(bounds, row);
        bounds.Width += num;
        bounds.Height += num2;
        return bounds;
    }

    public void Reset()
    {
    }

    public bool CanAdjustTileRows(int actualTilesY)
    {
        return false;
    }

    public override void SetCurrentTile(int tileX, int tileY)
    {
        // Valid columns run from 0 to tilesX - 1 and valid rows from 0 to tilesY - 1.
        if (tileX < 0 || tileY < 0 || tileX >= this.tilesX || tileY >= this.tilesY)
        {
            throw new ArgumentException(StringResources.GetString(1104383256));
        }
        this.currentTileX = tileX;
        this.currentTileY = tileY;
        // Canvas edges of the tile: the first column or row starts at the offset and the last ends
        // at the image edge, while inner edges lie on grid lines. In the example grid, tile 0
        // spans 100 to 128 (width 28) and tile 6 spans 288 to 300 (width 12).
        int num = ((tileX != 0) ? (tileX * this.tileWidth + this.originX) : this.offsetX);
        int num2 = ((tileY != 0) ? (tileY * this.tileHeight + this.originY) : this.offsetY);
        int num3 = ((tileX != this.tilesX - 1) ? ((tileX + 1) * this.tileWidth + this.originX) : (this.offsetX + this.source.ImageWidth()));
        int num4 = ((tileY != this.tilesY - 1) ? ((tileY + 1) * this.tileHeight + this.originY) : (this.offsetY + this.source.ImageHeight()));
        this.currentWidth = num3 - num;
        this.currentHeight = num4 - num2;
        int num5 = this.source.ComponentCount();
        // The arrays are sized from the component count on first use and reused for later tiles.
        if (this.componentWidths == null)
        {
            this.componentWidths = new int[num5];
        }
        if (this.componentHeights == null)
        {
            this.componentHeights = new int[num5];
        }
        if (this.componentOriginsX == null)
        {
            this.componentOriginsX = new int[num5];
        }
        if (this.componentOriginsY == null)
        {
            this.componentOriginsY = new int[num5];
        }
        for (int i = 0; i < num5; i++)
        {
            // Each edge is divided by the component's subsampling and rounded up separately, and
            // the width is the difference of the rounded edges: 100 to 128 with subsampling 2
            // gives 64 - 50 = 14.
            this.componentOriginsX[i] = (int)System.Math.Ceiling((double)num / (double)this.source.GetSubsamplingX(i));
            this.componentOriginsY[i] = (int)System.Math.Ceiling((double)num2 / (double)this.source.GetSubsamplingY(i));
            this.componentWidths[i] = (int)System.Math.Ceiling((double)num3 / (double)this.source.GetSubsamplingX(i)) - this.componentOriginsX[i];
            this.componentHeights[i] = (int)System.Math.Ceiling((double)num4 / (double)this.source.GetSubsamplingY(i)) - this.componentOriginsY[i];
        }
    }

    public override void AdvanceTile()
    {
        // There is no tile after the last one, so advancing past it throws NotSupportedFault.
        if (this.currentTileX == this.tilesX - 1 && this.currentTileY == this.tilesY - 1)
        {
            throw new NotSupportedFault();
        }
        // Moves right along the row, wrapping to column 0 of the next row after the row's last
        // tile.
        if (this.currentTileX < this.tilesX - 1)
        {
            this.SetCurrentTile(this.currentTileX + 1, this.currentTileY);
        }
        else
        {
            this.SetCurrentTile(0, this.currentTileY + 1);
        }
    }

    public override IntPoint GetCurrentTile(IntPoint retVal)
    {
        // Fills and returns the caller's point when one is given, which avoids an allocation;
        // otherwise it returns a new point.
        if (retVal != null)
        {
            retVal.X = this.currentTileX;
            retVal.Y = this.currentTileY;
            return retVal;
        }
        return new IntPoint(this.currentTileX, this.currentTileY);
    }

    public override int GetTileOriginX(int bandIndex)
    {
        // Reads the array filled by SetCurrentTile, so the value always describes the current
        // tile.
        return this.componentOriginsX[bandIndex];
    }

    public override int GetTileOriginY(int bandIndex)
    {
        return this.componentOriginsY[bandIndex];
    }

    public override IntPoint GetGridSize(IntPoint retVal)
    {
        if (retVal != null)
        {
            retVal.X = this.tilesX;
            retVal.Y = this.tilesY;
            return retVal;
        }
        return new IntPoint(this.tilesX, this.tilesY);
    }

    public override int TileCount()
    {
        return this.tilesX * this.tilesY;
    }

    public IntPoint GetOrigin(IntPoint retVal)
    {
        if (retVal != null)
        {
            retVal.X = this.originX;
            retVal.Y = this.originY;
            return retVal;
        }
        return new IntPoint(this.originX, this.originY);
    }

    public override string ToString()
    {
        return StringResources.GetString(1104383269) + this.source?.ToString() + StringResources.GetString(1104334481) + this.TileCount().ToString() + StringResources.GetString(1104383315) + this.tileWidth.ToString() + StringResources.GetString(1104383344) + this.tileHeight.ToString();
    }
}
