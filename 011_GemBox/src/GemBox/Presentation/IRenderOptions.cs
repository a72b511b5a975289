/*
 * Render option getters; the nullable results can be absent, the non-nullable ones, such as
 * quality and alpha, cannot.
 */
namespace GemBox.Presentation;

interface IRenderOptions
{
	TextRun3? GetTextRun();

	BorderStyle2? GetBorderStyle();

	ColorValue2? GetColorValue();

	ColorSpace2 GetColorSpace();

	int GetQuality();

	float? GetOpacity();

	DefaultSettings GetPaintMode();

	byte GetAlpha();

	NumberFormat? GetNumberFormat();

	bool HasOverride();

	PngChunkFilter? GetGradient();

	ClearBehavior GetClearMode();
}
