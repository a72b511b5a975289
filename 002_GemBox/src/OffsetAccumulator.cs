/// <summary>
/// Geometry visitor that sets its X and Y through xjq and xjs from a rectangle's left and top, and
/// shifts them by given amounts.
/// </summary>
internal sealed class OffsetAccumulator : GeometryVisitor {
    public OffsetAccumulator() { }

    public override void __ne36649affe085eadb1a23564(RectangleView position) {
        xjq(position.Left());
        xjs(position.Top());
    }

    public override void AddToX(double a) => xjq(xjp() + a);
    public override void AddToY(double a) => xjs(xjr() + a);
    public override void SubtractFromX(double a) => xjq(xjp() - a);
    public override void SubtractFromY(double a) => xjs(xjr() - a);
}
