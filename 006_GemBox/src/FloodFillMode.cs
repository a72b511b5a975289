/// <summary>
/// Win32 flood fill types: fill up to a border color, or fill across a surface color.
/// </summary>
internal enum FloodFillMode : uint
{
	FLOODFILLBORDER,
	FLOODFILLSURFACE
}
