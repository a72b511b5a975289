/*
 * Lists twelve dash patterns numbered 0 to 11; Solid is the default and Custom comes last.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum LineDashType
	{
		Solid = 0,
		Dot = 1,
		Dash = 2,
		DashDot = 3,
		LongDash = 4,
		LongDashDot = 5,
		LongDashDotDot = 6,
		RoundDot = 7,
		SquareDot = 8,
		SystemDashDot = 9,
		SystemDashDotDot = 10,
		Custom = 11,
	}
}
