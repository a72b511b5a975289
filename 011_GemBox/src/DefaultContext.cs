#nullable restore

/// <summary>
/// Represents a matrix effect built from the protanopia color matrix.
/// </summary>
internal sealed class DefaultContext : MatrixEffect
{
    /// <summary>
    /// Applies the protanopia colour matrix.
    /// </summary>
    public DefaultContext() : base(ColorMatrices.GetProtanopia())
    {
    }
}
