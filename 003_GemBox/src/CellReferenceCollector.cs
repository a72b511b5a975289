/*
 * Groups the raw text of selected child entries of a package part by the worksheet cell each entry
 * names, then hands that grouping to the worksheet's metadata. Collect does nothing when the part
 * is missing; otherwise it builds a collector and runs it. ProcessEntry gathers the matching
 * children, and Finish passes the dictionary on only when the metadata is a CellMetadata.
 */
using GemBox.Spreadsheet;
using System.Collections.Generic;

/// <summary>
/// Collects the text entries of a package part grouped by the worksheet cell they refer to.
/// </summary>
internal sealed class CellReferenceCollector : DocumentProcessor
{
	private readonly ExcelWorksheet worksheet;
	private readonly Dictionary<ExcelCell, IList<string>> cellList = new();

	private CellReferenceCollector(string entryName, PackageLoadContext context, ExcelWorksheet worksheet) : base(entryName, context)
	{
		this.worksheet = worksheet;
	}

	public static void Collect(string entryName, PackageLoadContext context, ExcelWorksheet worksheet)
	{
		if (!context.EntryExists(entryName))
			return;

		var collector = new CellReferenceCollector(entryName, context, worksheet);
		collector.Run();
	}

	protected override bool IsEnabled() => true;

	protected override UniqueItemSet GetTarget() => null;

	protected override void ProcessEntry(XElementHandle element)
	{
		CollectEntries(element);
	}

	protected override void Finish()
	{
		if (worksheet.Metadata is CellMetadata metadata)
			metadata.SetCellComments(cellList);
	}

	private void CollectEntries(XElementHandle element)
	{
		var nodes = element.TakeNodes().GetNodeEnumerator();
		try
		{
			while (nodes.MoveNext())
			{
				var child = nodes.Current;
				if (child.GetLocalName() == StringTable.GetLabel(-535050525))
					AddEntry(child);
			}
		}
		finally
		{
			nodes.Dispose();
		}
	}

	private void AddEntry(XElementHandle child)
	{
		string text = child.TakeText();
		ExcelCell cell = null;

		XElementHandle.Load(text, node =>
		{
			// The entry text is parsed again to read its cell reference attribute, and that cell
			// becomes the dictionary key.
			cell = worksheet.Cells[node[StringTable.GetLabel(-535688132)]];
		});

		// Entries naming the same cell share one list, kept in the order they were read.
		if (!cellList.ContainsKey(cell))
			cellList[cell] = new List<string>();

		cellList[cell].Add(text);
	}
}
