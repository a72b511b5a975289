/// <summary>
/// Line joins using values 0, 2 and 3; no member holds value 1.
/// </summary>
internal enum LineJoin2 : int
{
    Flat = 0,
    Round = 2,
    Triangle = 3,
}
