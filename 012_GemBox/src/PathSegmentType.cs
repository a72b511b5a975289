/// <summary>
/// Path segment types stored in a byte, with Line as zero.
/// </summary>
internal enum PathSegmentType : byte
{
    Line = 0,
    CubicBezier = 1,
    Segment = 2,
}
