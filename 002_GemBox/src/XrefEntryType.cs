/// <summary>
/// Cross-reference entry kinds stored as a byte, so a default value reads as Undefined at 0.
/// </summary>
internal enum XrefEntryType : byte
{
    Undefined = 0,
    Free = 1,
    Table = 2,
    Stream = 3,
}
