/*
 * Mutable point: SetPosition moves it to a rectangle's left and top, and the other four methods
 * shift X or Y by reading the current coordinate and writing back the sum or difference.
 */
#pragma warning disable 1591

internal sealed class PointOffset : PointOffsetBase
{
    public PointOffset()
    {
    }

    public override void SetPosition(RectangleInfo rectangle)
    {
        this.SetX(rectangle.GetLeft());
        this.SetY(rectangle.GetTop());
    }

    public override void AddToX(double value)
    {
        this.SetX(this.GetX() + value);
    }

    public override void AddToY(double value)
    {
        this.SetY(this.GetY() + value);
    }

    public override void SubtractFromX(double value)
    {
        this.SetX(this.GetX() - value);
    }

    public override void SubtractFromY(double value)
    {
        this.SetY(this.GetY() - value);
    }
}
