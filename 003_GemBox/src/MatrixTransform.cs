/// <summary>
/// Transforms colors by first applying a chromatic adaptation computed from a given white point.
/// </summary>
internal sealed class MatrixTransform : ColorTransformBase2
{
    private readonly AdaptationMatrix adaptation;

    /// <summary>
    /// Initializes a new <see cref="MatrixTransform"/> instance that adapts from the given white point.
    /// </summary>
    public MatrixTransform(ColorVector a)
    {
        // The adaptation matrix is computed once per instance, from the given white point to
        // ReferenceWhite.
        adaptation = ColorAdaptation.ComputeAdaptation(a, ReferenceWhite);
    }

    /// <summary>
    /// Transforms the given color using this transform.
    /// </summary>
    public override ColorVector Transform(ColorVector a)
    {
        // Adaptation happens before the base transform; swapping the order would change the
        // result, because matrix products do not commute.
        return base.Transform(adaptation * a);
    }
}
