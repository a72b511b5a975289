/// <summary>
/// Explicit values 0 and 1 keep the stored format numbers stable.
/// </summary>
internal enum WorkbookFormat
{
    Xls = 0, // compound-file binary format
    Xlsb = 1 // BIFF12 binary format
}
