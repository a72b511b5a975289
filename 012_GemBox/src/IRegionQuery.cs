/// <summary>
/// Raster region with a width and height, a Contains test for coordinates, and a CurveSegment cell
/// for each x and y.
/// </summary>
internal interface IRegionQuery : IRasterSource
{
    int Width();
    int Height();
    bool Contains(int x, int y);
    CurveSegment GetCell(int x, int y);
}
