/// <summary>
/// Supplies an optional pixel depth, a quality flag and default settings to layout.
/// </summary>
internal interface ILayoutHost
{
	PixelDepth? GetPixelDepth();

	bool IsHighQuality();

	DefaultSettings GetDefaultSettings();
}
