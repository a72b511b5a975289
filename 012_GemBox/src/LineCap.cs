/// <summary>
/// Line cap styles; Butt is zero and is the default.
/// </summary>
internal enum LineCap : int
{
    Butt = 0,
    Round = 1,
    Square = 2,
    Polygon = 3,
    Joined = 4,
}
