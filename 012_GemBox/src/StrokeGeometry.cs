/*
 * Computes and caches the axis-aligned bounds of one straight line stroked with a pen, allowing
 * for pen thickness and cap style. Horizontal and vertical lines get exact rectangles, slanted
 * round-capped lines get an inflated endpoint box, and other slanted lines use a one-segment
 * path's stroke bounds.
 */
using System.Numerics;

internal struct StrokeGeometry : BoundsProvider
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Vector2 start;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Vector2 end;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Pen2 pen;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private Bounds bounds;

    public StrokeGeometry(Vector2 pStart, Vector2 pEnd, in Pen2 OutlineStyle)
    {
        this.start = pStart;
        this.end = pEnd;
        this.pen = OutlineStyle;
        this.bounds = Bounds.Empty;
    }

    public void SetEnabled(bool isSingleShape)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Bounds GetBounds()
    {
        // Because this is a struct, the cached result is stored only in the instance the call is
        // made on, and each copy keeps its own cache.
        if (this.bounds.IsEmpty())
        {
            this.bounds = this.ComputeBounds();
        }
        return this.bounds;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public Matrix3x2 GetMatrix()
    {
        return Matrix3x2.Identity;
    }

    private Bounds ComputeBounds()
    {
        double penThickness;
        double num;
        double num2;
        double num3;
        double num4;
        // Horizontal line: the height is the pen thickness, centred on y. Example: start (10,5),
        // end (2,5), thickness 4 and square cap give width 8 from x=2, extended by 2 on each side
        // to Bounds(0, 3, 12, 4).
        if (this.start.Y == this.end.Y)
        {
            penThickness = this.pen.GetThickness();
            double num5 = penThickness / 2.0;
            num = this.end.X - this.start.X;
            num2 = this.start.X;
            if (num < 0.0)
            {
                num = 0.0 - num;
                num2 = this.end.X;
            }
            else if (num == 0.0 && this.pen.GetCapMode() == RoundMode.Round)
            {
                // A zero-length line with round caps draws a dot, so its bounds are a
                // thickness-sized square centred on the start point.
                return new Bounds(this.start.X - num5, this.start.Y - num5, penThickness, penThickness);
            }
            // Any cap other than Flat reaches half the thickness past both ends, so the left edge
            // moves back by that much and the width grows by a full thickness.
            if (this.pen.GetCapMode() != RoundMode.Flat)
            {
                num2 -= penThickness / 2.0;
                num += penThickness;
            }
            return new Bounds(num2, this.start.Y - num5, num, penThickness);
        }
        if (this.start.X == this.end.X)
        {
            num3 = this.pen.GetThickness();
            double num6 = num3 / 2.0;
            num4 = this.end.Y - this.start.Y;
            // In this branch penThickness holds the top y coordinate, num3 holds the thickness and
            // num4 the height.
            penThickness = this.start.Y;
            if (num4 < 0.0)
            {
                num4 = 0.0 - num4;
                penThickness = this.end.Y;
            }
            if (this.pen.GetCapMode() != RoundMode.Flat)
            {
                penThickness -= num3 / 2.0;
                num4 += num3;
            }
            return new Bounds(this.start.X - num6, penThickness, num3, num4);
        }
        if (this.pen.GetCapMode() == RoundMode.Round)
        {
            // Round caps reach exactly half the thickness beyond every point of the segment, so
            // growing the endpoints' box by that amount encloses the stroke.
            return Bounds.Inflate(new Bounds(this.start, this.end), this.pen.GetThickness() / 2.0);
        }
        // Other caps on a slanted line are handed to the path's stroke-bounds computation, with
        // 0.25 as its last argument.
        return new VectorPath().CreateBuilder().BeginFigure(this.start, true, false)
            .LineTo(this.end, true, false)
            .ToPath()
            .GetStrokeBounds(in this.pen, true, 0.25);
    }
}
