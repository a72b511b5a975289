/// <summary>
/// Codec holding the ColorMatrices.GetInvert matrix and adding nothing else.
/// </summary>
internal sealed class DefaultPaint : BaseCodec
{
	public DefaultPaint()
		: base(ColorMatrices.GetInvert())
	{
	}
}
