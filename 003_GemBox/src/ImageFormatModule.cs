/// <summary>
/// Adds BMP support to the configuration's format registry: under BmpDefaults' instance it sets a
/// BmpEncoderOptions encoder and an AsyncStreamLoader decoder, then adds a BMP format detector.
/// </summary>
internal sealed class ImageFormatModule : ComponentRegistrarBase {
	public ImageFormatModule()
	{
	}

	public void Visit(Configuration configuration)
	{
		configuration.GetFormatRegistry().SetEncoder(BmpDefaults.GetInstance(), new BmpEncoderOptions());
		configuration.GetFormatRegistry().SetDecoder(BmpDefaults.GetInstance(), new AsyncStreamLoader());
		configuration.GetFormatRegistry().AddFormatDetector(new BmpFormatDetector());
	}
}
