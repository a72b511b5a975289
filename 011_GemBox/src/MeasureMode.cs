/// <summary>
/// Size mode, either automatic, points or percent, with Auto as 0.
/// </summary>
internal enum MeasureMode
{
    Auto,
    Point,
    Percent,
}
