/// <summary>
/// Pairs a RowSource with a RangeAddress and builds a name from them by passing the sheet name to
/// the address's qxh method.
/// </summary>
internal sealed class SheetReference
{
	private RowSource sheet;

	private RangeAddress workbook;

	public SheetReference(RowSource a, RangeAddress b)
	{
		sheet = a;
		workbook = b;
	}

	public RowSource GetSheet()
	{
		return sheet;
	}

	public void SetSheet(RowSource a)
	{
		sheet = a;
	}

	public RangeAddress GetWorkbook()
	{
		return workbook;
	}

	public void SetWorkbook(RangeAddress a)
	{
		workbook = a;
	}

	public string GetFormattedName()
	{
		string sheetName = sheet?.SheetName;
		// A missing address returns null even when a sheet is set, while a missing sheet passes a
		// null name.
		if (workbook == null)
		{
			return null;
		}
		return workbook.qxh(sheetName, true);
	}
}
