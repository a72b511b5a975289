/// <summary>
/// Byte-sized segment kinds; Line is zero, then CubicBezier and Segment.
/// </summary>
internal enum PathSegmentType : byte
{
    Line,
    CubicBezier,
    Segment,
}
