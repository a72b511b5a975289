/// <summary>
/// Four line-join styles; Miter is the zero default.
/// </summary>
internal enum LineJoinStyle3
{
    Miter,
    Square,
    Bevel,
    Round
}
