/// <summary>
/// Fill rule choice, even-odd or nonzero, with even-odd as the default.
/// </summary>
internal enum PointEffect
{
    EvenOdd = 0,
    Nonzero = 1,
}
