/// <summary>
/// Byte resolution unit: aspect ratio only, or pixels per inch, per centimeter or per meter.
/// </summary>
internal enum ResolutionUnit : byte
{
	AspectRatio = 0x00,

	PixelsPerInch = 0x01,

	PixelsPerCentimeter = 0x02,

	PixelsPerMeter = 0x03,
}
