/// <summary>
/// Axis-aligned rectangle stored as min and max corners in doubles, with width and height derived
/// from them and setters that move only the max edge. It answers containment and overlap queries
/// and lists its corners. No method reorders the fields, so a box whose max is below its min stays
/// that way and reports itself empty.
/// </summary>
internal struct BoundingBox2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MinX;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MinY;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MaxX;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public double MaxY;

    public BoundingBox2(double minX, double minY, double maxX, double maxY)
    {
        this.MinX = minX;
        this.MinY = minY;
        this.MaxX = maxX;
        this.MaxY = maxY;
    }

    public BoundingBox2(BoundingBox2 other)
    {
        this.MinX = other.MinX;
        this.MinY = other.MinY;
        this.MaxX = other.MaxX;
        this.MaxY = other.MaxY;
    }

    /// <summary>
    /// With false, the min fields start at double.MaxValue and the max fields at double.MinValue,
    /// so the box is inverted: IsEmptyBox returns true and GetWidth is negative.
    /// </summary>
    public BoundingBox2(bool zero)
    {
        if (zero)
        {
            this.MinX = 0;
            this.MinY = 0;
            this.MaxX = 0;
            this.MaxY = 0;
        }
        else
        {
            this.MinX = double.MaxValue;
            this.MinY = double.MaxValue;
            this.MaxX = double.MinValue;
            this.MaxY = double.MinValue;
        }
    }

    public readonly double GetWidth() => this.MaxX - this.MinX;

    public void SetWidth(double value)
    {
        this.MaxX = this.MinX + value;
    }

    public readonly double GetHeight() => this.MaxY - this.MinY;

    public void SetHeight(double value)
    {
        this.MaxY = this.MinY + value;
    }

    /// <summary>
    /// Zero width or height already counts as empty, e.g. (0,0)-(5,0).
    /// </summary>
    public readonly bool IsEmptyBox() => this.MaxY <= this.MinY || this.MaxX <= this.MinX;

    public readonly Displacement GetCenter() => new Displacement((this.MinX + this.MaxX) / 2, (this.MinY + this.MaxY) / 2, 0L);

    /// <summary>
    /// Comparisons are strict, so a point exactly on an edge, e.g. with X equal to MinX, is not
    /// contained.
    /// </summary>
    public readonly bool Contains(Displacement point) => point.X > this.MinX && point.X < this.MaxX && point.Y > this.MinY && point.Y < this.MaxY;

    /// <summary>
    /// Inclusive, unlike the point overload: a box equal to this one counts as contained.
    /// </summary>
    public readonly bool Contains(BoundingBox2 other) => other.MinX >= this.MinX && other.MaxX <= this.MaxX && other.MinY >= this.MinY && other.MaxY <= this.MaxY;

    /// <summary>
    /// Overlap must have positive area: X ranges [0,10] and [10,20] give Max(0,10)=10 and
    /// Min(10,20)=10, and 10 &lt; 10 is false.
    /// </summary>
    public readonly bool Intersects(BoundingBox2 other) => System.Math.Max(this.MinX, other.MinX) < System.Math.Min(this.MaxX, other.MaxX) && System.Math.Max(this.MinY, other.MinY) < System.Math.Min(this.MaxY, other.MaxY);

    /// <summary>
    /// Corners are listed in the order (min,min), (max,min), (max,max), (min,max), so each
    /// consecutive pair shares an edge.
    /// </summary>
    public readonly ColumnValueList GetCorners() => new ColumnValueList(4)
    {
        new Displacement(this.MinX, this.MinY, 0L),
        new Displacement(this.MaxX, this.MinY, 0L),
        new Displacement(this.MaxX, this.MaxY, 0L),
        new Displacement(this.MinX, this.MaxY, 0L)
    };
}
