/*
 * Lists three positioning modes; FreeFloating at 0 is the default member.
 */
namespace GemBox.Spreadsheet
{
	public enum PositioningMode
	{
		FreeFloating = 0,
		Move = 1,
		MoveAndSize = 2,
	}
}
