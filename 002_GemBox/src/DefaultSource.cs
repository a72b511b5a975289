/*
 * BaseCodec built from ColorMatrices.GetOcean(), adding nothing else.
 */
#nullable disable

internal sealed class DefaultSource : BaseCodec
{
    public DefaultSource()
        : base(ColorMatrices.GetOcean())
    {
    }
}
