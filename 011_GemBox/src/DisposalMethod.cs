/// <summary>
/// Disposal choice where Clear is the zero default and Preserve the alternative.
/// </summary>
internal enum DisposalMethod : int
{
    Clear = 0,
    Preserve = 1,
}
