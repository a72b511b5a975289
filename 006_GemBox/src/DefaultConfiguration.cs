/// <summary>
/// Configuration source whose base is built from the matrix that ColorMatrices.GetWarmMatrix
/// returns.
/// </summary>
internal sealed class DefaultConfiguration : ConfigurationSourceBase
{
    public DefaultConfiguration() : base(ColorMatrices.GetWarmMatrix())
    {
    }
}
