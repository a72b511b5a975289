internal sealed partial class AlphaToggleFilter<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	/// <summary>
	/// The constructor only stores the enabled flag; nothing else is set up here.
	/// </summary>
	public AlphaToggleFilter(bool enabled)
	{
		this.enabled = enabled;
	}
}
