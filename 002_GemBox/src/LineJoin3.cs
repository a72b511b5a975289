/// <summary>
/// Four line join styles numbered 0 to 3, where Miter is the zero default.
/// </summary>
internal enum LineJoin3 : int
{
    Miter = 0,
    Bevel = 1,
    Round = 2,
    MiterClipped = 3,
}
