/*
 * Lists ten data label positions; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum DataLabelPosition
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4,
		Center = 5,
		InsideBase = 6,
		InsideEnd = 7,
		OutsideEnd = 8,
		BestFit = 9,
	}
}
