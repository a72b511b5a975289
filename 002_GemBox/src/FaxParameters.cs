/// <summary>
/// Bit order choices numbered 1 and 2, so a zero ushort matches neither member.
/// </summary>
internal enum FaxParameters : ushort
{
    MostSignificantBitFirst = 1,
    LeastSignificantBitFirst = 2,
}
