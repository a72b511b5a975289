/// <summary>
/// Paint operations combining fill, stroke and clip; note that None is three, not zero.
/// </summary>
internal enum PaintMode
{
    Fill = 0,
    Stroke = 1,
    FillStroke = 2,
    None = 3,
    FillClip = 4,
    StrokeClip = 5,
    FillStrokeClip = 6,
    Clip = 7,
}
