/*
 * Accepts a point only when both its own bounds test ascb and the wrapped RangeChecker accept it;
 * the && skips the checker and its buffer whenever ascb fails.
 */
using System;

internal sealed class ClippedRectangle : BoundedGeometry
{
    private readonly RangeChecker rangeChecker;

    public ClippedRectangle(RangeChecker rangeChecker, double minX, double maxX, double minY, double maxY)
        : base(minX, maxX, minY, maxY)
    {
        this.rangeChecker = rangeChecker;
    }

    public override bool __n74dace269a45bbcb225e6e06(double x, double y, Span<double> buffer)
    {
        return ascb(x, y) && this.rangeChecker.__n74dace269a45bbcb225e6e06(x, y, buffer);
    }
}
