/// <summary>
/// Four stroke join styles, implicitly numbered; Miter is zero and the default.
/// </summary>
internal enum StrokeJoin
{
    Miter,
    Square,
    Bevel,
    Round
}
