/// <summary>
/// Chooses nonzero winding or even-odd filling; nonzero winding is zero, the default.
/// </summary>
internal enum FillMode
{
    NonzeroWindingNumber = 0,
    EvenOdd = 1,
}
