/// <summary>
/// Starts at X = bewt() + bewx() and Y = bewu() of the rectangle, then moves by each step:
/// horizontal adds to Y, curve subtracts from Y, arc adds to X, vertical subtracts from X.
/// </summary>
sealed class RectangleOffsetAdjuster : PathBuilder
{
    public RectangleOffsetAdjuster() { }
    public override void Apply(gdk rectangle) { SetX(rectangle.bewt() + rectangle.bewx()); SetY(rectangle.bewu()); }
    public override void AddHorizontal(double value) => SetY(GetY() + value);
    public override void AddVertical(double value) => SetX(GetX() - value);
    public override void AddCurve(double value) => SetY(GetY() - value);
    public override void AddArc(double value) => SetX(GetX() + value);
}
