/*
 * Codec with no behaviour of its own, built on ColorMatrices.GetCool().
 */
#nullable enable

internal sealed class FallbackSource : BaseCodec
{
    public FallbackSource() : base(ColorMatrices.GetCool())
    {}
}
