/*
 * Lists three line join styles; Round at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum LineJoinType
	{
		Round = 0,
		Bevel = 1,
		Miter = 2,
	}
}
