/// <summary>
/// Two fill rules; NonzeroWindingNumber is zero, so it is the default.
/// </summary>
internal enum FillRule2
{
    NonzeroWindingNumber,
    EvenOdd,
}
