/// <summary>
/// How an entry is required and stored.
/// </summary>
internal enum PdfRequirement
{
    /// <summary>
    /// Every value above zero is a distinct power of two, so values can be combined.
    /// </summary>
    Optional = 0,
    Required = 1,
    Direct = 2,
    Indirect = 4,
    SetExistingIndirect = 8
}
