/// <summary>
/// Byte image types in which each RLE variant equals its plain counterpart plus eight.
/// </summary>
internal enum ImageCompression : byte
{
	NoImageData = 0,
	ColorMapped = 1,
	TrueColor = 2,
	BlackAndWhite = 3,
	RleColorMapped = 9,
	RleTrueColor = 10,
	RleBlackAndWhite = 11,
}
