/// <summary>
/// Combines the given vector with ColorTransformBase.DefaultMatrix once, then applies that matrix
/// before the base transform on every call.
/// </summary>
internal sealed class TransformFilter : ColorTransformBase
{
    private readonly MatrixValue _matrix;

    public TransformFilter(ColorVector vector)
    {
        _matrix = ColorMath.Multiply(vector, ColorTransformBase.DefaultMatrix);
    }

    public override ColorVector Transform(ColorVector a)
    {
        return base.Transform(_matrix * a);
    }
}
