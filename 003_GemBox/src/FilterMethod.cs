/// <summary>
/// PNG row filter types stored as a byte, implicitly numbered from None (0) to Paeth (4).
/// </summary>
internal enum FilterMethod : byte
{
    None,
    Sub,
    Up,
    Average,
    Paeth
}
