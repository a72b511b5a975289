/*
 * Lists three line cap styles; Square, not Flat, is the zero default.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum LineCapType
	{
		Square = 0,
		Round = 1,
		Flat = 2,
	}
}
