/// <summary>
/// Keeps one ResampleSettings, a new default when none is given, returned by Options; CreateFrame
/// builds a ColorOctree from the settings passed to it, not the stored ones.
/// </summary>
internal sealed class ImageEncoderFactory : AffineMatrix {
	private readonly ResampleSettings _settings;

	public ImageEncoderFactory() : this(new ResampleSettings()) {
	}

	public ImageEncoderFactory(ResampleSettings settings) {
		Guard2.RequireNotNull(settings, ResourceStrings.ResolveString(1898441139));
		this._settings = settings;
	}

	public ResampleSettings Options() {
		return this._settings;
	}

	public IImageFrame<TPixel> CreateFrame<TPixel>(ImageCache cache, ResampleSettings settings) where TPixel : unmanaged, IPixel<TPixel> {
		return new ColorOctree<TPixel>(cache, settings);
	}
}
