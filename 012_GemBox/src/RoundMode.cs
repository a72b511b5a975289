/// <summary>
/// Three modes: flat, round or square.
/// </summary>
internal enum RoundMode
{
    Flat = 0,
    Round = 1,
    Square = 2,
}
