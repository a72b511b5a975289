/// <summary>
/// Describes image output settings: alpha, gamma, contrast, resolution, compression, dithering and
/// monochrome.
/// </summary>
internal interface PageSource
{
	bool HasAlphaChannel();

	double? GetGamma();

	double? GetContrast();

	double DpiX { get; }

	double DpiY { get; }

	int GetCompression();

	bool Dither { get; }

	bool IsMonochrome();
}
