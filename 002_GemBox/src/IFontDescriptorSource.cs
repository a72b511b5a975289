/// <summary>
/// Provides an interface for image encoding settings.
/// </summary>
internal interface IFontDescriptorSource {

	/// <summary>
	/// All but GetDescriptor return nullable values, so each can report being unset.
	/// </summary>
	BitDepth? GetFlags();

	CompressionType2? GetCompression();

	CompressionLevel? GetMode();

	PhotometricInterpretation? GetLevel();

	DecodeBuffer? GetDecode();

	AffineMatrix GetDescriptor();
}
