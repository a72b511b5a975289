/// <summary>
/// Clear is 0 and Preserve is 1, the reverse of how ResetMode numbers them.
/// </summary>
internal enum QuantizationTable : int
{
    Clear = 0,
    Preserve = 1,
}
