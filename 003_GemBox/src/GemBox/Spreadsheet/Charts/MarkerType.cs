/*
 * Lists twelve marker shapes; Auto is 0 and None is 1, so the default is Auto.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum MarkerType
	{
		Auto = 0,
		None = 1,
		Square = 2,
		Diamond = 3,
		Triangle = 4,
		X = 5,
		Star = 6,
		Dot = 7,
		Dash = 8,
		Circle = 9,
		Plus = 10,
		Picture = 11,
	}
}
