/// <summary>
/// Preserve is 0 and Clear is 1, the opposite of QuantizationTable, so casting one to the other
/// swaps their meanings.
/// </summary>
internal enum ResetMode : int
{
    Preserve = 0,
    Clear = 1,
}
