/// <summary>
/// Path painting operators.
/// </summary>
internal enum PaintOperator
{
    /// <summary>
    /// Each clip variant is its base plus 4, for example StrokeClip 5 = Stroke 1 + 4.
    /// </summary>
    Fill = 0,
    Stroke = 1,
    FillStroke = 2,
    None = 3,
    FillClip = 4,
    StrokeClip = 5,
    FillStrokeClip = 6,
    Clip = 7
}
