/// <summary>
/// Adds to the configuration's format registry, under DefaultGroup's instance, an encoder, a
/// GifDecoderFactory decoder and a GIF format detector.
/// </summary>
internal sealed class GifConfigurationModule : ComponentRegistrarBase {
	public GifConfigurationModule()
	{
	}

	public void Visit(Configuration configuration)
	{
		configuration.GetFormatRegistry().SetEncoder(DefaultGroup.GetInstance(), new TiffEncoderOptions());
		configuration.GetFormatRegistry().SetDecoder(DefaultGroup.GetInstance(), new GifDecoderFactory());
		configuration.GetFormatRegistry().AddFormatDetector(new GifFormatDetector());
	}
}
