/// <summary>
/// Fill rules: EvenOdd is zero and the default, then NonZero, Positive, Negative.
/// </summary>
internal enum FillRule2
{
    EvenOdd = 0,
    NonZero = 1,
    Positive = 2,
    Negative = 3,
}
