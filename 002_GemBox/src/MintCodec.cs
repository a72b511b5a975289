/// <summary>
/// Adds nothing to BaseCodec beyond passing it the matrix returned by ColorMatrices.GetMint().
/// </summary>
internal sealed class MintCodec : BaseCodec
{
    public MintCodec() : base(ColorMatrices.GetMint()) { }
}
