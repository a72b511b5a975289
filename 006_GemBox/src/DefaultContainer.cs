/*
 * Configuration source whose only behavior is passing ColorMatrices.GetSepiaMatrix to its base
 * constructor.
 */
#nullable disable

internal sealed class DefaultContainer : ConfigurationSourceBase
{
    public DefaultContainer() : base(ColorMatrices.GetSepiaMatrix())
    {
    }
}
