/// <summary>
/// Three line join styles: square, round or miter.
/// </summary>
internal enum LineJoinStyle
{
    Square = 0,
    Round = 1,
    Miter = 2,
}
