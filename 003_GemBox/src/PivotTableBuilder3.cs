/*
 * Renders a pivot table into its worksheet from the records of its pivot cache. The constructor
 * builds three item trees, one over all axis fields, one over row fields and one over column
 * fields, and feeds every cache record into each. RenderTable turns the row and column trees into
 * selections and sizes the label and header blocks from them. It then clears the cells the
 * previous render filled, writes headers, labels and values, and stores the new bottom-right
 * corner and axis items on the table. Values come from converters chosen by each field's
 * ShowDataAs and cached per field, and CalculateItemValue reuses them for a single value. Each
 * layout filter gets one call before this work and another after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;
using PT = GemBox.Spreadsheet.PivotTables.PivotFieldDisplayFormat;

internal sealed class PivotTableBuilder3
{
	private readonly GemBox.Spreadsheet.PivotTables.PivotTable table;

	private readonly PivotTableLayout layout;

	private readonly dje_zDKVU7UUCHSMEC2MFZ9UGDG5FD2567JGLLLXGZC8DMWTQ5PEJAZMYQ_ejd allItems;

	private readonly dje_zDKVU7UUCHSMEC2MFZ9UGDG5FD2567JGLLLXGZC8DMWTQ5PEJAZMYQ_ejd rowItems;

	private readonly dje_zDKVU7UUCHSMEC2MFZ9UGDG5FD2567JGLLLXGZC8DMWTQ5PEJAZMYQ_ejd columnItems;

	private readonly Dictionary<PivotField, IValueConverter> converters = new Dictionary<PivotField, IValueConverter>();

	public PivotTableBuilder3(GemBox.Spreadsheet.PivotTables.PivotTable pivotTable)
	{
		table = pivotTable;
		layout = new PivotTableLayout(pivotTable);
		// Uses column fields, then row fields, both reversed. Union drops a field that sits on
		// both axes, and includeData false keeps the data field out.
		allItems = CreateItemTree(Enumerable.Reverse<PivotField>(table.ColumnFields).Union(Enumerable.Reverse<PivotField>(table.RowFields)).ToList(), table.PageFields, false, false);
		// The row and column trees keep the data field when it is on their axis. They add the data
		// fields innermost when the flag passed here is true and the data field is not on the
		// axis.
		rowItems = CreateItemTree(Enumerable.Reverse<PivotField>(table.RowFields).ToList(), table.PageFields, true, layout.HasDataOrColumnOnly());
		columnItems = CreateItemTree(Enumerable.Reverse<PivotField>(table.ColumnFields).ToList(), table.PageFields, true, layout.HasDataInAxes());
		// Every record goes into all three trees, so the trees are complete before RenderTable or
		// CalculateItemValue runs.
		foreach (ChartContext record in table.PivotCache.csyn())
		{
			allItems.__n8061fe66ced253a75b34cbfa(record);
			rowItems.__n8061fe66ced253a75b34cbfa(record);
			columnItems.__n8061fe66ced253a75b34cbfa(record);
		}
	}

	public void RenderTable()
	{
		// The call made on each filter here is paired with the call after the render, including
		// the one on the early return below.
		foreach (var filter in layout.GetFilters())
			filter.__n81a74619c11ee9308e691de6();

		var rows = rowItems.__n74f4d3dc730d931b22b8ba89().Select(item => BuildRowSelection(item)).ToList();
		var columns = columnItems.__n74f4d3dc730d931b22b8ba89().Select(item => BuildColumnSelection(item)).ToList();

		// With no row selections or no column selections, nothing is cleared or written, so cells
		// from an earlier render stay in place.
		if (rows.Count == 0 || columns.Count == 0)
		{
			foreach (var filter in layout.GetFilters())
				filter.__n605b629a89b75c25ff42492a();
			return;
		}

		// The widest row selection decides the label width. For example, a row with two NextCell
		// items before its last item gives 1 + 2 = 3 label columns. Without row fields, the block
		// is dropped unless the layout is column-only.
		int labelColumns = 1 + rows.Max(row => CountCells(row));
		if (table.RowFields.Count == 0 && !layout.IsColumnOnlyLayout())
			labelColumns = 0;

		int headerRows = 1 + columns.Max(column => CountCells(column));
		// Adds a header row for the column header caption when non-data column fields exist.
		if (layout.GetColumnFieldsWithoutData().Count > 0)
			headerRows++;

		// Cleared before GetTargetRange, using the corner stored by the previous render.
		ClearPreviousRange();
		var range = GetTargetRange();

		WriteHeaders(range, labelColumns, headerRows);
		WriteRowLabels(rows, range, headerRows);

		// Column labels start below the caption row when that row exists.
		int columnLabelOffset = layout.GetColumnFieldsWithoutData().Count <= 0 ? 0 : 1;

		WriteColumnLabels(columns, range, columnLabelOffset, labelColumns);
		WriteValues(range, rows, columns, headerRows, labelColumns);

		// Stores the bottom-right written cell for the next ClearPreviousRange. With 3 row
		// selections, 2 column selections, 2 header rows and 1 label column, it is range[4, 2].
		table.derw = range[rows.Count - 1 + headerRows, columns.Count - 1 + labelColumns];
		table.ctey(labelColumns);
		table.ctfa(headerRows);
		UpdateAxes(rows, columns);

		foreach (var filter in layout.GetFilters())
			filter.__n605b629a89b75c25ff42492a();
	}

	/// <summary>
	/// Clears content only, leaving styles, and does nothing until both corners are known.
	/// </summary>
	private void ClearPreviousRange()
	{
		if (table.derw == null || table.TopLeftCell == null)
			return;

		table.ctep().ctfv().Cells.GetSubrange(table.TopLeftCell.Name, table.derw.Name).Clear(ClearOptions.Content);
	}

	private CellRange GetTargetRange()
	{
		// Starts one row below TopLeftCell unless ClassicPivotTableLayout is exactly false, so
		// null also shifts it down.
		int firstRow = table.TopLeftCell.Row.Index + (table.ClassicPivotTableLayout != false ? 1 : 0);

		// Reaches the last zero-based row and column a worksheet allows, so every range index
		// below is relative to the first row and to TopLeftCell's column.
		return table.ctep().ctfv().Cells.GetSubrangeAbsolute(firstRow, table.TopLeftCell.Column.Index, 1048575, 16383);
	}

	private void WriteHeaders(CellRange range, int labelColumns, int headerRows)
	{
		// Blanks the whole corner block before any caption is placed.
		for (int row = 0; row < headerRows; row++)
			for (int column = 0; column < labelColumns; column++)
				range[row, column].Value = null;

		// The row caption goes in the last header row, directly above the first row label.
		if (table.RowFields.Count > 0)
			range[headerRows - 1, 0].Value = layout.GetRowFieldsWithoutData().Count <= 0 ? "Row Labels" : table.RowHeaderCaption ?? "<Row Header>";

		// Placed over the first value column, in the top row.
		if (layout.GetColumnFieldsWithoutData().Count > 0)
			range[0, labelColumns].Value = table.ColumnHeaderCaption ?? "<Column Header>";

		if (table.DataFields.Count == 1 && layout.GetColumnFieldsWithoutData().Count > 0 && layout.GetRowFieldsWithoutData().Count > 0)
			range[0, 0].Value = table.DataFields[0].Name;

		if (layout.HasDataInAxes() && layout.GetRowFieldsWithoutData().Count > 0)
		{
			int column = 0;

			foreach (var field in layout.GetRowFieldsWithoutData())
			{
				// The first compact field stops the writing of field names, and ends the method,
				// since this loop is its last step.
				if (field.LayoutForm == PivotFieldLayout.Compact)
					return;

				range[headerRows - 1, column++].Value = field.Name;
			}
		}
	}

	/// <summary>
	/// Each row selection fills one sheet row. An item marked NextCell, or the last item, writes a
	/// cell in the next column, indented by the number of Tab items seen since the previous write.
	/// Items [A NextCell, Tab, B last] put A in column 0 with indent 0 and B in column 1 with
	/// indent 1.
	/// </summary>
	private static void WriteRowLabels(List<PivotFieldSelection> selections, CellRange range, int rowOffset)
	{
		for (int index = 0; index < selections.Count; index++)
		{
			var selection = selections[index];

			if (!selection.IsColumnIncluded())
				continue;

			int column = 0, indent = 0;

			for (int itemIndex = 0; itemIndex < selection.GetItems().Count; itemIndex++)
			{
				var info = selection.GetItems()[itemIndex];

				if (info.ahqs() == CellNavigation.NextCell || itemIndex == selection.GetItems().Count - 1)
				{
					var cell = range[index + rowOffset, column];
					cell.Value = info.ahqr();
					cell.Style.NumberFormat = info.ahqt();
					cell.Style.Indent = indent;
					cell.Style.HorizontalAlignment = HorizontalAlignmentStyle.Left;

					indent = 0;
					column++;
				}
				else if (info.ahqs() == CellNavigation.Tab)
					indent++;
			}
		}
	}

	/// <summary>
	/// Each column selection fills one sheet column from columnOffset, and every item, whatever its
	/// navigation, takes the next row down from rowOffset.
	/// </summary>
	private static void WriteColumnLabels(List<PivotFieldSelection> selections, CellRange range, int rowOffset, int columnOffset)
	{
		for (int index = 0; index < selections.Count; index++)
		{
			var selection = selections[index];

			if (!selection.IsColumnIncluded())
				continue;

			int row = 0;

			foreach (var item in selection.GetItems())
			{
				range[row + rowOffset, index + columnOffset].Value = item.ahqr();
				range[row + rowOffset, index + columnOffset].Style.NumberFormat = item.ahqt();

				row++;
			}
		}
	}

	private void WriteValues(CellRange range, List<PivotFieldSelection> rows, List<PivotFieldSelection> columns, int rowOffset, int columnOffset)
	{
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			var row = rows[rowIndex];
			int targetRow = rowIndex + rowOffset;

			// Adds a horizontal page break at the absolute index of the next sheet row, unless
			// csvb(breakIndex) is already true.
			if (row.IsHiddenAllowed())
			{
				int breakIndex = range[targetRow, 0].Row.Index + 1;

				if (!range.Parent.HorizontalPageBreaks.csvb(breakIndex))
					range.Parent.HorizontalPageBreaks.Add(breakIndex);
			}

			for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
			{
				var column = columns[columnIndex];

				int targetColumn = columnIndex + columnOffset;
				var merged = row.Merge(column);

				// Only cells whose merged selection is included and has both a field and a key are
				// written; other cells are left untouched.
				if (merged.IsRowIncluded() && merged.GetPivotField() != null && merged.GetEffectiveKey() != null)
				{
					var displayFormat = GetConverter(merged.GetPivotField());

					var cell = range[targetRow, targetColumn];
					// A null converter result shows the table's MissingCaption.
					cell.Value = displayFormat.ConvertValue(new ValuePair(row, column)) ?? table.MissingCaption;
					cell.Style.NumberFormat = merged.GetPivotField().NumberFormat;
				}
			}
		}
	}

	/// <summary>
	/// Returns one less than the number of cells WriteRowLabels writes for the same selection,
	/// because that method also writes the last item.
	/// </summary>
	private static int CountCells(PivotFieldSelection selection)
	{
		int count = 0;

		for (int index = 0; index < selection.GetItems().Count; index++)
		{
			var item = selection.GetItems()[index];

			if (item.ahqs() == CellNavigation.NextCell && index != selection.GetItems().Count - 1)
				count++;
		}

		return count;
	}

	/// <summary>
	/// A converter is created once per field and reused for every cell and for CalculateItemValue.
	/// </summary>
	private IValueConverter GetConverter(PivotField field)
	{
		if (!converters.ContainsKey(field))
			converters[field] = CreateConverter(field);

		return converters[field];
	}

	/// <summary>
	/// Options that relate a value to other values get the layout, the field and all three trees;
	/// the rest need only allItems. An unlisted option throws ArgumentOutOfRangeException.
	/// </summary>
	private IValueConverter CreateConverter(PivotField field) => field.ShowDataAs switch
	{
		PT.Normal => new PassThroughFunction(allItems),
		PT.Difference => new kwz(layout, field, allItems, rowItems, columnItems),
		PT.Index => new RatioFunction2(allItems),
		PT.Percent => new RatioAggregate(layout, field, allItems, rowItems, columnItems),
		PT.PercentageOfDifference => new PercentChangeCalculator(layout, field, allItems, rowItems, columnItems),
		PT.PercentageOfColumn => new RatioEvaluator(allItems),
		PT.PercentageOfRow => new RatioFunction(allItems),
		PT.PercentageOfTotal => new RatioExpression(allItems),
		PT.PercentageOfParent => new PivotRatioCalculation(layout, field, allItems, rowItems, columnItems),
		PT.PercentageOfParentColumn => new DivideFunction(allItems),
		PT.PercentageOfParentRow => new RatioEvaluator2(allItems),
		PT.PercentageOfRunningTotal => new hkc(layout, field, allItems, rowItems, columnItems),
		PT.RunTotal => new lht(layout, field, allItems, rowItems, columnItems),
		PT.RankAscending => new RankCalculator(true, layout, field, allItems, rowItems, columnItems),
		PT.RankDecending => new RankCalculator(false, layout, field, allItems, rowItems, columnItems),
		_ => throw new ArgumentOutOfRangeException(),
	};

	/// <summary>
	/// Builds a factory chain from the inside out: the leaf collection first, then one wrapper per
	/// field in list order, then page filters outermost. Callers pass reversed lists, so row fields
	/// [A, B] with page field P give P(A(B(leaf))).
	/// </summary>
	private dje_zDKVU7UUCHSMEC2MFZ9UGDG5FD2567JGLLLXGZC8DMWTQ5PEJAZMYQ_ejd CreateItemTree(List<PivotField> fields, IEnumerable<PivotField> pageFields, bool includeData, bool addDataFields)
	{
		Func<IPivotItemCollection> factory = CreateLeafCollection;

		if (includeData && addDataFields && !fields.Contains(table.DataPivotField))
		{
			// Each wrapper captures its own local copy of the previous factory. Capturing factory
			// itself would make the lambda call itself once factory is reassigned.
			var inner = factory;
			factory = () => new PivotFieldStore(layout, table.DataFields, inner);
		}

		foreach (var field in fields)
		{
			var next = factory;

			// The data field adds a level only when includeData is set; otherwise it adds nothing.
			if (field == table.DataPivotField)
			{
				if (includeData)
					factory = () => new PivotFieldStore(layout, table.DataFields, next);
			}
			else
				factory = () => new dje_z7T7AFQBDPGR332JPVE83FZ4RV398JCWD8DNRS5FELSTL78UADM9M5_ejd(layout, field, next);
		}

		foreach (var pageField in pageFields)
		{
			var next = factory;
			factory = () => new PivotFieldFilter(layout, pageField, next);
		}

		return new dje_zDKVU7UUCHSMEC2MFZ9UGDG5FD2567JGLLLXGZC8DMWTQ5PEJAZMYQ_ejd(layout, factory);
	}

	/// <summary>
	/// Computes one value outside a render. Keys for each axis come from items, the column side
	/// carries the field and a DataPointField built from the field's function, and the field's
	/// converter gives the result, between the same filter calls RenderTable makes.
	/// </summary>
	public object CalculateItemValue(PivotField field, IList<Tuple<PivotField, PivotItem>> items)
	{
		foreach (var filter in layout.GetFilters())
			filter.__n81a74619c11ee9308e691de6();

		var dataField = new DataPointField(field.Function);
		var rowKeys = FindItems(layout.GetRowFieldsWithoutData(), items);
		var columnKeys = FindItems(layout.GetColumnFieldsWithoutData(), items);
		var row = new PivotFieldSelection(rowKeys, new List<PivotItem2>(), null, null, null, true, true, false);
		var column = new PivotFieldSelection(columnKeys, new List<PivotItem2>(), field, dataField, null, true, true, false);
		var result = GetConverter(field).ConvertValue(new ValuePair(row, column));

		foreach (var filter in layout.GetFilters())
			filter.__n605b629a89b75c25ff42492a();

		return result;
	}

	/// <summary>
	/// Returns one entry per field, in field order. An entry is null when items has no pair for the
	/// field or when the pair's item is not among the field's PivotItems.
	/// </summary>
	private static List<WorksheetItem> FindItems(IEnumerable<PivotField> fields, IList<Tuple<PivotField, PivotItem>> items)
	{
		var result = new List<WorksheetItem>();

		foreach (var field in fields)
		{
			var pair = items.FirstOrDefault(entry => field == entry.Item1);
			var item = field.PivotItems.FirstOrDefault(candidate => candidate == pair?.Item2);
			result.Add(item?.ctcu());
		}

		return result;
	}

	/// <summary>
	/// Stores on the table the row and column items that iue builds from the rendered selections.
	/// </summary>
	private void UpdateAxes(List<PivotFieldSelection> rows, List<PivotFieldSelection> columns)
	{
		var rowBuilder = new iue(table, table.RowFields);
		table.cter(rowBuilder.BuildRows(rows));

		var columnBuilder = new iue(table, table.ColumnFields);
		table.ctet(columnBuilder.BuildRows(columns));
	}

	private PivotFieldSelection BuildRowSelection(PivotTableBuilder2 builder) => builder.Build(layout.GetRowFieldsWithoutData().Count);

	private PivotFieldSelection BuildColumnSelection(PivotTableBuilder2 builder) => builder.Build(layout.GetColumnFieldsWithoutData().Count);

	private IPivotItemCollection CreateLeafCollection() => new PivotItemCollection(layout);
}
