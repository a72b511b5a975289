/// <summary>
/// Load context for streaming a workbook package. It passes the source, leave-open flag and
/// streaming mode to the base, wraps the ExcelFile in a WorkbookContext3, and installs a
/// SharedStringResolver bound to itself.
/// </summary>
internal sealed class StreamingSheetReader : PackageLoadContext
{
    private WorkbookContext3 workbook;

    public StreamingSheetReader(ReportSourceBase source, GemBox.Spreadsheet.ExcelFile file, bool leaveOpen, GemBox.Spreadsheet.LoadStreamingMode streamingMode)
      : base(source, leaveOpen, streamingMode, -1)
    {
        SetWorkbook(new WorkbookContext3(file));
        SetContentTypeMap(new SharedStringResolver(this));
    }

    public WorkbookContext3 GetWorkbook() => workbook;

    public void SetWorkbook(WorkbookContext3 context) => workbook = context;
}
