/// <summary>
/// Output kinds that can be restricted, one per write format, with All last at 11.
/// </summary>
internal enum RestrictionKind
{
    WriteXlsx = 0,
    WriteXls = 1,
    WriteCsv = 2,
    WriteHtml = 3,
    WriteDocx = 4,
    WriteTxt = 5,
    WriteRtf = 6,
    WriteMarkdown = 7,
    WriteOdt = 8,
    WritePptx = 9,
    WriteImage = 10,
    All = 11,
}
