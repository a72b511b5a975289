/*
 * Mesh element whose point test asks the stored CurveIntersector to fill the span only after the
 * inherited aoch check on (x, y) passes.
 */
#nullable disable

using System;

internal sealed class BoundedRegion : MeshElement
{
    private readonly CurveIntersector intersector;

    public BoundedRegion(CurveIntersector intersector, double left, double top, double right, double bottom)
        : base(left, top, right, bottom) => this.intersector = intersector;

    public override bool ContainsPoint(double x, double y, Span<double> span) => aoch(x, y) && intersector.TryIntersect(x, y, span);
}
