/// <summary>
/// Five ways to end a path: polygon, joined, butt, square or round.
/// </summary>
internal enum PathEndStyle
{
    Polygon = 0,
    Joined = 1,
    Butt = 2,
    Square = 3,
    Round = 4,
}
