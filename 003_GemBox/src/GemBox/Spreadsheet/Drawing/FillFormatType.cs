/*
 * Lists five fill format kinds; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum FillFormatType
	{
		None = 0,
		Solid = 1,
		Gradient = 2,
		Picture = 3,
		Pattern = 4,
	}
}
