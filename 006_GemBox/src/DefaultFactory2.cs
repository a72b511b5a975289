/// <summary>
/// Passes a fixed faded colour matrix to the base.
/// </summary>
internal sealed class DefaultFactory2 : ConfigurationSourceBase
{
    public DefaultFactory2() : base(ColorMatrices.GetFadedMatrix()) { }
}
