/// <summary>
/// Coordinate kind: XY is the zero default, Polar the alternative.
/// </summary>
internal enum DimensionKind : int
{
    XY = 0,
    Polar = 1,
}
