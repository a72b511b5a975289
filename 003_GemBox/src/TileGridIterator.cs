/*
 * Splits the area of a single-tile source iterator into a grid of xStep by yStep tiles. The grid
 * is anchored at the origin (x, y) and reaches to width plus the source's fifth count across, and
 * to height plus its sixth count down. SetCountPair selects a tile and fills the current-tile
 * fields and per-band arrays, so a tile must be selected before the band getters or region
 * transforms are used. ResetCounts walks the tiles row by row. The region transforms shift
 * coordinates and delegate to the source.
 */
using System;

internal sealed class TileGridIterator : ForwardingFilter, IBitSet, ICounterSet
{
    private IBitSet source;

    private int width;
    private int height;
    private int x;
    private int y;
    private int xStep;
    private int yStep;
    private int tilesX;
    private int tilesY;
    private int[] bandWidths;
    private int[] bandHeights;
    private int[] bandX;
    private int[] bandY;
    private int currentX;
    private int currentY;
    private int currentWidth;
    private int currentHeight;

    public TileGridIterator(IBitSet subiter, int width, int height, int x, int y, int xStep, int yStep) : base(subiter)
    {
        this.source = subiter;
        this.width = width;
        this.height = height;
        this.x = x;
        this.y = y;
        this.xStep = xStep;
        this.yStep = yStep;

        // Only a source with exactly one tile can be split, and its own eleventh and twelfth
        // counts must be 0.
        if (((ICounterSet)subiter).GetGridSize() != 1)
            throw new ArgumentException("Base iterator for decimation must have 1 subiterator.");

        if (subiter.GetEleventhCount() != 0 ||
            subiter.GetTwelfthCount() != 0)
            throw new ArgumentException("TODO?");

        // All sizes and steps must be non-negative, and the origin must lie within width and
        // height.
        if (this.width < 0 || this.height < 0 ||
            this.x < 0 || this.y < 0 ||
            this.xStep < 0 || this.yStep < 0 ||
            this.x > this.width || this.y > this.height)
            throw new ArgumentException("TODO?");

        // A zero step means one tile spanning the whole extent past the origin.
        if (this.xStep == 0)
            this.xStep = this.width + subiter.GetFifthCount() - this.x;
        if (this.yStep == 0)
            this.yStep = this.height + subiter.GetSixthCount() - this.y;

        // Moves the origin forward by whole steps until less than one step remains before width;
        // with width 10, x 1 and step 4, x becomes 9.
        if (this.width - this.x >= this.xStep)
            this.x += ((this.width - this.x) / this.xStep) * this.xStep;
        if (this.height - this.y >= this.yStep)
            this.y += ((this.height - this.y) / this.yStep) * this.yStep;

        if (this.width - this.x >= this.xStep || this.height - this.y >= this.yStep)
        {
            gpx.bjgi().__n88d0b3249285018a13f1e062(1, "Decimating, but height = " + this.x.ToString() + " or width = " + this.y.ToString() + " not exact multiple of step");
        }

        // Tile count is the extent past the tile origin divided by the step, rounded up. With width
        // 0, x 0, fifth count 10 and step 4, this gives 3 tiles: 0-4, 4-8 and 8-10.
        this.tilesX = (int)Math.Ceiling((this.width + subiter.GetFifthCount() - this.x) / (double)this.xStep);
        this.tilesY = (int)Math.Ceiling((this.height + subiter.GetSixthCount() - this.y) / (double)this.yStep);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetFirstCount()
    {
        return this.currentWidth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetSecondCount()
    {
        return this.currentHeight;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetEighthCount()
    {
        // Row-major tile index: with 3 tiles across, tile (1, 2) is index 7.
        return this.currentY * this.tilesX + this.currentX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetNinthCount()
    {
        // Returns the origin as the constructor adjusted it, not the value passed in.
        return this.x;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTenthCount()
    {
        return this.y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetEleventhCount()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetTwelfthCount()
    {
        return this.height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetThirdCount()
    {
        return this.xStep;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override int GetFourthCount()
    {
        return this.yStep;
    }

    public override int GetCountRange(int imgInd, int band)
    {
        // Band sizes describe only the selected tile, so a request for any other tile index
        // throws.
        if (imgInd != this.GetEighthCount())
            throw new InvalidOperationException("Internal error: in Decimate.BandWidth() imgInd != imageIndex");
        else
            return this.bandWidths[band];
    }

    public override int GetCountSpan(int imgInd, int band)
    {
        if (imgInd != this.GetEighthCount())
            throw new InvalidOperationException("Internal error: in Decimate.BandHeight() imgInd != imageIndex");
        else
            return this.bandHeights[band];
    }

    public int GetTileLevel(int image)
    {
        return this.source.GetTileLevel(image);
    }

    public LayoutResult __n1633054359b358bafe5b841a(LayoutResult re, int band)
    {
        // The region must start at non-negative coordinates, and its ahfb and ahfc may not exceed
        // the current tile's band width and height.
        if (re.ahez < 0 || re.ahfa < 0 ||
            re.ahfb > this.bandWidths[band] || re.ahfc > this.bandHeights[band])
        {
            throw new ArgumentException("aire error");
        }
        // Shifts the region by width divided by the band's factor, rounded up, then delegates to
        // the source and shifts back; width 10 and factor 4 give an offset of 3.
        int sMinX = (int)Math.Ceiling(this.width / (double)this.source.GetCountAt(band));
        int sMinY = (int)Math.Ceiling(this.height / (double)this.source.GetCountFrom(band));

        re.ahez = re.ahez - sMinX;
        re.ahfa = re.ahfa - sMinY;
        re = this.source.__n1633054359b358bafe5b841a(re, band);
        re.ahez = re.ahez + sMinX;
        re.ahfa = re.ahfa + sMinY;

        return re;
    }

    public LayoutResult TransformRegionInverse(LayoutResult re, int band)
    {
        if (re.ahez < 0 || re.ahfa < 0 ||
            re.ahfb > this.bandWidths[band] || re.ahfc > this.bandHeights[band])
        {
            throw new ArgumentException("aire error");
        }
        // Applies the same shift as the forward transform, around the source's inverse.
        int sMinX = (int)Math.Ceiling(this.width / (double)this.source.GetCountAt(band));
        int sMinY = (int)Math.Ceiling(this.height / (double)this.source.GetCountFrom(band));

        re.ahez = re.ahez - sMinX;
        re.ahfa = re.ahfa - sMinY;
        re = this.source.TransformRegionInverse(re, band);
        re.ahez = re.ahez + sMinX;
        re.ahfa = re.ahfa + sMinY;

        return re;
    }

    public void Reset()
    {
    }

    public bool CanSkipTile(int block)
    {
        return false;
    }

    public override void SetCountPair(int x, int y)
    {
        // Only tiles inside the grid computed by the constructor can be selected.
        if (x < 0 || y < 0 ||
            x >= this.tilesX || y >= this.tilesY)
        {
            throw new ArgumentException("Attempt to position outside the image");
        }
        this.currentX = x;
        this.currentY = y;

        int by1;

        // The first tile starts at width rather than at the origin, and the last tile ends at the
        // source's far edge. With width 10, x 9, step 4 and fifth count 10, tile 0 spans 10 to 13,
        // tile 1 spans 13 to 17 and tile 2 spans 17 to 20.
        int bx0 = x == 0 ? this.width : this.x + x * this.xStep;
        int by = y == 0 ? this.height : this.y + y * this.yStep;

        int bx1 = x == this.tilesX - 1 ? this.width + source.GetFifthCount() : this.x + (x + 1) * this.xStep;
        by1 = y == this.tilesY - 1 ? this.height + source.GetSixthCount() : this.y + (y + 1) * this.yStep;

        // Update the width and height
        this.currentWidth = bx1 - bx0;
        this.currentHeight = by1 - by;

        // Update the widths and heights of each subimage
        int nBands = source.GetSeventhCount();
        // The band arrays are sized from the source's seventh count on first use and reused by
        // later calls.
        if (this.bandWidths == null)
            this.bandWidths = new int[nBands];
        if (this.bandHeights == null)
            this.bandHeights = new int[nBands];
        if (this.bandX == null)
            this.bandX = new int[nBands];
        if (this.bandY == null)
            this.bandY = new int[nBands];

        for (int i = 0; i < nBands; i++)
        {
            // Edges are mapped to each band by dividing by its factor and rounding up, and sizes
            // are differences of mapped edges. For the tile 17 to 20 with factor 2 this gives
            // start 9 and width 1.
            this.bandX[i] = (int)Math.Ceiling(bx0 / (double)this.source.GetCountAt(i));
            this.bandY[i] = (int)Math.Ceiling(by / (double)this.source.GetCountFrom(i));
            this.bandWidths[i] = (int)Math.Ceiling(bx1 / (double)this.source.GetCountAt(i)) -
                this.bandX[i];
            this.bandHeights[i] = (int)Math.Ceiling(by1 / (double)this.source.GetCountFrom(i)) -
                this.bandY[i];
        }

        return;
    }

    public override void ResetCounts()
    {
        // Check image done
        if (this.currentX == this.tilesX - 1 && this.currentY == this.tilesY - 1)
        {
            throw new InvalidStateException();
        }

        // Otherwise move to the next position
        if (this.currentX < this.tilesX - 1)
        {
            // Advances along the row, then wraps to column 0 of the next row; with 3 tiles across,
            // (2, 0) moves to (0, 1).
            this.SetCountPair(this.currentX + 1, this.currentY);
        }
        else
        {
            this.SetCountPair(0, this.currentY + 1);
        }

        return;
    }

    public override ElementState GetCountState(ElementState p)
    {
        // Fills and returns the caller's object when one is given, otherwise allocates a new one.
        // GetGridSize and GetOffset follow the same pattern.
        if (p != null)
        {
            p.X = this.currentX;
            p.Y = this.currentY;
            return p;
        }

        return new ElementState(this.currentX, this.currentY);
    }

    public override int GetCountIndex(int band)
    {
        return this.bandX[band];
    }

    public override int __ne46e92c275ce73806acbe320(int band)
    {
        return this.bandY[band];
    }

    public override ElementState GetGridSize(ElementState r)
    {
        if (r != null)
        {
            r.X = this.tilesX;
            r.Y = this.tilesY;
            return r;
        }

        return new ElementState(this.tilesX, this.tilesY);
    }

    public override int GetGridSize()
    {
        // Total tile count; the constructor requires this count to be 1 for the source.
        return this.tilesX * this.tilesY;
    }

    public ElementState GetOffset(ElementState r)
    {
        if (r != null)
        {
            r.X = this.x;
            r.Y = this.y;
            return r;
        }

        return new ElementState(this.x, this.y);
    }

    public override string ToString()
    {
        return "Decimate of " + this.source?.ToString() +
            ", size = " + this.GetGridSize().ToString() +
            ",\nxStep = " + this.xStep.ToString() +
            ", yStep = " + this.yStep.ToString();
    }
}
