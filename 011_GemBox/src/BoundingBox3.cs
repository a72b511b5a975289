internal sealed partial class BoundingBox3 : ObjectBase, System.IEquatable<BoundingBox3?>
{
    /// <summary>
    /// The descriptor of the bounds values.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly TypedEntry GeometryDescriptor;

    /// <summary>
    /// Backing PdfArray for the box; Source returns it. Create fills slots 0 to 3 with left, top,
    /// right and bottom, in that order.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray bzhh;

    /// <summary>
    /// Sets up the shared descriptor, then hands ObjectSource.tnn a factory that wraps an existing
    /// PdfArray in a new BoundingBox3.
    /// </summary>
    static BoundingBox3()
    {
        // Every slot written by Create is tagged with this descriptor: a required Number entry.
        GeometryDescriptor = new TypedEntry(
            PdfObjectType.Number,
            96,
            ReferenceFlags.Required,
            default(ReferenceFlags?));
        ObjectSource.tnn(PdfObjectFactory.ForArray<BoundingBox3>(source => new BoundingBox3(source)));
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double bzhi = double.NaN;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double bzhj = double.NaN;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double bzhk = double.NaN;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double bzhl = double.NaN;

    /// <summary>
    /// NaN means the width has not been computed yet. Width fills this on its first call and
    /// returns the stored value after that. A width that itself comes out as NaN is recomputed on
    /// each call.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double cachedWidth = double.NaN;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double cachedHeight = double.NaN;

    /// <summary>
    /// Initializes a new instance of the <see
    /// cref="BoundingBox3"/> class from the specified array.
    /// </summary>
    private BoundingBox3(PdfArray source)
    {
        // The array's cfcv is pointed back at this wrapper before blgl runs, so by the time blgl
        // is called that back-reference is already in place.
        this.bzhh = source;
        this.bzhh.cfcv = this;
        this.bzhh.blgl();
    }

    internal override ObjectSource? Source
    {
        get { return this.bzhh; }
    }

    internal override PdfDictionary? GetNullResult()
    {
        return null;
    }

    internal static BoundingBox3 Create(
        double left,
        double top,
        double right,
        double bottom)
    {
        // Create builds a fresh four-slot array and writes the values in argument order. It does
        // not check that left is at most right or that top is at most bottom.
        PdfArray source = PdfArray.bbxq(4);
        source.bbyi(0, BoundingBox3.GeometryDescriptor, NumericValue.Create(left));
        source.bbyi(1, BoundingBox3.GeometryDescriptor, NumericValue.Create(top));
        source.bbyi(2, BoundingBox3.GeometryDescriptor, NumericValue.Create(right));
        source.bbyi(3, BoundingBox3.GeometryDescriptor, NumericValue.Create(bottom));

        return new BoundingBox3(source);
    }

    internal static BoundingBox3 CreateAt(double x,
        double y, Size3 size)
    {
        // The offsets come from size.bzcg() and size.bzch(). For example, x=10, y=20 with
        // components 30 and 40 gives the box (10, 20, 40, 60).
        return Create(x, y, x + size.bzcg(),
            y + size.bzch());
    }

    /// <summary>
    /// Gets the width of the bounds.
    /// </summary>
    public double Width()
    {
        // Width is right minus left, read through bzhr and bzhp; left 10 and right 40 give 30.
        if (double.IsNaN(this.cachedWidth))
            this.cachedWidth = this.bzhr() - this.bzhp();

        return this.cachedWidth;
    }

    /// <summary>
    /// Gets the height of the bounds.
    /// </summary>
    public double Height()
    {
        // Height is bzhs minus bzhq, the values Union reads as bottom and top.
        if (double.IsNaN(this.cachedHeight))
            this.cachedHeight = this.bzhs() - this.bzhq();

        return this.cachedHeight;
    }

    /// <summary>
    /// Gets the size of the bounds.
    /// </summary>
    internal Size3 Size()
    {
        return new Size3(this.Width(), this.Height());
    }

    /// <summary>
    /// Returns whether the current bounds is empty.
    /// </summary>
    /// <returns>
    /// Boolean indicating whether the bounds is empty
    /// </returns>
    internal bool IsEmpty()
    {
        // Only an exact zero counts as empty. A negative or NaN width or height is reported as not
        // empty.
        return this.Width() == 0 || this.Height() == 0;
    }

    internal Point4 MinPoint()
    {
        // Built from bzhp and bzhs, the values Union reads as left and bottom.
        return new Point4(this.bzhp(), this.bzhs());
    }

    /// <summary>
    /// Calculates the union of the bounds.
    /// </summary>
    /// <param name="bounds">
    /// The bounds to be unioned.
    /// </param>
    /// <returns>
    /// The union of the bounds.
    /// </returns>
    internal static BoundingBox3? Union(System.Collections.Generic.IEnumerable<BoundingBox3?> bounds)
    {
        // Minimums start at double.MaxValue and maximums at double.MinValue, so the first box's
        // edges always replace them. For example, (0,0,10,10) and (5,-2,20,8) combine to
        // (0,-2,20,10).
        var left = double.MaxValue;
        var top = double.MaxValue;
        var right = double.MinValue;
        var bottom = double.MinValue;

        foreach (var b in bounds)
        {
            // A single null element makes the whole result null, even if other boxes were already
            // merged.
            if (b == null)
                return null;

            var boundsLeft = b.bzhp();
            var boundsTop = b.bzhq();
            var boundsRight = b.bzhr();
            var boundsBottom = b.bzhs();

            if (left > boundsLeft)
                left = boundsLeft;

            if (top > boundsTop)
                top = boundsTop;

            if (right < boundsRight)
                right = boundsRight;

            if (bottom < boundsBottom)
                bottom = boundsBottom;
        }

        // An empty sequence leaves left at its seed value, so the method returns null rather than
        // a box built from the seeds.
        if (left == double.MaxValue)
            return null;

        return Create(left, top, right, bottom);
    }

    /// <summary>
    /// Returns a string representation of this object.
    /// </summary>
    /// <returns>String representation.</returns>
    public override string ToString()
    {
        // The four values are formatted in the order left, top, right, bottom.
        return RangeFormatter.bqkn("{{Left={0},Top={1},Right={2},Bottom={3}}}",
            new object[] { this.bzhp(), this.bzhq(), this.bzhr(), this.bzhs() });
    }
    
    public bool Equals(BoundingBox3? other)
    {
        // Each coordinate is compared through DoubleComparer.lvc rather than ==. GetHashCode
        // hashes with the same comparer, so it stays consistent with this method.
        return
            other != null &&
            DoubleComparer.lvc.Equals(this.bzhp(), other.bzhp()) &&
            DoubleComparer.lvc.Equals(this.bzhq(), other.bzhq()) &&
            DoubleComparer.lvc.Equals(this.bzhr(), other.bzhr()) &&
            DoubleComparer.lvc.Equals(this.bzhs(), other.bzhs());
    }

    /// <summary>
    /// Any object that is not a BoundingBox3, including null, compares unequal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is BoundingBox3 other && this.Equals(other);
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(
            DoubleComparer.lvc.GetHashCode(this.bzhp()),
            DoubleComparer.lvc.GetHashCode(this.bzhq()),
            DoubleComparer.lvc.GetHashCode(this.bzhr()),
            DoubleComparer.lvc.GetHashCode(this.bzhs()));
    }

    /// <summary>
    /// Returns a shallow copy of this object.
    /// </summary>
    /// <returns>The copy of this object.</returns>
    internal BoundingBox3 Clone()
    {
        // The copy is built through Create, so it gets its own array from PdfArray.bbxq instead of
        // reusing this box's backing array.
        return Create(
            this.bzhp(),
            this.bzhq(),
            this.bzhr(),
            this.bzhs());
    }
}
