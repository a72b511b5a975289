/// <summary>
/// Stores the optional alpha value and the byte-order flag. CreatePlanarDecoder creates it for
/// Rgba24242424Planar.
/// </summary>
internal sealed class PlanarRgba24Decoder<TSourcePixel> : PlanarDecoderBase<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	private readonly bool isBigEndian;
	private readonly blx? alphaValue;

	public PlanarRgba24Decoder(blx? alphaValue, bool isBigEndian)
	{
		this.alphaValue = alphaValue;
		this.isBigEndian = isBigEndian;
	}
}
