/// <summary>
/// Line caps Flat, Round and Triangle; value 1 has no member, and Flat is zero.
/// </summary>
internal enum LineCap4 : int
{
    Flat = 0,
    Round = 2,
    Triangle = 3,
}
