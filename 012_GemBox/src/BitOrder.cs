/// <summary>
/// Bit order, most or least significant first, backed by ushort values 1 and 2.
/// </summary>
internal enum BitOrder : ushort
{
    MostSignificantBitFirst = 1,
    LeastSignificantBitFirst = 2,
}
