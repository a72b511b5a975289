/// <summary>
/// EvenOdd is 0 and NonZero is 1; this order is the reverse of FillRule2.
/// </summary>
internal enum FillMode3
{
    EvenOdd, // Alternate = 0
    NonZero // Winding = 1
}
