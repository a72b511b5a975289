/// <summary>
/// A MatrixEffect fixed to the matrix that ColorMatrices.GetDeuteranopia returns.
/// </summary>
internal sealed class DefaultStore : MatrixEffect
{
    public DefaultStore() : base(ColorMatrices.GetDeuteranopia())
    {
    }
}
