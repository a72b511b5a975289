/// <summary>
/// Moves a current point kept by the PathBuilder2 base. SetBrush starts it at the bounds' left edge
/// and at top plus height. The other overrides shift X or Y by the given amount: SetStrokeWidth
/// subtracts from Y, SetMiterLimit adds to Y, SetDashOffset adds to X and SetRotation subtracts
/// from X.
/// </summary>
internal sealed class BoundingBox4 : PathBuilder2
{
    public BoundingBox4()
    {
    }

    public override void SetBrush(ShapeBounds source)
    {
        SetCurrentX(source.Left());
        SetCurrentY(source.Top() + source.Height());
    }

    public override void SetStrokeWidth(double dy)
    {
        SetCurrentY(GetCurrentY() - dy);
    }

    public override void SetDashOffset(double dx)
    {
        SetCurrentX(GetCurrentX() + dx);
    }

    public override void SetMiterLimit(double dy)
    {
        SetCurrentY(GetCurrentY() + dy);
    }

    public override void SetRotation(double dx)
    {
        SetCurrentX(GetCurrentX() - dx);
    }
}
