internal static partial class WriterFactory
{
	/// <summary>
	/// Builds an encoder context from the options, then applies the settings and selects BigTiff or
	/// classic TIFF metadata on its encoder.
	/// </summary>
	public static ImageEncoderContext CreateWriterContext(EncoderSettings? settings, bool bigTiff, EncodingOptions options)
	{
		var context = new ImageEncoderContext();
		Configure(context, options);

		var encoder = ColorProfileReader.GetEncoder(context);
		encoder.Options(settings);
		encoder.Metadata(bigTiff ? TiffFormat.BigTiff : TiffFormat.Classic);

		return context;
	}
}
