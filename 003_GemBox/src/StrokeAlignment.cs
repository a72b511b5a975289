/// <summary>
/// Stroke placement: Inner is zero and so the default, and Outer is one.
/// </summary>
internal enum StrokeAlignment
{
    Inner = 0,
    Outer = 1,
}
