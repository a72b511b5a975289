/// <summary>
/// Two flood-fill modes, one border-based and one surface-based, numbered 0 and 1.
/// </summary>
internal enum FloodFillMode2 : int
{
	FLOODFILLBORDER = 0,
	FLOODFILLSURFACE = 1,
}
