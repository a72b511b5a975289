/// <summary>
/// Three line join styles: Miter is 0, Round is 1 and Bevel is 2.
/// </summary>
internal enum LineJoin : int
{
    Miter = 0,

    Round = 1,

    Bevel = 2,
}
