/// <summary>
/// Chooses between the even-odd and nonzero winding rules for filling paths.
/// </summary>
internal enum FillRule
{
    EvenOdd = 0,
    NonZero = 1,
}
