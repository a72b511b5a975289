internal sealed partial class TransparentColorSource<TPixel> : PixelWriterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	/// <summary>
	/// Stores the optional alpha kind and the alpha flag, and nothing else.
	/// </summary>
	public TransparentColorSource(AlphaDataKind? alphaKind, bool hasAlpha)
	{
		this.alphaKind = alphaKind;
		this.hasAlpha = hasAlpha;
	}
}
