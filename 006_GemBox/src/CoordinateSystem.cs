/// <summary>
/// Picks whether positions use XY or polar coordinates.
/// </summary>
internal enum CoordinateSystem
{
	XY,
	Polar
}
