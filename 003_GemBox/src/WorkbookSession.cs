/// <summary>
/// WorkbookWriter that also builds a WorkbookNameResolver from the same ExcelFile and ResultBuilder
/// at construction, which the setter can replace.
/// </summary>
internal sealed class WorkbookSession : WorkbookWriter
{
	private WorkbookNameResolver workbook;

	public WorkbookSession(ReportSourceBase a, GemBox.Spreadsheet.ExcelFile b, ResultBuilder c, ExportOptions d, ReportSettings e)
		: base(a, b, c, d, e)
	{
		SetWorkbook(new WorkbookNameResolver(b, c));
	}

	public WorkbookNameResolver GetWorkbook()
	{
		return workbook;
	}

	public void SetWorkbook(WorkbookNameResolver a)
	{
		workbook = a;
	}
}
