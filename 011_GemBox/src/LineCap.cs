/// <summary>
/// Line cap shapes; Flat is the zero default, with Round and Square following.
/// </summary>
internal enum LineCap : int
{
    Flat = 0,
    Round = 1,
    Square = 2,
}
