/// <summary>
/// Resolution modes valued as bits 1, 2, 4 and 8; Optional is 0, with no bit set.
/// </summary>
internal enum ResolutionMode
{
    Optional                = 0,
    Required                = 1 << 0,
    Direct                  = 1 << 1,
    Indirect                = 1 << 2,
    SetExistingIndirect     = 1 << 3,
}
