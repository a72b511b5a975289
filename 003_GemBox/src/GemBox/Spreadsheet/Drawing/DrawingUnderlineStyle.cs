/*
 * Lists eighteen drawing underline styles numbered 0 to 17; six base styles are each followed at
 * once by their Heavy variant.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum DrawingUnderlineStyle
	{
		None = 0,
		Single = 1,
		Double = 2,
		Heavy = 3,
		Dotted = 4,
		DottedHeavy = 5,
		Dash = 6,
		DashHeavy = 7,
		DashLong = 8,
		DashLongHeavy = 9,
		DotDash = 10,
		DotDashHeavy = 11,
		DotDotDash = 12,
		DotDotDashHeavy = 13,
		Wavy = 14,
		WavyHeavy = 15,
		WavyDouble = 16,
		Words = 17,
	}
}
