/// <summary>
/// Flood fill stop rule: fill up to a border color (0), or across a surface color (1).
/// </summary>
internal enum FloodFillMode
{
    FLOODFILLBORDER,
    FLOODFILLSURFACE
}
