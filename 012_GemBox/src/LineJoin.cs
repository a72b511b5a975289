/// <summary>
/// Line join styles; Miter is zero and is the default.
/// </summary>
internal enum LineJoin : int
{
    Miter = 0,
    Round = 1,
    Bevel = 2,
}
