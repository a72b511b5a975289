/*
 * Holds two shift directions for removal; Left at 0 is the default.
 */
namespace GemBox.Spreadsheet
{
	public enum RemoveShiftDirection
	{
		Left = 0,
		Up = 1,
	}
}
