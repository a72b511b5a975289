/// <summary>
/// Base for drawables that carry a fixed transform. Each reports itself as drawable and is its own
/// data key. Subclasses supply node creation, a copy with another transform, and rendering.
/// </summary>
internal abstract class TransformedDrawable : ImageBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Numerics.Matrix3x2 Transform;

    private protected TransformedDrawable(
        System.Numerics.Matrix3x2 transform
    )
    {
        Transform = transform;
    }

    public sealed override bool IsDrawable => true;

    public sealed override object DataKey => this;

    private protected double GetRoundedTransform()
    {
        // The largest scale from GeometryHelpers.GetMaxScale is rounded to three decimals, so
        // 1.23456 becomes 1.235.
        return System.Math.Round(GeometryHelpers.GetMaxScale(Transform), 3);
    }

    public abstract BrushBounds CreateNode();

    public abstract TransformedDrawable WithTransform(System.Numerics.Matrix3x2 transform);

    public abstract void Render(
        ContentRenderer    renderer,
        DrawingContext3    context,
        PreciseRect        bounds,
        PreciseRect        clipBounds,
        FontStyle4?        style);
}
