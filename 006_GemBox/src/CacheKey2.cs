/*
 * Identifies a canvas together with the bounds it is drawn in, plus an alignment, an origin and an
 * optional factor. Equality looks only at whether both keys refer to the same canvas instance and
 * have equal bounds, so two keys that differ just in alignment, origin or factor compare equal.
 */
using System.Diagnostics;

internal sealed partial class CacheKey2 : Fill
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Canvas3 canvas;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FloatRect bounds;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Coordinate origin;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float? factor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Alignment alignment;

    /// <summary>
    /// Takes its bounds from CanvasHelper.GetBounds, with no alignment, the origin point and no
    /// factor.
    /// </summary>
    public CacheKey2(Canvas3 canvas) : this(canvas, (FloatRect)CanvasHelper.GetBounds(canvas))
    {
    }

    internal CacheKey2(Canvas3 canvas, FloatRect bounds) : this(canvas, bounds, Alignment.None, Coordinate.Origin, default)
    {
    }

    internal CacheKey2(Canvas3 canvas, FloatRect bounds, Alignment alignment, Coordinate origin, float? factor = default)
    {
        this.canvas = canvas;
        this.bounds = bounds;
        this.origin = origin;
        this.alignment = alignment;
        this.factor = factor;
    }

    public override bool Equals(Fill other)
    {
        if (other is CacheKey2 key)
        {
            return object.ReferenceEquals(key.canvas, this.canvas) && key.bounds == this.bounds;
        }

        return false;
    }
}
