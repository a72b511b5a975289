/*
 * Holds two update modes valued 1 and 3; no member equals zero.
 */
namespace GemBox.Spreadsheet
{
	public enum OleUpdateMode
	{
		Always = 1,
		OnCall = 3,
	}
}
