/// <summary>
/// A BaseCodec constructed with the matrix from ColorMatrices.GetVintage().
/// </summary>
internal sealed class DefaultEncoder : BaseCodec
{
    public DefaultEncoder() : base(ColorMatrices.GetVintage()) { }
}
