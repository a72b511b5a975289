/// <summary>
/// Fill rules; EvenOdd is zero, so default(FillRule3) is EvenOdd.
/// </summary>
internal enum FillRule3 : int
{
    EvenOdd = 0,
    NonZero = 1,
    Positive = 2,
    Negative = 3,
}
