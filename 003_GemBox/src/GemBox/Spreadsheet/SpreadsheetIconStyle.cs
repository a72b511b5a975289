/*
 * Lists twenty-two icon set styles numbered 0 to 21; None and Custom come first, then the sets
 * grouped by icon count: three, four, then five.
 */
namespace GemBox.Spreadsheet
{
	public enum SpreadsheetIconStyle
	{
		None = 0,
		Custom = 1,
		ThreeArrows = 2,
		ThreeArrowsGray = 3,
		ThreeFlags = 4,
		ThreeTrafficLights = 5,
		ThreeTrafficLightsRimmed = 6,
		ThreeSigns = 7,
		ThreeSymbolsCircled = 8,
		ThreeSymbols = 9,
		ThreeStars = 10,
		ThreeTriangles = 11,
		FourArrows = 12,
		FourArrowsGray = 13,
		FourRedToBlack = 14,
		FourRatings = 15,
		FourTrafficLights = 16,
		FiveArrows = 17,
		FiveArrowsGray = 18,
		FiveRatings = 19,
		FiveQuarters = 20,
		FiveBoxes = 21,
	}
}
