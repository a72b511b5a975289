/// <summary>
/// Nine size levels, each valued one less than the number in its name, e.g. Size1 = 0.
/// </summary>
internal enum SizeLevel : int
{
    Size1 = 0,
    Size2 = 1,
    Size3 = 2,
    Size4 = 3,
    Size5 = 4,
    Size6 = 5,
    Size7 = 6,
    Size8 = 7,
    Size9 = 8,
}
