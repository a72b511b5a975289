/*
 * Per-worksheet layout data: the worksheet plus a list of stream sources. It counts as empty only
 * when that list is empty and the base set also reports no items.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class LayoutSettings : UniqueItemSet
{
	private readonly ExcelWorksheet worksheet;

	private readonly List<WorkbookStreamSource> items;

	public LayoutSettings(ExcelWorksheet worksheet)
	{
		this.worksheet = worksheet;
		items = new List<WorkbookStreamSource>();
	}

	public ExcelWorksheet GetWorksheet()
	{
		return worksheet;
	}

	public bool IsEmpty()
	{
		if (items.Count == 0)
		{
			return !HasItems();
		}
		return false;
	}

	public ICollection<WorkbookStreamSource> GetItems3()
	{
		return items;
	}

	public void AddItem(WorkbookStreamSource value)
	{
		items.Add(value);
	}
}
