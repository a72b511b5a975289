/*
 * Seven measurement units from World 0 to Millimeter 6, World being the default.
 */
#nullable disable


enum MeasureUnit : int
{
	World = 0,
	Display = 1,
	Pixel = 2,
	Point = 3,
	Inch = 4,
	Document = 5,
	Millimeter = 6,
}
