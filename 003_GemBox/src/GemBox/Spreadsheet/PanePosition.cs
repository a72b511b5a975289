/*
 * Lists four pane positions; BottomRight at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum PanePosition
	{
		BottomRight = 0,
		TopRight = 1,
		BottomLeft = 2,
		TopLeft = 3,
	}
}
