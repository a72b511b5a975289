/// <summary>
/// Describes imported data through a format, column and row counts, and a table set returned as the
/// palette.
/// </summary>
internal interface ImportResult
{
    RawDataSource GetFormat();
    int GetColumnCount();
    int GetRowCount();
    HuffmanTableSet GetPalette();
}
