/// <summary>
/// Says whether cross-references use a table, the zero default, or a stream.
/// </summary>
internal enum CrossRefKind
{
    Table = 0,
    Stream = 1,
}
