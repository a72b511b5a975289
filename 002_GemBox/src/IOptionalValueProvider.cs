/// <summary>
/// Provides image encoding settings, several of them PNG-specific, where nullable getters allow a
/// setting to be absent.
/// </summary>
internal interface IOptionalValueProvider
{
	BitDepth2? GetOptionalHla();
	ColorType? GetOptionalDlg();
	PngFilterType2? GetOptionalBfw();
	CompressionLevel2 GetCompressionLevel();
	int GetIndex();
	float? GetOptionalFloat();
	AffineMatrix GetDwz();
	byte GetByteValue();
	InterlaceMethod? GetOptionalHhg();
	bool IsEnabled();
	PngExcludeFlags? GetOptionalBxu();
	ResetMode GetCfw();
}
