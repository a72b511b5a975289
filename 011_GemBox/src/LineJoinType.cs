/// <summary>
/// Lists join kinds: polygon, joined, butt, square and round, with Polygon as zero.
/// </summary>
internal enum LineJoinType
{
    Polygon = 0,
    Joined = 1,
    Butt = 2,
    Square = 3,
    Round = 4,
}
