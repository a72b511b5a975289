/// <summary>
/// Path segment types.
/// </summary>
internal enum PathSegmentType : byte
{
    /// <summary>
    /// Byte-backed. Line is 0, so an unset segment is a straight line.
    /// </summary>
    Line = 0,
    CubicBezier = 1,
    Segment = 2
}
