/*
 * Writes a spreadsheet table as table-part XML. GenerateXml builds a writer and calls the base
 * Save, which reaches SaveTable through WriteContent. TableInfo data stored on the table and its
 * columns supplies file ids, unknown attributes and raw content, which are written back unchanged;
 * empty defaults are used when it is absent. New ids come from counters that skip taken ids, so
 * SaveColumns must collect the column ids before any column is written.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal sealed class TableXmlWriter : ImagePartWriter
{
	private readonly Table _table;
	private readonly TableInfo _tableInfo;

	private int[] idsUsedByColumns = null;
	private int lastColumnId = 0;

	private TableXmlWriter(WorkbookWriter package, Table table) : base(package)
	{
		_table = table;
		// When the table holds no TableInfo, a new empty one is used, so there is no file id and
		// there are no kept attributes.
		_tableInfo = table.Data as TableInfo ?? new TableInfo();
	}

	public static string GenerateXml(WorkbookWriter package, Table table)
	{
		return new TableXmlWriter(package, table).Save();
	}

	protected override bool ShouldWrite() => true;

	protected override UniqueItemSet GetParts() => _tableInfo;

	protected override string GetBaseName() => "table";

	protected override string GetMainNamespace() => FunctionDescriptors.FunctionEntry19.GetNamespace();

	protected override void WriteContent(XmlWriter2 writer)
	{
		SaveTable(writer);
	}

	private string GetTableId()
	{
		int id;
		if (_tableInfo.FileId > 0)
		{
			id = _tableInfo.FileId;
			return id.ToString(CultureInfo.InvariantCulture);
		}

		if (GetPackage().FileIdsUsed is null)
		{
			id = ++GetPackage().LastFileId;
		}
		else
		{
			IReadOnlyCollection<int> fileIdsUsed;
			// Re-reads the used set and increments the package counter until it reaches a free id.
			// For example, with LastFileId 2 and ids 3 and 4 used, the table gets 5.
			do
			{
				fileIdsUsed = GetPackage().FileIdsUsed;
				id = ++GetPackage().LastFileId;
			}
			while (fileIdsUsed.Contains(id));
		}
		id = GetPackage().LastFileId;

		return id.ToString(CultureInfo.InvariantCulture);
	}

	private string GetColumnId(TableInfo.TableColumn column)
	{
		int id;
		if (column.FileId > 0)
		{
			id = column.FileId;
		}
		else
		{
			ReadOnlySpan<int> idsUsed = idsUsedByColumns;
			// Kept column ids are skipped. For example, with kept ids 1 and 3, new columns get 2
			// and then 4.
			do
			{
				id = ++lastColumnId;
			}
			while (StringHelper.Contains(idsUsed, id));
		}

		return id.ToString(CultureInfo.InvariantCulture);
	}

	private void SaveTable(XmlWriter2 writer)
	{
		writer.StartElement(FunctionDescriptors.FunctionEntry19.GetElementName());
		writer.XmlnsAttribute(FunctionDescriptors.FunctionEntry19.GetPrefix(), FunctionDescriptors.FunctionEntry19.GetUri());
		writer.XmlnsAttribute(StringTable.GetLabel(-535051610), StringTable.GetLabel(-535461554));
		writer.Attribute(StringTable.GetLabel(-535051553), StringTable.GetLabel(-535050332));
		writer.XmlnsAttribute(StringTable.GetLabel(-535050287), StringTable.GetLabel(-535050294));
		writer.XmlnsAttribute(StringTable.GetLabel(-535050496), StringTable.GetLabel(-535050438));

		writer.Attribute("id", GetTableId());
		writer.Attribute("name", _table.Name);
		writer.Attribute("displayName", UnicodeEscaper.Capitalize(_table.Name, false));
		writer.Attribute("ref", _table.Range.Name);
		// headerRowCount is always written as 1 or 0, while totalsRowCount appears only when there
		// is a totals row.
		writer.Attribute("headerRowCount", (_table.HasHeaderRow ? 1 : 0).ToString(CultureInfo.InvariantCulture));
		if (_table.HasTotalsRow)
			writer.Attribute("totalsRowCount", "1");

		// Attributes kept from loading are written unchanged after the known ones.
		foreach (var item in _tableInfo.UnknownAttributes)
		{
			writer.Attribute(item.Key, item.Value);
		}

		// The children follow the schema sequence: autoFilter, sortState, tableColumns,
		// tableStyleInfo, then extLst.
		if (_table.Filter is not null)
			AutoFilterWriter2.WriteAutoFilter(writer, _table.Filter, GetPackage().SaveContext);

		if (_table.GetSortWasUsed())
			AutoFilterWriter2.WriteSortState(writer, _table.Sort, GetPackage().SaveContext);

		SaveColumns(writer);
		SaveStyle(writer);
		SavePersistingElements(writer);
		writer.EndElement();
	}

	private void SaveColumns(XmlWriter2 writer)
	{
		// Runs before any column is written, because GetColumnId must skip every kept id,
		// including ids of columns later in the list.
		idsUsedByColumns = _table.Columns
			.Select(column => column.Data as TableInfo.TableColumn)
			.Where(info => info?.FileId > 0)
			.Select(info => info.FileId)
			.ToArray();

		writer.StartElement("tableColumns");
		writer.Attribute("count", _table.Columns.Count);
		foreach (var column in _table.Columns)
		{
			SaveColumn(writer, column);
		}
		writer.EndElement();
	}

	private void SaveColumn(XmlWriter2 writer, TableColumn column)
	{
		var columnInfo = column.Data as TableInfo.TableColumn ?? new TableInfo.TableColumn();
		ExcelCell formulaCell;

		writer.StartElement("tableColumn");
		writer.Attribute("id", GetColumnId(columnInfo));
		writer.Attribute("name", UnicodeEscaper.Capitalize(column.Name, true));
		if (column.TotalsRowFunction != TotalsRowFunction.None)
			writer.Attribute("totalsRowFunction", EnumMappings.FormatTotalsRowFunction(column.TotalsRowFunction));

		foreach (var item in columnInfo.UnknownAttributes)
		{
			writer.Attribute(item.Key, item.Value);
		}

		formulaCell = column.DataRange[0];
		// The calculated formula is written only when the first data cell has a formula and every
		// other data cell has exactly the same text. A one-row data range needs only the first
		// cell. Substring(1) drops the formula's first character.
		if (!string.IsNullOrEmpty(formulaCell.Formula) && column.DataRange.Skip(1).All(cell => !string.IsNullOrEmpty(cell.Formula) && cell.Formula == formulaCell.Formula))
		{
			writer.WriteElementString("calculatedColumnFormula", formulaCell.Formula.Substring(1));
		}

		if (column.TotalsRowFunction == TotalsRowFunction.Custom)
			writer.WriteElementString("totalsRowFormula", column.TotalsRowFormula);

		// Raw content kept from loading is written back verbatim.
		if (columnInfo.XlsLayoutContent != null)
			writer.WriteContentString(columnInfo.XlsLayoutContent);

		if (columnInfo.XmlPrContent != null)
			writer.WriteContentString(columnInfo.XmlPrContent);

		writer.EndElement();
	}

	private void SaveStyle(XmlWriter2 writer)
	{
		writer.StartElement("tableStyleInfo");
		// A non-default built-in style wins; otherwise the kept custom style name is used.
		var style = _table.BuiltInStyle != default(BuiltInTableStyleName) ? TableStyleNames.GetStyleName(_table.BuiltInStyle) : _tableInfo.CustomStyleName;
		writer.Attribute("name", style);
		// Each flag becomes 1 or 0, depending on whether its bit is set in StyleOptions.
		writer.Attribute("showFirstColumn", ((_table.StyleOptions & TableStyleOptions.FirstColumn) == TableStyleOptions.FirstColumn) ? 1 : 0);
		writer.Attribute("showLastColumn", ((_table.StyleOptions & TableStyleOptions.LastColumn) == TableStyleOptions.LastColumn) ? 1 : 0);
		writer.Attribute("showRowStripes", ((_table.StyleOptions & TableStyleOptions.BandedRows) == TableStyleOptions.BandedRows) ? 1 : 0);
		writer.Attribute("showColumnStripes", ((_table.StyleOptions & TableStyleOptions.BandedColumns) == TableStyleOptions.BandedColumns) ? 1 : 0);
		writer.EndElement();
	}

	private void SavePersistingElements(XmlWriter2 writer)
	{
		// extLst is written only when loaded ext content exists or alternative text was used; the
		// alternative-text ext comes before the kept ones.
		if (_tableInfo.XRAttributes == null && !_table.GetXRAttributesWasUsed())
			return;

		writer.StartElement("extLst");
		SaveXRAttributes(writer);

		if (_tableInfo.XRAttributes != null)
		{
			foreach (string ext in _tableInfo.XRAttributes)
			{
				writer.WriteContentString(ext);
			}
		}

		writer.EndElement();
	}

	private void SaveXRAttributes(XmlWriter2 writer)
	{
		if (!_table.GetXRAttributesWasUsed())
			return;

		writer.StartElement("ext");
		writer.Attribute("uri", "{504A1905-F514-4f6f-8877-14C23A59335A}");
		writer.XmlnsAttribute(StringTable.GetLabel(-535088402), StringTable.GetLabel(-535088616));
		writer.StartElement(StringTable.GetLabel(-535050610));
		// Title and description are each written only when they are non-empty.
		if (!string.IsNullOrEmpty(_table.AlternativeText.Title))
			writer.Attribute("altText", _table.AlternativeText.Title);
		if (!string.IsNullOrEmpty(_table.AlternativeText.Description))
			writer.Attribute("altTextSummary", _table.AlternativeText.Description);
		writer.EndElement();
		writer.EndElement();
	}
}
