/*
 * Writes one worksheet or chart sheet of a workbook package as a single XML part. WriteSheetXml
 * builds a writer for the sheet and returns what the inherited Save produces. The overrides here
 * supply the part set, base name, content type and body, and WriteContent appends pivot table
 * parts after the sheet body. SheetCore writes the root element's children in one fixed sequence,
 * and most steps run only for SheetType.Worksheet. The cell pass stores comment positions, comment
 * authors and hyperlink positions in package-level collections, and later steps read those
 * collections. Drawings, comments, tables, images, printer settings, OLE objects and custom
 * properties become separate parts, each linked to this part by a relationship that uses a
 * relative path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.PivotTables;
using GemBox.Spreadsheet.RichData;
using GemBox.Spreadsheet.Tables;

/// <summary>
/// Serializes worksheet.
/// </summary>
internal sealed class SheetXmlWriter2 : ImagePartWriter
{
	/// <summary>
	/// The sheet being written. It is set once in the constructor and read by every Serialize step.
	/// </summary>
	private readonly ExcelWorksheet worksheet;
	/// <summary>
	/// Serialization data carried by the worksheet, or an empty CellMetadata when the sheet has
	/// none, so it is never null after construction. It supplies raw XML fragments, flags and
	/// cell-to-index maps to many steps, and GetParts hands it to the base class.
	/// </summary>
	private readonly CellMetadata metadata;
	/// <summary>
	/// Created on the first formula cell that reaches GetCellFormula. It is then reused for each
	/// later formula on this sheet and pointed at each new cell in turn.
	/// </summary>
	private CellEvaluator evaluator;
	/// <summary>
	/// Holds every cell covered by an array formula range, added when the cell holding the range is
	/// written. Cells in this set that are written afterwards take the inline formula-string path
	/// in GetCellValue instead of the shared string table.
	/// </summary>
	private readonly ICollection<ExcelCell> arrayFormulaCells = new HashSet<ExcelCell>();


	/// <summary>
	/// Private, so instances are made only through WriteSheetXml. Each instance serves one sheet
	/// for one save.
	/// </summary>
	private SheetXmlWriter2(WorkbookWriter package, ExcelWorksheet worksheet) : base(package)
	{
		this.worksheet = worksheet;
		// The `as` cast yields null for any other type of serialization data, and the code then
		// falls back to a fresh empty CellMetadata.
		this.metadata = worksheet.SerializationData as CellMetadata ?? new CellMetadata();
	}


	/// <summary>
	/// Entry point for one sheet. It builds a writer and returns the string produced by the
	/// inherited Save.
	/// </summary>
	public static string WriteSheetXml(WorkbookWriter package, ExcelWorksheet worksheet)
	{
		return new SheetXmlWriter2(package, worksheet).Save();
	}


	/// <summary>
	/// No sheet is ever skipped; every sheet passed in is written.
	/// </summary>
	protected override bool ShouldWrite()
	{
		return true;
	}


	/// <summary>
	/// The metadata object doubles as the part set that the base class works with.
	/// </summary>
	protected override UniqueItemSet GetParts()
	{
		return metadata;
	}


	/// <summary>
	/// Chart sheets and worksheets take different base names from the label table.
	/// </summary>
	protected override string GetBaseName()
	{
		if (worksheet.Type == SheetType.Chart)
			return StringTable.GetLabel(-535046406);

		return StringTable.GetLabel(-535046629);
	}


	/// <summary>
	/// The content type follows the same chart-versus-worksheet split that GetBaseName and
	/// SheetCore use.
	/// </summary>
	protected override string GetContentType()
	{
		if (worksheet.Type == SheetType.Chart)
			return FunctionDescriptors.FunctionEntry06.GetSuffix();

		return FunctionDescriptors.FunctionEntry05.GetSuffix();
	}


	protected override void WriteContent(XmlWriter2 writer)
	{
		// The sheet XML is complete before any pivot table part is generated.
		SheetCore(writer);

		foreach (PivotTable pivotTable in worksheet.PivotTables)
		{
			// Generate returns a part name, or null when no part was produced. Only a non-null
			// part gets a relationship from this sheet, and its target is the path relative to
			// this part.
			string pivotPart = PivotTableWriter.Generate(GetPackage(), pivotTable);
			if (pivotPart != null)
			{
				GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry16.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), pivotPart), false);
			}
		}
	}


	/// <summary>
	/// Writes the root element and then its children, where the order of calls sets the order of
	/// child elements in the output. Properties, views, protection, margins, page setup,
	/// header/footer, drawings, background picture and extensions are written for chart sheets as
	/// well. Every other step runs only for worksheets.
	/// </summary>
	private void SheetCore(XmlWriter2 writer)
	{
		// The descriptor supplies the root element name and its namespace, chosen the same way as
		// in GetContentType.
		OutputFileName descriptor = null;

		if (worksheet.Type == SheetType.Chart)
			descriptor = FunctionDescriptors.FunctionEntry06;
		else
			descriptor = FunctionDescriptors.FunctionEntry05;

		// The row and column collections stay frozen for the whole write and are unfrozen at the
		// end. There is no try/finally, so an exception partway through leaves both collections
		// frozen.
		worksheet.Rows.SetFrozen(true);
		worksheet.Columns.SetFrozen(true);

		writer.WriteStartElement(descriptor.GetFullTitle());
		writer.WriteNamespace(descriptor.GetSubtitle(), descriptor.GetFolder());
		// A second namespace declaration comes from the Relationships descriptor. Relationship id
		// attributes written by later steps sit under this root.
		writer.WriteNamespace(OfficeDescriptors.Relationships.GetSubtitle(), OfficeDescriptors.Relationships.GetFolder());

		// A compatibility declaration is written only for worksheets, right after the namespaces.
		if (worksheet.Type == SheetType.Worksheet)
			ChartDrawingHelper.WriteCompatibility(writer, StringTable.GetLabel(-535046597));

		SerializeProperties(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeDimension(writer);

		SerializeExcelSheetViews(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeExcelSheetFormatProperties(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeColumns(writer);

		// The cell pass must run before SerializeHyperlinks. It is what records each hyperlink's
		// cell position in the package, and SerializeHyperlinks writes only links found there.
		if (worksheet.Type == SheetType.Worksheet)
			SerializeExcelSheetData(writer);

		SerializeExcelSheetProtection(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeProtectedRanges(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeScenarios(writer);

		// Auto filter and sort state are written only when present, and both use the package's
		// shared style map.
		if (worksheet.Type == SheetType.Worksheet && worksheet.Filter != null)
			AutoFilterWriter2.WriteAutoFilter(writer, worksheet.Filter, GetPackage().GetStyleMap());

		if (worksheet.Type == SheetType.Worksheet && worksheet.Sort != null)
			AutoFilterWriter2.WriteSortState(writer, worksheet.Sort, GetPackage().GetStyleMap());

		if (worksheet.Type == SheetType.Worksheet)
			SerializeMergeCells(writer);

		// The serializer is kept in this variable so SerializeExtensions can write the
		// extension-only rules from the same grouping. It stays null for chart sheets and for
		// sheets with no conditional formats.
		ConditionalFormatSerializer conditionalFormatting = null;

		if (worksheet.Type == SheetType.Worksheet && worksheet.ConditionalFormatting.Count > 0)
		{
			conditionalFormatting = new ConditionalFormatSerializer(worksheet.ConditionalFormatting, GetPackage().GetStyleMap());
			// GroupRules runs once. Both WriteGroups calls use its result: false here for the main
			// rules, and true later inside the extension list.
			conditionalFormatting.GroupRules();
			conditionalFormatting.WriteGroups(writer, false);
		}

		if (worksheet.Type == SheetType.Worksheet)
			SerializeDataValidations(writer);

		// Hyperlink output depends on positions filled by SerializeExcelSheetData above, so this
		// call must stay after the cell pass.
		if (worksheet.Type == SheetType.Worksheet)
			SerializeHyperlinks(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializePrintOptions(writer);

		SerializePageMargins(writer);
		SerializePageSetup(writer);
		SerializeHeaderFooterContent(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializePageBreaks(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeCustomProperties(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeIgnoredErrors(writer);

		// Each of these four steps may generate a separate part and add a relationship. Each
		// writes an element here only when its part or picture exists.
		SerializeDrawing(writer);
		SerializeLegacyDrawing(writer);
		SerializeLegacyDrawingHeaderFooter(writer);
		SerializePictureBackground(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeOleObjects(writer);

		// A raw fragment taken from the metadata label is inserted verbatim at this point in the
		// sequence.
		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteRaw(metadata.GetLabel());

		if (worksheet.Type == SheetType.Worksheet)
			SerializePreservedItems(writer);

		if (worksheet.Type == SheetType.Worksheet)
			SerializeTableParts(writer);

		// Extensions are written last inside the root, after every other child element.
		SerializeExtensions(writer, conditionalFormatting);

		writer.WriteEndElement();

		// Undoes the freeze from the start of this method.
		worksheet.Rows.SetFrozen(false);
		worksheet.Columns.SetFrozen(false);
	}


	/// <summary>
	/// Writes an extension-list element only when there are conditional formatting extension rules
	/// or preserved fragments in the metadata format options whose keys pass the label filter.
	/// Rules go into their own child element with an attribute and a namespace declaration. Each
	/// preserved fragment is then written raw, one after another.
	/// </summary>
	private void SerializeExtensions(XmlWriter2 writer, ConditionalFormatSerializer conditionalFormatting)
	{
		// The filtered options are copied into a list so their count can be checked before
		// anything is written.
		List<KeyValuePair<string, string>> extensions = metadata != null ? new List<KeyValuePair<string, string>>(metadata.GetFormatOptions().Filter(StringTable.GetLabel(-535048429))) : null;
		bool hasRules = conditionalFormatting != null && conditionalFormatting.HasExtensionRules();
		bool hasExtensions = extensions != null && extensions.Count > 0;

		// The non-short-circuit `|` gives the same result as `||` here, because both flags are
		// already computed.
		if (hasRules | hasExtensions)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535091187));

			if (hasRules)
			{
				writer.WriteStartElement(StringTable.GetLabel(-535771239));
				writer.WriteAttribute(StringTable.GetLabel(-535522299), StringTable.GetLabel(-535048308));
				writer.WriteNamespace(StringTable.GetLabel(-535088402), StringTable.GetLabel(-535088616));
				conditionalFormatting.WriteGroups(writer, true);
				writer.WriteEndElement();
			}

			if (hasExtensions)
			{
				foreach (KeyValuePair<string, string> extension in extensions)
				{
					writer.WriteRaw(extension.Value);
				}
			}

			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// Writes the properties element. Its parts are filter mode, code name, a metadata visibility
	/// flag, tab color, outline button placement and fit-to-page. Each part is written only when it
	/// differs from the default or is set.
	/// </summary>
	private void SerializeProperties(XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535048931));

		// Filter mode is written only for worksheets, and only when the sheet's FilterMode is
		// true.
		if (worksheet.Type == SheetType.Worksheet && worksheet.FilterMode)
			writer.WriteAttribute(StringTable.GetLabel(-535048554), StringTable.GetLabel(-535703666));

		if (!string.IsNullOrEmpty(worksheet.CodeName))
			writer.WriteAttribute(StringTable.GetLabel(-535049730), worksheet.CodeName);

		// This attribute comes from the metadata flag, not from the worksheet object.
		if (metadata != null && metadata.GetVisible())
			writer.WriteAttribute(StringTable.GetLabel(-535048569), StringTable.GetLabel(-535703666));

		// An empty tab color writes no color child at all.
		if (worksheet.TabColor.IsEmpty == false)
			StyleMapper.WriteColor(StringTable.GetLabel(-535048508), worksheet.TabColor.ToInternal(), writer);

		if (worksheet.Type == SheetType.Worksheet)
		{
			// The outline child appears only if at least one button setting is off. It carries one
			// attribute for each setting that is off.
			if (worksheet.ViewOptions.OutlineRowButtonsBelow == false || worksheet.ViewOptions.OutlineColumnButtonsRight == false)
			{
				writer.WriteStartElement(StringTable.GetLabel(-535048492));

				if (worksheet.ViewOptions.OutlineRowButtonsBelow == false)
					writer.WriteAttribute(StringTable.GetLabel(-535048477), StringTable.GetLabel(-535580147));

				if (worksheet.ViewOptions.OutlineColumnButtonsRight == false)
					writer.WriteAttribute(StringTable.GetLabel(-535048682), StringTable.GetLabel(-535580147));

				writer.WriteEndElement();
			}
		}

		// The fit-to-page child appears only for worksheets with FitToPage set.
		if (worksheet.Type == SheetType.Worksheet && worksheet.PrintOptions.FitToPage)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535048542));
			writer.WriteAttribute(StringTable.GetLabel(-535048461), StringTable.GetLabel(-535703666));
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the used range from GetUsedRange. A range covering one cell is written as a single
	/// position; anything larger is written as start and end joined by the range separator label.
	/// Example: bounds of rows 2–5 and columns 0–3 give two positions around the separator.
	/// </summary>
	private void SerializeDimension(XmlWriter2 writer)
	{
		int firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex;
		GetUsedRange(worksheet, out firstRowIndex, out firstColumnIndex, out lastRowIndex, out lastColumnIndex);

		string range;

		// An empty sheet also lands in this branch, because GetUsedRange returns zeros for every
		// bound.
		if (firstRowIndex == lastRowIndex && firstColumnIndex == lastColumnIndex)
			range = CellRange.RowColumnToPosition(firstRowIndex, firstColumnIndex);
		else
			range = CellRange.RowColumnToPosition(firstRowIndex, firstColumnIndex) + StringTable.GetLabel(-535622782) + CellRange.RowColumnToPosition(lastRowIndex, lastColumnIndex);

		writer.WriteElement(StringTable.GetLabel(-535046549), StringTable.GetLabel(-535688132), range);
	}


	/// <summary>
	/// Finds the bounds of allocated rows, cells and columns by reading the raw storage, where
	/// unallocated slots are null and skipped. Example: rows 2 and 5 allocated, row 2 holding cells
	/// at 1 and 3, and column 0 allocated give rows 2–5 and columns 0–3. When nothing is allocated
	/// in a direction, that direction becomes 0–0.
	/// </summary>
	public static void GetUsedRange(ExcelWorksheet worksheet, out int firstRowIndex, out int firstColumnIndex, out int lastRowIndex, out int lastColumnIndex)
	{
		firstRowIndex = -1;
		lastRowIndex = -1;
		firstColumnIndex = -1;
		lastColumnIndex = -1;

		// A row counts toward the row bounds even when it has no allocated cells.
		int rowCount = worksheet.Rows.Count;
		for (int i = 0; i < rowCount; i++)
		{
			// Reads the stored slot directly; it is null for rows that were never allocated.
			RowData row = (RowData)worksheet.Rows.derk[i];

			if (row == null)
				continue;

			lastRowIndex = i;

			if (firstRowIndex < 0)
				firstRowIndex = i;

			// Only non-null cell slots affect the column bounds. A cell further right raises the
			// last column, and one further left lowers the first.
			for (int j = 0; j < row.adda().Count; j++)
			{
				if (row.adda()[j] == null)
					continue;

				if (j > lastColumnIndex)
					lastColumnIndex = j;

				if (firstColumnIndex < 0 || j < firstColumnIndex)
					firstColumnIndex = j;
			}
		}

		// Allocated column objects widen the column bounds even when no cell in them is allocated.
		int columnsCount = worksheet.Columns.Count;
		for (int i = 0; i < columnsCount; i++)
		{
			if (worksheet.Columns.derk[i] == null)
				continue;

			if (i > lastColumnIndex)
				lastColumnIndex = i;

			if (firstColumnIndex < 0 || i < firstColumnIndex)
				firstColumnIndex = i;
		}

		// With no allocated rows, both row bounds fall back to 0. The column bounds fall back to 0
		// the same way.
		if (firstRowIndex < 0)
		{
			lastRowIndex = firstRowIndex = 0;
		}

		if (firstColumnIndex < 0)
		{
			lastColumnIndex = firstColumnIndex = 0;
		}
	}


	/// <summary>
	/// Writes the views wrapper holding a single view element. The view element carries view
	/// attributes, an optional pane child and an optional selection child.
	/// </summary>
	private void SerializeExcelSheetViews(XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535048843));

		writer.WriteStartElement(StringTable.GetLabel(-535048010));

		// The attribute is written only when this sheet is the workbook's active worksheet,
		// compared by reference.
		if (ReferenceEquals(worksheet, worksheet.GetWorksheets().ActiveWorksheet))
			writer.WriteAttribute(StringTable.GetLabel(-535045733), StringTable.GetLabel(-535703666));

		// This attribute is always written with the same fixed value.
		writer.WriteAttribute(StringTable.GetLabel(-535048026), StringTable.GetLabel(-535580147));

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535524597), CellRange.RowColumnToPosition(worksheet.ViewOptions.FirstVisibleRow, worksheet.ViewOptions.FirstVisibleColumn));

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535047989), worksheet.ViewOptions.Zoom);

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535047967), worksheet.ViewOptions.PageBreakViewZoom);

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowFormulas)
			writer.WriteAttribute(StringTable.GetLabel(-535048192), StringTable.GetLabel(-535703666));

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowGridLines == false)
			writer.WriteAttribute(StringTable.GetLabel(-535048141), StringTable.GetLabel(-535580147));

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowSheetHeaders == false)
			writer.WriteAttribute(StringTable.GetLabel(-535048153), StringTable.GetLabel(-535580147));

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowZeroValues == false)
			writer.WriteAttribute(StringTable.GetLabel(-535048113), StringTable.GetLabel(-535580147));

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowColumnsFromRightToLeft)
			writer.WriteAttribute(StringTable.GetLabel(-535088253), StringTable.GetLabel(-535703666));

		if (worksheet.Type == SheetType.Worksheet && worksheet.ViewOptions.ShowOutlineSymbols == false)
			writer.WriteAttribute(StringTable.GetLabel(-535048065), StringTable.GetLabel(-535580147));

		// This zoom attribute takes PageBreakViewZoom in page break preview and Zoom otherwise.
		// Worksheets also get a view attribute: a fixed label in preview, or the mapped ViewType
		// outside it.
		if (worksheet.ViewOptions.ShowInPageBreakPreview)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535047951), worksheet.ViewOptions.PageBreakViewZoom);

			if (worksheet.Type == SheetType.Worksheet)
				writer.WriteAttribute(StringTable.GetLabel(-535563690), StringTable.GetLabel(-535070363));
		}
		else
		{
			writer.WriteAttribute(StringTable.GetLabel(-535047951), worksheet.ViewOptions.Zoom);

			if (worksheet.Type == SheetType.Worksheet)
				writer.WriteAttribute(StringTable.GetLabel(-535563690), EnumMappings.FormatViewType(worksheet.ViewOptions.ViewType));
		}

		// When the metadata carries an index, two attributes are written together: one with a
		// fixed value and one with the index.
		if (worksheet.Type == SheetType.Worksheet && metadata != null)
		{
			if (metadata.GetIndex().HasValue)
			{
				writer.WriteAttribute(StringTable.GetLabel(-535045747), StringTable.GetLabel(-535580147));
				writer.WriteAttribute(StringTable.GetLabel(-535047272), metadata.GetIndex().Value);
			}
		}

		// Both variables are filled by the pane block and read by the selection block. They stay
		// null when no pane is written.
		string activePane = null, topLeftCell = null;

		if (worksheet.Type == SheetType.Worksheet && worksheet.HasSplitOrFreezePanes)
		{
			WorksheetPanes panes = worksheet.Panes;
			writer.WriteStartElement(StringTable.GetLabel(-535047274));

			// A split of zero is omitted. Non-zero splits are formatted with invariant culture, so
			// the decimal separator does not depend on the machine locale.
			if (panes.XSplit != 0f)
				writer.WriteAttribute(StringTable.GetLabel(-535047295), panes.XSplit.ToString(CultureInfo.InvariantCulture));

			if (panes.YSplit != 0f)
				writer.WriteAttribute(StringTable.GetLabel(-535047234), panes.YSplit.ToString(CultureInfo.InvariantCulture));

			if ((topLeftCell = panes.TopLeftCell) != null)
				writer.WriteAttribute(StringTable.GetLabel(-535524597), topLeftCell);

			// The enum name is passed through LowerFirstChar before it is written. activePane is
			// kept for the selection element below.
			activePane = SpreadsheetPartWriter.LowerFirstChar(panes.ActivePane.ToString());
			writer.WriteAttribute(StringTable.GetLabel(-535047253), activePane);

			writer.WriteAttribute(StringTable.GetLabel(-535050232), SpreadsheetPartWriter.LowerFirstChar(panes.State.ToString()));

			writer.WriteEndElement();
		}

		CellRangeCollection selectedRanges = worksheet.SelectedRanges;
		// Chart sheets never get a selection element, even when SelectedRanges is not empty.
		if (worksheet.Type == SheetType.Worksheet && selectedRanges.Count > 0)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535800101));

			// The selection carries the pane attribute only when the pane block ran and found a
			// top-left cell.
			if (activePane != null && topLeftCell != null)
				writer.WriteAttribute(StringTable.GetLabel(-535047274), activePane);

			// The start of the first selected range becomes the active cell.
			writer.WriteAttribute(StringTable.GetLabel(-535045708), selectedRanges[0].StartPosition);

			// Builds the reference list. Each range is written as one position when it is 1×1, or
			// as start and end joined by the separator label otherwise, with a space after every
			// entry. Example: a 1×1 range and a 2×2 range give "start1 start2<sep>end2 " before
			// trimming.
			StringBuilder sqref = new StringBuilder();
			foreach (CellRange range in selectedRanges)
			{
				sqref.Append(range.Width == 1 && range.Height == 1
					? range.StartPosition
					: range.StartPosition + StringTable.GetLabel(-535622782) + range.EndPosition);
				sqref.Append(' ');
			}

			// Removes the trailing space left by the last loop step.
			if (sqref.Length > 0)
				sqref.Length -= 1;

			writer.WriteAttribute(StringTable.GetLabel(-535090125), sqref.ToString());

			writer.WriteEndElement();
		}

		writer.WriteEndElement();

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes sheet format properties: the default row height, a custom-height flag, base and
	/// default column widths, the highest row and column outline levels, and a metadata flag.
	/// </summary>
	private void SerializeExcelSheetFormatProperties(XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535048987));

		// The stored height is divided by 20 and formatted with a label format string in invariant
		// culture; for example, 300 is written from 15.0.
		writer.WriteAttribute(StringTable.GetLabel(-535047404), (worksheet.DefaultRowHeight / 20d).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));

		if (worksheet.IsDefaultRowHeightCustom())
			writer.WriteAttribute(StringTable.GetLabel(-535048447), StringTable.GetLabel(-535703666));

		int baseColumnWidth, defaultColumnWidth;
		bool defaultColumnWidthCustom;
		worksheet.GetDefaultColumnWidth(out baseColumnWidth, out defaultColumnWidth, out defaultColumnWidthCustom);

		// A negative base width means the attribute is not written.
		if (baseColumnWidth >= 0)
			writer.WriteAttribute(StringTable.GetLabel(-535047199), baseColumnWidth);

		// The default width is divided by 256 and is written only when custom; for example, 2304
		// is written from 9.0.
		if (defaultColumnWidthCustom)
			writer.WriteAttribute(StringTable.GetLabel(-535047173), (defaultColumnWidth / 256d).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));

		// Each outline level attribute appears only when some row or column, respectively, has a
		// level above zero.
		if (worksheet.Rows.GetMaxOutlineLevel() > 0)
			writer.WriteAttribute(StringTable.GetLabel(-535045723), worksheet.Rows.GetMaxOutlineLevel());

		if (worksheet.Columns.GetMaxOutlineLevel() > 0)
			writer.WriteAttribute(StringTable.GetLabel(-535045685), worksheet.Columns.GetMaxOutlineLevel());

		// This flag pairs with the row filter in SerializeExcelSheetData, which writes a row
		// whenever its Hidden value differs from GetEnabled.
		if (metadata != null && metadata.GetEnabled())
			writer.WriteAttribute(StringTable.GetLabel(-535047222), StringTable.GetLabel(-535703666));

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the column definitions in two passes. The first pass collects indices of columns that
	/// differ from the defaults in width, outline level, collapsed, hidden or style. The second
	/// pass merges runs of adjacent indices with equal settings into one element each. Example:
	/// columns 2, 3 and 4 alike plus a different column 6 give two elements spanning one-based 3–5
	/// and 7–7.
	/// </summary>
	private void SerializeColumns(XmlWriter2 writer)
	{
		int columnCount = worksheet.Columns.Count;
		ExcelColumn column;

		List<int> columnsList = new List<int>();
		for (int i = 0; i < columnCount; i++)
		{
			column = worksheet.Columns[i];
			// A column is listed if any of the five checks differs from the default.
			if (column.Width != worksheet.DefaultColumnWidth || column.OutlineLevel > 0 || column.Collapsed || column.Hidden || !column.GetStyleOverrides().IsEmpty())
			{
				columnsList.Add(i);
			}
		}

		if (columnsList.Count > 0)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535048903));
			int firstIndex = -1, lastIndex = -1;
			ExcelColumn previous = null;

			// The indices are visited in ascending order because they were collected in a
			// ascending loop, and the adjacency test depends on that order.
			foreach (int i in columnsList)
			{
				column = worksheet.Columns[i];
				if ((ExcelColumnRowBase)previous == null)
				{
					previous = column;
					firstIndex = lastIndex = i;
				}
				else if (i - 1 == lastIndex && previous.Width == column.Width
					&& previous.GetStyleOverrides().Equals(column.GetStyleOverrides())
					&& previous.OutlineLevel == column.OutlineLevel
					&& previous.Hidden == column.Hidden
					&& previous.Collapsed == column.Collapsed)
				{
					// This branch is reached only when the index directly follows the run and
					// width, style, outline level, hidden and collapsed all equal the previous
					// column's, so the current run is extended.
					++lastIndex;
				}
				else
				{
					// A gap or a different setting closes the current run, and this column starts
					// a new one.
					WriteColumn(writer, firstIndex, lastIndex, previous);
					previous = column;
					firstIndex = lastIndex = i;
				}
			}

			// The last run is written after the loop, since inside the loop a run is written only
			// when the next one starts.
			WriteColumn(writer, firstIndex, lastIndex, previous);

			// When a default column exists, one more element covers every column after the last
			// run, up to 16384, the XLSX column count. This step is reached only when at least one
			// column was listed.
			if (worksheet.Columns.GetDefaultColumn() != null)
			{
				WriteMasterColumn(writer, lastIndex + 1, worksheet.Columns.GetDefaultColumn());
			}

			writer.WriteEndElement();
		}
	}


	private void WriteColumn(XmlWriter2 writer, int firstIndex, int lastIndex, ExcelColumn column)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535732557));
		// Indices are zero-based in memory and one-based in the output, so a run of 0–2 is written
		// as 1 and 3.
		writer.WriteAttribute(StringTable.GetLabel(-535578389), (firstIndex + 1).ToString(CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535384795), (lastIndex + 1).ToString(CultureInfo.InvariantCulture));

		WriteColumnWidth(writer, column.Width);

		SerializeCellOutline(writer, (ExcelColumnRowBase)column);

		SerializeCellStyleFormat(writer, column.GetStyleOverrides());

		writer.WriteEndElement();
	}


	private static void WriteColumnWidth(XmlWriter2 writer, int columnWidth)
	{
		// The width is divided by 256 and written in invariant culture, so 2560 becomes 10. A
		// second attribute with a fixed value is always written alongside it.
		double value = columnWidth / 256d;
		writer.WriteAttribute(StringTable.GetLabel(-535607400), value.ToString(CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535048647), StringTable.GetLabel(-535703666));
	}


	private void SerializeCellStyleFormat(XmlWriter2 writer, StyleOverrides style)
	{
		// The style index comes from the package's style map, and index 0 is never written.
		int styleIndex = GetPackage().GetStyleMap()[style];

		if (styleIndex > 0)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535819276), styleIndex);
		}
	}


	private void WriteMasterColumn(XmlWriter2 writer, int startColumn, DefaultColumnSettings defaultColumn)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535732557));

		writer.WriteAttribute(StringTable.GetLabel(-535578389), (startColumn + 1).ToString(CultureInfo.InvariantCulture));
		// The master column always ends at 16384; its start is the zero-based startColumn plus
		// one.
		writer.WriteAttribute(StringTable.GetLabel(-535384795), 16384.ToString(CultureInfo.InvariantCulture));

		// The width comes from the default column settings for this sheet, and the style comes
		// from their base style.
		WriteColumnWidth(writer, defaultColumn.GetWidth(worksheet));

		// This goes through the StyleOverride overload, which feeds indent level, hidden and
		// shrink-to-fit into the three outline attributes.
		SerializeCellOutline(writer, (StyleOverride)defaultColumn);

		SerializeCellStyleFormat(writer, defaultColumn.GetBaseStyle());

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the cell data element: one element per row that has anything to store, each holding
	/// its cells. Along the way it records comment positions, comment authors and hyperlink
	/// positions in the package for later steps. Rows that are skipped record nothing.
	/// </summary>
	private void SerializeExcelSheetData(XmlWriter2 writer)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535071477));

		int rowCount = worksheet.Rows.Count;
		// Row cap: when RowLimit minus RowLimitOffset equals 150, or RowLimitCheck differs from
		// RowLimit*47 + RowLimitOffset*59, and the package is not unlimited, only the first 150
		// rows are walked. Example: RowLimit 200 with offset 50 gives a difference of 150, so a
		// limited package stops after 150 rows.
		if (worksheet.Parent.RowLimit - worksheet.Parent.RowLimitOffset == 150 ||
			worksheet.Parent.RowLimitCheck != worksheet.Parent.RowLimit * 47 + worksheet.Parent.RowLimitOffset * 59)
		{
			if (rowCount > 150 && !GetPackage().IsUnlimited())
			{
				rowCount = Math.Min(rowCount, 150);
			}
		}

		// Rows are walked in ascending order, which makes comment and hyperlink positions
		// first-found in row-major order.
		for (int i = 0; i < rowCount; i++)
		{
			ExcelRow row = worksheet.Rows[i];
			ExcelCellCollection cellCollection = row.AllocatedCells;

			// A row is written when any of these holds: its height is not the default, it has an
			// outline level, it is collapsed, its Hidden differs from the metadata's enabled flag,
			// it has style overrides, or IsRowBlank reports content.
			if (row.IsHeightDefault == false
				|| row.OutlineLevel > 0
				|| row.Collapsed
				|| metadata.GetEnabled() ^ row.Hidden
				|| row.HasStyleOverrides()
				|| !IsRowBlank(cellCollection))
			{
				writer.WriteStartElement(StringTable.GetLabel(-535732551));
				writer.WriteAttribute(StringTable.GetLabel(-535606900), ExcelRowCollection.RowIndexToName(i));

				if (row.IsHeightDefault == false)
				{
					// The height is divided by 20 as a float, so 450 becomes 22.5. The
					// custom-height attribute follows only when IsCustomHeight is true.
					writer.WriteAttribute(StringTable.GetLabel(-535769532), (row.GetHeight() / 20f).ToString(CultureInfo.InvariantCulture));

					if (row.IsCustomHeight())
						writer.WriteAttribute(StringTable.GetLabel(-535048447), row.IsCustomHeight());
				}

				SerializeCellOutline(writer, (ExcelColumnRowBase)row);

				// A styled row writes a flag attribute first, then the style index only if it is
				// above zero.
				if (row.HasStyleOverrides())
				{
					writer.WriteAttribute(StringTable.GetLabel(-535048396), true);
					int styleIndex = GetPackage().GetStyleMap()[row.GetStyleOverrides()];
					if (styleIndex > 0)
					{
						writer.WriteAttribute(StringTable.GetLabel(-535622568), styleIndex);
					}
				}

				foreach (ExcelCell cell in cellCollection)
				{
					// A comment's position is recorded the first time it is met. An existing key
					// is left alone, so a comment reached from several cells keeps the first
					// position.
					if (cell.HasComment())
					{
						ExcelComment comment = cell.Comment;
						if (!GetPackage().GetCommentPositions().ContainsKey(comment))
						{
							GetPackage().GetCommentPositions().Add(comment, CellRange.RowColumnToPosition(i, cell.Column.Index));
						}

						string author = comment.Author;
						// The author list gains each distinct author once.
						if (!GetPackage().GetCommentAuthors().Contains(author))
						{
							GetPackage().GetCommentAuthors().Add(author);
						}
					}

					// Hyperlink positions follow the same first-wins rule, and SerializeHyperlinks
					// later reads them.
					if (cell.HasHyperlink())
					{
						SpreadsheetHyperlink hyperlink = cell.Hyperlink;
						if (!GetPackage().GetHyperlinkPositions().ContainsKey(hyperlink))
						{
							GetPackage().GetHyperlinkPositions().Add(hyperlink, CellRange.RowColumnToPosition(i, cell.Column.Index));
						}
					}

					// Cells without a content value are not written as cell elements, but their
					// comment and hyperlink positions above are still recorded.
					if (cell.GetContent().GetValue() != null)
					{
						SerializeCell(writer, cell);
					}
				}

				// Past row index 200, an unlicensed run with more than 30 remaining cells returns
				// at once. It returns before the progress tick and before writing the end elements
				// of this row and of the cell data element.
				if (i > 200 && !SpreadsheetInfo.IsLicensed && GetPackage().GetRemainingCells() > 30)
					return;

				// The package progress advances once per written row.
				GetPackage().GetProgress().TaskCompleted();

				writer.WriteEndElement();
			}
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes one cell element. Value, stored value, formula and rich value come from the cell
	/// itself or, for merged cells, from the merged range. It then applies the unlicensed cell
	/// budget and writes, in order, position, style index, value type, flag, metadata indexes,
	/// formula and result.
	/// </summary>
	private void SerializeCell(XmlWriter2 writer, ExcelCell cell)
	{
		CellValueRange mergedRange = (CellValueRange)cell.MergedRange;

		object value;
		object storedValue;
		string formula;
		RichValueBase richValue;

		// Within a merge, only the top-left cell carries the range's value, formula and rich
		// value.
		if (mergedRange != null)
		{
			if (cell.Row.Index == mergedRange.FirstRowIndex && cell.Column.Index == mergedRange.FirstColumnIndex)
			{
				value = mergedRange.Value;
				storedValue = mergedRange.StoredValue;
				formula = mergedRange.Formula;
				richValue = mergedRange.RichValue;
			}
			else
			{
				// Non-top-left cells of a merge 16384 columns wide are not written at all. Cells
				// of narrower merges are written with position and style only.
				if (mergedRange.Width == 16384)
				{
					return;
				}

				value = null;
				storedValue = null;
				formula = null;
				richValue = null;
			}
		}
		else
		{
			value = cell.Value;
			storedValue = cell.StoredValue;
			formula = cell.Formula;
			richValue = cell.RichValue;
		}

		// Unlicensed budget: on sheets past index 4, or on rows from 150 onward, each non-null
		// value uses up one remaining cell. When the count reaches zero or below, the value is
		// replaced by WorkbookWriter.TrialValue and the counter is reset to 20. Example: 1
		// remaining becomes 0, so this value is replaced.
		if (!SpreadsheetInfo.IsLicensed)
		{
			if (worksheet.Index > 4 || cell.Row.Index >= 150)
			{
				if (value != null)
				{
					WorkbookWriter package = GetPackage();

					int remainingCells = package.GetRemainingCells() - 1;
					package.SetRemainingCells(remainingCells);

					if (remainingCells <= 0)
					{
						GetPackage().SetRemainingCells(20);
						value = WorkbookWriter.TrialValue;
					}
				}
			}
		}

		writer.WriteStartElement(StringTable.GetLabel(-535599662));
		writer.WriteAttribute(StringTable.GetLabel(-535606900), CellRange.RowColumnToPosition(cell.Row.Index, cell.Column.Index));

		StyleOverrides styleBackup = null;
		// For DateTime cells whose number format equals a specific label, the cell briefly gets a
		// copied style with another number format. This lasts only long enough to look up the
		// style index; the original overrides object is never modified and is put back below.
		if (cell.ValueType == CellValueType.DateTime && cell.Style.NumberFormat == StringTable.GetLabel(-535630928))
		{
			styleBackup = cell.GetStyleOverrides();
			cell.SetStyleOverrides(styleBackup.Copy2());
			cell.Style.NumberFormat = StringTable.GetLabel(-535045647);
		}

		// A style index of 0 is not written.
		int styleIndex = GetPackage().GetStyleMap()[cell.GetStyleOverrides()];
		if (styleIndex > 0)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535622568), styleIndex);
		}

		if (styleBackup != null)
		{
			// The original overrides are restored right after the lookup, so the cell's own style
			// is unchanged after the save.
			cell.SetStyleOverrides(styleBackup);
		}

		// resultObject is the text for the value element. It stays null when there is no value, or
		// when the value is DBNull.
		string resultObject = null;
		if (formula != null)
		{
			CellFormula formulaInfo = cell.FormulaInfo;

			// Every cell of the array range is recorded here, so that cells of the range written
			// later take the formula-string path.
			if (formulaInfo.IsArrayFormula() && formulaInfo.GetArrayRange() != null)
			{
				foreach (ExcelCell arrayCell in formulaInfo.GetArrayRange())
				{
					arrayFormulaCells.Add(arrayCell);
				}
			}

			// A formula without a cached value drops the value, so only the formula element is
			// written.
			if (!formulaInfo.HasCachedValue())
				value = null;
		}

		if (value != null)
		{
			string valueType;
			GetCellValue(value, storedValue, arrayFormulaCells.Contains(cell), out valueType, out resultObject);

			if (valueType != null)
				writer.WriteAttribute(StringTable.GetLabel(-535599838), valueType);
		}

		bool flag;
		// The flag attribute is written only when the metadata has an entry for this cell and that
		// entry is true. `&` evaluates both sides, and flag is false when the lookup fails.
		if (metadata.GetCellFlags().TryGetValue(cell, out flag) & flag)
			writer.WriteAttribute(StringTable.GetLabel(-535048368), true);

		// The dynamic array metadata index is written first, then the value metadata index, both
		// before the formula and value children.
		SerializeCellDynamicArray(writer, cell);
		SerializeCellValueMeta(writer, cell, richValue);

		// A formula equal to the bare prefix label is not written.
		if (!string.IsNullOrEmpty(formula) && formula != StringTable.GetLabel(-535704661))
			SerializeCellFormula(writer, cell);

		// The value element comes after the formula element.
		if (resultObject != null)
			writer.WriteElement(StringTable.GetLabel(-535599790), resultObject);

		writer.WriteEndElement();
	}


	/// <summary>
	/// Turns a value into the value-element text and picks its type attribute. Integers and finite
	/// floating-point values are written without a type, NaN and infinities become a fixed typed
	/// result, and booleans get their own type. Strings go inline as formula strings or into the
	/// shared string table as an index. A DateTime is first encoded as a double using the
	/// workbook's 1904 setting.
	/// </summary>
	private void GetCellValue(object value, object storedValue, bool isArrayCell, out string valueType, out string resultObject)
	{
		valueType = null;
		// GetTypeCode may also swap the value for another form through its out parameter.
		TypeCode typeCode = Utilities.GetTypeCode(value, out value);

		if (typeCode == TypeCode.Int64)
		{
			long longValue = (long)value;
			// Int64 values beyond ±10^15 are treated as Object, so they fall through to text. For
			// example, 2×10^15 becomes a string cell.
			if (longValue < -1000000000000000L || longValue > 1000000000000000L)
				typeCode = TypeCode.Object;
		}
		else if (typeCode == TypeCode.DateTime)
		{
			// Dates become doubles and are then written on the Double branch below.
			value = Utilities.GetEncodedDateTime((DateTime)value, worksheet.Parent.Use1904DateSystem);
			typeCode = TypeCode.Double;
		}

		switch (typeCode)
		{
			case TypeCode.Int64:
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
				resultObject = value.ToString();
				return;

			case TypeCode.Single:
				float floatValue = (float)value;
				if (float.IsNaN(floatValue) || float.IsNegativeInfinity(floatValue) || float.IsPositiveInfinity(floatValue))
				{
					valueType = StringTable.GetLabel(-535599678);
					resultObject = StringTable.GetLabel(-535717502);
					return;
				}
				resultObject = floatValue.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
				return;

			case TypeCode.Double:
				double doubleValue = (double)value;
				if (double.IsNaN(doubleValue) || double.IsNegativeInfinity(doubleValue) || double.IsPositiveInfinity(doubleValue))
				{
					valueType = StringTable.GetLabel(-535599678);
					resultObject = StringTable.GetLabel(-535717502);
					return;
				}
				resultObject = doubleValue.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
				return;

			case TypeCode.Decimal:
				decimal decimalValue = (decimal)value;
				// A zero of any scale, such as 0.00m, is replaced by default(decimal), so it
				// prints as "0" instead of "0.00".
				if (decimalValue == decimal.Zero)
					decimalValue = default(decimal);
				resultObject = decimalValue.ToString(CultureInfo.InvariantCulture);
				return;

			case TypeCode.Boolean:
				valueType = StringTable.GetLabel(-535599654);
				resultObject = (bool)value ? StringTable.GetLabel(-535703666) : StringTable.GetLabel(-535580147);
				return;

			case TypeCode.DBNull:
				// DBNull writes neither a type nor a value.
				resultObject = valueType = null;
				return;

			case TypeCode.String:
				break;

			// Any other type is written through its ToString text.
			default:
				value = value.ToString();
				break;
		}

		// Text from formula results and from cells inside array ranges is written inline with the
		// formula-string type.
		if (storedValue is CellFormula | isArrayCell)
		{
			valueType = StringTable.GetLabel(-535071361);
			resultObject = (string)value;
			return;
		}

		// Other text goes to the shared string table. A TextRuns stored value keeps its runs, and
		// a plain string is wrapped as is. Add returns an index, which is written as invariant
		// text.
		valueType = StringTable.GetLabel(-535622568);
		TextRuns textRuns = storedValue as TextRuns;
		resultObject = GetPackage().GetSharedStrings().Add(textRuns != null ? new CellText(textRuns) : new CellText((string)value)).ToString(CultureInfo.InvariantCulture);
	}


	/// <summary>
	/// Chooses the cell metadata index. An index loaded with the sheet is reused when the cell's
	/// dynamic-array status agrees with the stored info: a dynamic array whose info is visible, or
	/// a non-dynamic-array cell whose info is not visible. A dynamic array formula without a
	/// reusable index gets a new entry from the package metadata. In every other case the index
	/// stays null.
	/// </summary>
	private void SerializeCellDynamicArray(XmlWriter2 writer, ExcelCell cell)
	{
		int? cellMetadataIndex = default(int?);
		int index;

		if (metadata.GetCellIndexes().TryGetValue(cell, out index))
		{
			DynamicArrayInfo info = GetPackage().GetMetadata().GetDynamicArray(index);

			if (cell.FormulaType == FormulaType.DynamicArray && info != null && info.IsVisible()
				|| cell.FormulaType != FormulaType.DynamicArray && info != null && !info.IsVisible())
			{
				cellMetadataIndex = index;
			}
		}

		if (cell.FormulaType == FormulaType.DynamicArray && !cellMetadataIndex.HasValue)
		{
			cellMetadataIndex = GetPackage().GetMetadata().AddDynamicArray();
		}

		writer.WriteAttribute<int>(StringTable.GetLabel(-535805265), cellMetadataIndex);
	}


	/// <summary>
	/// Chooses the value metadata index. A rich value always gets a new package metadata entry.
	/// Otherwise the index comes from the workbook model's cell map, used only when the model is a
	/// SheetModel and the map exists.
	/// </summary>
	private void SerializeCellValueMeta(XmlWriter2 writer, ExcelCell cell, RichValueBase richValue)
	{
		int? valueMetadataIndex = default(int?);

		if (richValue != null)
		{
			valueMetadataIndex = GetPackage().GetMetadata().AddRichValue(richValue);
		}
		else
		{
			SheetModel model = worksheet.Parent.Model as SheetModel;
			int index;
			if (model != null && model.GetCellIndex() != null && model.GetCellIndex().TryGetValue(cell, out index))
			{
				valueMetadataIndex = index;
			}
		}

		writer.WriteAttribute<int>(StringTable.GetLabel(-535048409), valueMetadataIndex);
	}


	/// <summary>
	/// Writes the formula element. Its text is the result of GetCellFormula without its first
	/// character. It also gets a calc attribute unless the package skips them, the formula type
	/// name, the range reference for array formulas, and a whitespace attribute when the text
	/// starts or ends with whitespace.
	/// </summary>
	private void SerializeCellFormula(XmlWriter2 writer, ExcelCell cell)
	{
		CellFormula formulaInfo = cell.FormulaInfo;
		// GetCellFormula always returns a non-empty string here, because SerializeCell writes
		// formulas only when they are non-empty, so Substring(1) has a character to drop.
		string formulaText = GetCellFormula(cell, formulaInfo.GetFormulaText()).Substring(1);

		writer.WriteStartElement(StringTable.GetLabel(-535599622));

		if (!GetPackage().SkipsCalcAttributes())
		{
			// Array and dynamic array formulas get one attribute, and all other formulas get
			// another, both with the same fixed value.
			if (formulaInfo.GetFormulaType() == FormulaType.Array || formulaInfo.GetFormulaType() == FormulaType.DynamicArray)
				writer.WriteAttribute(StringTable.GetLabel(-535045661), StringTable.GetLabel(-535703666));
			else
				writer.WriteAttribute(StringTable.GetLabel(-535814030), StringTable.GetLabel(-535703666));
		}

		// GetFormulaTypeName returns null for ordinary formulas.
		writer.WriteAttribute(StringTable.GetLabel(-535599838), GetFormulaTypeName(formulaInfo.GetFormulaType()));

		// An array range is written as start and end. An array formula without a range names the
		// cell twice around the separator, covering just that cell.
		if (formulaInfo.GetArrayRange() != null)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535688132), formulaInfo.GetArrayRange().StartPosition + StringTable.GetLabel(-535622782) + formulaInfo.GetArrayRange().EndPosition);
		}
		else if (formulaInfo.IsArrayFormula())
		{
			writer.WriteAttribute(StringTable.GetLabel(-535688132), cell.GetName(false) + StringTable.GetLabel(-535622782) + cell.GetName(false));
		}

		if (formulaText.Length > 0)
		{
			// The whitespace attribute is added when either end of the text is a whitespace
			// character.
			if (char.IsWhiteSpace(formulaText, 0) || char.IsWhiteSpace(formulaText, formulaText.Length - 1))
				writer.WriteAttribute(StringTable.GetLabel(-535064940), StringTable.GetLabel(-535436813));
		}

		writer.WriteValue(formulaText);

		writer.WriteEndElement();
	}


	/// <summary>
	/// Maps a formula type to its type name. Array and dynamic array share one name, DataTable has
	/// its own, and every other type returns null.
	/// </summary>
	public static string GetFormulaTypeName(FormulaType type)
	{
		switch (type)
		{
			case FormulaType.Array:
			case FormulaType.DynamicArray:
				return StringTable.GetLabel(-535785212);

			case FormulaType.DataTable:
				return StringTable.GetLabel(-535507286);
		}

		return null;
	}


	/// <summary>
	/// Reports a row as blank in any of these cases: it has no allocated cells; all of its contents
	/// are null; or its first cell (or, with more than one cell, its last cell) lies in a merge
	/// that starts on an earlier row and qualifies in IsHorizontallyMergedRow. A blank row is
	/// written only when another condition in SerializeExcelSheetData holds.
	/// </summary>
	public static bool IsRowBlank(ExcelCellCollection cellCollection)
	{
		if (cellCollection.Count == 0)
			return true;

		if (IsEmptyRow(cellCollection))
			return true;

		if (IsHorizontallyMergedRow(cellCollection[0], cellCollection, true))
			return true;

		return cellCollection.Count > 1 && IsHorizontallyMergedRow(cellCollection[cellCollection.Count - 1], cellCollection, true);
	}


	/// <summary>
	/// Also returns true when the contents collection yields nothing.
	/// </summary>
	private static bool IsEmptyRow(ExcelCellCollection cellCollection)
	{
		foreach (CellContent content in cellCollection.Contents)
		{
			if (content != null)
				return false;
		}

		return true;
	}


	/// <summary>
	/// Decides whether a cell sits in a merge that makes its row carry nothing of its own. It
	/// returns false for an unmerged cell, or for one whose merge starts on this row, and true for
	/// a merge spanning all 16384 columns. For a merge spanning all 1048576 rows, it can scan the
	/// row and return false if any cell outside the merged columns has a value not covered by such
	/// a merge.
	/// </summary>
	private static bool IsHorizontallyMergedRow(ExcelCell cell, ExcelCellCollection cellCollection, bool shouldIterateRow)
	{
		CellRange mergedRange = cell.MergedRange;

		if (mergedRange == null)
			return false;

		if (mergedRange.FirstRowIndex == cell.Row.Index)
			return false;

		if (mergedRange.Width == 16384)
			return true;

		// Any other merge height returns false at the end.
		if (mergedRange.Height == 1048576)
		{
			// The recursive call below passes false, so the scan runs only one level deep.
			if (shouldIterateRow)
			{
				for (int j = 0; j < cellCollection.Count; j++)
				{
					if (j == mergedRange.FirstColumnIndex)
					{
						// Setting j to LastColumnIndex makes the loop's increment continue at the
						// first column after the merge.
						j = mergedRange.LastColumnIndex;
					}
					else
					{
						ExcelCell currentCell = cellCollection[j];

						// A valued cell that is not itself inside a qualifying merge proves the
						// row has content of its own.
						if (currentCell.GetContent().GetValue() != null && IsHorizontallyMergedRow(currentCell, cellCollection, false) == false)
							return false;
					}
				}
			}

			return true;
		}

		return false;
	}


	/// <summary>
	/// Writes the protection element for protected sheets only. A legacy hash takes priority when
	/// it is non-zero; otherwise the algorithm, hash, salt and spin count are written when an
	/// algorithm name exists. Flag attributes follow.
	/// </summary>
	private void SerializeExcelSheetProtection(XmlWriter2 writer)
	{
		if (worksheet.Protected == false)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049181));
		WorksheetProtection protection = worksheet.ProtectionSettings;

		if (protection.PasswordHash != 0)
		{
			// The cast to ushort keeps only the low 16 bits, which are then formatted with a label
			// format string.
			writer.WriteAttribute(StringTable.GetLabel(-535782076), ((ushort)protection.PasswordHash).ToString(StringTable.GetLabel(-535376485), CultureInfo.InvariantCulture));
		}
		else if (!string.IsNullOrEmpty(protection.GetAlgorithmName()))
		{
			writer.WriteAttribute(StringTable.GetLabel(-535049961), protection.GetAlgorithmName());
			writer.WriteAttribute(StringTable.GetLabel(-535434550), protection.GetHashValue());
			writer.WriteAttribute(StringTable.GetLabel(-535468728), protection.GetSaltValue());
			writer.WriteAttribute(StringTable.GetLabel(-535468803), protection.GetSpinCount());
		}

		// Worksheets always get this first attribute. The other flags are written only where a
		// setting departs from what the code treats as the default: object editing, scenario
		// editing and both cell-selection settings when they are false, and the formatting,
		// inserting, deleting, sorting, filter and pivot settings when they are true.
		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535717681), StringTable.GetLabel(-535703666));
		if (protection.AllowEditingObjects == false)
			writer.WriteAttribute(StringTable.GetLabel(-535047365), StringTable.GetLabel(-535703666));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowEditingScenarios == false)
			writer.WriteAttribute(StringTable.GetLabel(-535047383), StringTable.GetLabel(-535703666));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowFormattingCells)
			writer.WriteAttribute(StringTable.GetLabel(-535047335), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowFormattingColumns)
			writer.WriteAttribute(StringTable.GetLabel(-535047349), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowFormattingRows)
			writer.WriteAttribute(StringTable.GetLabel(-535047297), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowInsertingColumns)
			writer.WriteAttribute(StringTable.GetLabel(-535047328), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowInsertingRows)
			writer.WriteAttribute(StringTable.GetLabel(-535047532), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowInsertingHyperlinks)
			writer.WriteAttribute(StringTable.GetLabel(-535047547), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowDeletingColumns)
			writer.WriteAttribute(StringTable.GetLabel(-535047508), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowDeletingRows)
			writer.WriteAttribute(StringTable.GetLabel(-535047472), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowSelectingLockedCells == false)
			writer.WriteAttribute(StringTable.GetLabel(-535047487), StringTable.GetLabel(-535703666));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowSorting)
			writer.WriteAttribute(StringTable.GetLabel(-535047447), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowUsingAutoFilter)
			writer.WriteAttribute(StringTable.GetLabel(-535090025), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowUsingPivotTableReports)
			writer.WriteAttribute(StringTable.GetLabel(-535047452), StringTable.GetLabel(-535580147));
		if (worksheet.Type == SheetType.Worksheet && protection.AllowSelectingUnlockedCells == false)
			writer.WriteAttribute(StringTable.GetLabel(-535047658), StringTable.GetLabel(-535703666));

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes protected ranges using the same hash rule as sheet protection, where the legacy hash
	/// wins when it is non-zero. Each range then gets its cell references, title and security
	/// descriptor.
	/// </summary>
	private void SerializeProtectedRanges(XmlWriter2 writer)
	{
		if (worksheet.HasProtectedRanges() == false)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049143));
		foreach (ProtectedRange protectedRange in worksheet.ProtectedRanges)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535047632));
			if (protectedRange.LegacyHash != 0)
			{
				writer.WriteAttribute(StringTable.GetLabel(-535782076), ((ushort)protectedRange.LegacyHash).ToString(StringTable.GetLabel(-535376485), CultureInfo.InvariantCulture));
			}
			else if (!string.IsNullOrEmpty(protectedRange.AlgorithmName))
			{
				writer.WriteAttribute(StringTable.GetLabel(-535049961), protectedRange.AlgorithmName);
				writer.WriteAttribute(StringTable.GetLabel(-535434550), protectedRange.HashValue);
				writer.WriteAttribute(StringTable.GetLabel(-535468728), protectedRange.SaltValue);
				writer.WriteAttribute(StringTable.GetLabel(-535468803), protectedRange.SpinCount);
			}
			writer.WriteAttribute(StringTable.GetLabel(-535090125), protectedRange.RefersToCells);
			writer.WriteAttribute(StringTable.GetLabel(-535606557), protectedRange.Title);
			writer.WriteAttribute(StringTable.GetLabel(-535047643), protectedRange.SecurityDescriptor);

			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}


	private void SerializeScenarios(XmlWriter2 writer)
	{
		// A preserved raw fragment stored under a label key in the metadata is written verbatim
		// when non-empty.
		if (metadata != null && !string.IsNullOrEmpty(metadata.GetFormatOptions()[StringTable.GetLabel(-535047383)]))
		{
			writer.WriteRaw(metadata.GetFormatOptions()[StringTable.GetLabel(-535047383)]);
		}
	}


	private void SerializeMergeCells(XmlWriter2 writer)
	{
		// Merged ranges come from the sheet's merge info. The count attribute is the number of
		// ranges in that collection.
		ICollection<CellValueRange> merged = worksheet.GetMergeInfo().GetRanges();

		if (merged.Count > 0)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535048892));
			writer.WriteAttribute(StringTable.GetLabel(-535581122), merged.Count);

			foreach (CellValueRange range in merged)
			{
				// A range is written as a single position only when it is 1×1, and as start and
				// end otherwise.
				string position = range.Width > 1 || range.Height > 1 ? range.StartPosition + StringTable.GetLabel(-535622782) + range.EndPosition : range.StartPosition;

				writer.WriteStartElement(StringTable.GetLabel(-535048661));
				writer.WriteAttribute(StringTable.GetLabel(-535688132), position);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// Writes data validations: a count, then optional disable-prompts and window position
	/// attributes, then each validation that has at least one cell range.
	/// </summary>
	private void SerializeDataValidations(XmlWriter2 writer)
	{
		if (worksheet.HasDataValidations() == false)
			return;

		DataValidationCollection dataValidations = worksheet.DataValidations;

		writer.WriteStartElement(StringTable.GetLabel(-535049089));
		writer.WriteAttribute(StringTable.GetLabel(-535581122), dataValidations.Count);

		// Disable prompts is written only when true, in the number form from BoolToNumberString.
		if (dataValidations.GetDisablePrompts())
			writer.WriteAttribute(StringTable.GetLabel(-535046854), Utilities.BoolToNumberString(dataValidations.GetDisablePrompts()));

		if (dataValidations.GetXWindow().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535046865), dataValidations.GetXWindow().Value.ToString(CultureInfo.InvariantCulture));

		if (dataValidations.GetYWindow().HasValue)
			writer.WriteAttribute(StringTable.GetLabel(-535046819), dataValidations.GetYWindow().Value.ToString(CultureInfo.InvariantCulture));

		foreach (DataValidation dataValidation in dataValidations)
		{
			// Validations with no cell ranges are skipped.
			if (dataValidation.CellRanges.Count > 0)
				SerializeDataValidation(writer, dataValidation);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes one validation element. Most attributes appear only when they differ from the default
	/// for its type. The ranges are always written, followed by up to two formula children.
	/// </summary>
	private void SerializeDataValidation(XmlWriter2 writer, DataValidation dataValidation)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535046837));

		// AnyValue writes no type attribute, and Stop writes no error-style attribute.
		if (dataValidation.Type != DataValidationType.AnyValue)
			writer.WriteAttribute(StringTable.GetLabel(-535819296), ValidationValueCodec.ValidationTypeMapper.FormatValidationType(dataValidation.Type));

		if (dataValidation.ErrorStyle != DataValidationErrorStyle.Stop)
			writer.WriteAttribute(StringTable.GetLabel(-535047009), ValidationValueCodec.ErrorStyleMapper.FormatErrorStyle(dataValidation.ErrorStyle));

		// The operator is written only when it is not Between and the type compares values,
		// meaning not AnyValue, List or Custom.
		if (dataValidation.Operator != DataValidationOperator.Between && dataValidation.Type != DataValidationType.AnyValue
			&& dataValidation.Type != DataValidationType.List && dataValidation.Type != DataValidationType.Custom)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535799110), ValidationValueCodec.OperatorMapper.FormatOperator(dataValidation.Operator));
		}

		if (dataValidation.GetImeMode() != ValidationImeMode.NoControl)
			writer.WriteAttribute(StringTable.GetLabel(-535046991), ValidationValueCodec.ImeModeMapper.FormatImeMode(dataValidation.GetImeMode()));

		// IgnoreBlank is written only for types other than AnyValue. In-cell dropdown is written
		// only for lists, with the inverted value, so the attribute appears exactly when the
		// dropdown is off.
		if (dataValidation.IgnoreBlank && dataValidation.Type != DataValidationType.AnyValue)
			writer.WriteAttribute(StringTable.GetLabel(-535046993), Utilities.BoolToNumberString(dataValidation.IgnoreBlank));

		if (dataValidation.InCellDropdown == false && dataValidation.Type == DataValidationType.List)
			writer.WriteAttribute(StringTable.GetLabel(-535046960), Utilities.BoolToNumberString(!dataValidation.InCellDropdown));

		if (dataValidation.ShowInputMessage)
			writer.WriteAttribute(StringTable.GetLabel(-535046973), Utilities.BoolToNumberString(dataValidation.ShowInputMessage));

		if (dataValidation.ShowErrorAlert)
			writer.WriteAttribute(StringTable.GetLabel(-535046934), Utilities.BoolToNumberString(dataValidation.ShowErrorAlert));

		if (string.IsNullOrEmpty(dataValidation.ErrorTitle) == false)
			writer.WriteAttribute(StringTable.GetLabel(-535047040), UnicodeEscaper.Capitalize(dataValidation.ErrorTitle, false));

		if (string.IsNullOrEmpty(dataValidation.ErrorMessage) == false)
			writer.WriteAttribute(StringTable.GetLabel(-535647433), UnicodeEscaper.Capitalize(dataValidation.ErrorMessage, false));

		if (string.IsNullOrEmpty(dataValidation.InputMessageTitle) == false)
			writer.WriteAttribute(StringTable.GetLabel(-535046800), UnicodeEscaper.Capitalize(dataValidation.InputMessageTitle, false));

		if (string.IsNullOrEmpty(dataValidation.InputMessage) == false)
			writer.WriteAttribute(StringTable.GetLabel(-535046814), UnicodeEscaper.Capitalize(dataValidation.InputMessage, false));

		// All ranges of the validation are joined into one attribute by
		// ValidationValueCodec.JoinRanges.
		writer.WriteAttribute(StringTable.GetLabel(-535090125), ValidationValueCodec.JoinRanges(dataValidation.CellRanges));

		if (dataValidation.Formula1 != null && dataValidation.Type != DataValidationType.AnyValue)
		{
			bool isInlineString = false;

			// For a list given as an enumerable of items rather than a single string, any item
			// containing a comma switches to the wrapped form. For example, items "a,b" and "c"
			// trigger it.
			if (dataValidation.Type == DataValidationType.List)
			{
				IEnumerable list = dataValidation.Formula1 as IEnumerable;
				if (!(list is string))
				{
					foreach (object item in list)
					{
						if (item != null && StringHelper.Contains(item.ToString(), ','))
						{
							isInlineString = true;
							break;
						}
					}
				}
			}

			// Wrapped form: an outer element declaring two namespaces holds two alternatives. The
			// first, tagged with a namespace attribute, carries the joined list; the second
			// carries Formula1 formatted exactly as in the plain form.
			if (isInlineString)
			{
				writer.WriteStartElement(StringTable.GetLabel(-535079103));
				writer.WriteNamespace(StringTable.GetLabel(-535045859), StringTable.GetLabel(-535045879));
				writer.WriteNamespace(StringTable.GetLabel(-535051610), StringTable.GetLabel(-535461554));

				writer.WriteStartElement(StringTable.GetLabel(-535079061));
				writer.WriteAttribute(StringTable.GetLabel(-535045813), StringTable.GetLabel(-535045859));
				writer.WriteStartElement(StringTable.GetLabel(-535045766));
				writer.WriteValue(UnicodeEscaper.Capitalize(ValidationValueCodec.JoinList((IEnumerable)dataValidation.Formula1), false));
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteStartElement(StringTable.GetLabel(-535079269));
				writer.WriteStartElement(StringTable.GetLabel(-535047151));
				writer.WriteValue(UnicodeEscaper.Capitalize(ValidationValueCodec.FormatValidationValue(dataValidation.Formula1, dataValidation.Type, worksheet.Parent.Use1904DateSystem), false));
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement(StringTable.GetLabel(-535047151));
				writer.WriteValue(UnicodeEscaper.Capitalize(ValidationValueCodec.FormatValidationValue(dataValidation.Formula1, dataValidation.Type, worksheet.Parent.Use1904DateSystem), false));
				writer.WriteEndElement();
			}
		}

		// The second formula is written only for Between and NotBetween operators on types other
		// than AnyValue, List and Custom.
		if (dataValidation.Formula2 != null && dataValidation.Type != DataValidationType.AnyValue
			&& dataValidation.Type != DataValidationType.List && dataValidation.Type != DataValidationType.Custom)
		{
			if (dataValidation.Operator == DataValidationOperator.Between || dataValidation.Operator == DataValidationOperator.NotBetween)
			{
				writer.WriteStartElement(StringTable.GetLabel(-535047168));
				writer.WriteValue(UnicodeEscaper.Capitalize(ValidationValueCodec.FormatValidationValue(dataValidation.Formula2, dataValidation.Type, worksheet.Parent.Use1904DateSystem), false));
				writer.WriteEndElement();
			}
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes hyperlinks, but only those whose position was recorded during the cell pass. The
	/// wrapper is opened at the first such link, so a sheet without any writes no empty wrapper.
	/// </summary>
	private void SerializeHyperlinks(XmlWriter2 writer)
	{
		SpreadsheetHyperlinkCollection hyperlinks = worksheet.Hyperlinks;
		bool started = false;

		foreach (SpreadsheetHyperlink link in hyperlinks)
		{
			if (GetPackage().GetHyperlinkPositions().ContainsKey(link))
			{
				string position = GetPackage().GetHyperlinkPositions()[link];

				if (started == false)
				{
					started = true;
					writer.WriteStartElement(StringTable.GetLabel(-535048858));
				}

				writer.WriteStartElement(StringTable.GetLabel(-535047602));

				// If the link's cell is merged, the reference widens to the whole merged range.
				CellRange mergedRange = worksheet.Cells[position].MergedRange;

				string reference = mergedRange == null ? position : mergedRange.StartPosition + StringTable.GetLabel(-535622782) + mergedRange.EndPosition;

				writer.WriteAttribute(StringTable.GetLabel(-535688132), reference);

				WriteHyperlink(writer, link, false);

				writer.WriteEndElement();
			}
		}

		if (started)
			writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the target attributes in one of three ways. An internal link with start false writes
	/// its location attribute. With start true, a relationship id is written, using the location as
	/// is for external links or prefixed with a label for internal ones. An external link with
	/// start false gets an external relationship. A tooltip is added when it is non-empty.
	/// </summary>
	private void WriteHyperlink(XmlWriter2 writer, SpreadsheetHyperlink hyperlink, bool start)
	{
		if (hyperlink.IsExternal == false && start == false)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535757619), hyperlink.Location);
		}
		else if (start)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535082666), GetRelations().Add((string)null, OfficeDescriptors.Hyperlink.GetExtension(), hyperlink.IsExternal ? hyperlink.Location : StringTable.GetLabel(-535671930) + hyperlink.Location, hyperlink.IsExternal).GetId());
		}
		else
		{
			writer.WriteAttribute(StringTable.GetLabel(-535082666), GetRelations().Add((string)null, OfficeDescriptors.Hyperlink.GetExtension(), hyperlink.Location, true).GetId());
		}

		if (string.IsNullOrEmpty(hyperlink.ToolTip) == false)
			writer.WriteAttribute(StringTable.GetLabel(-535079715), hyperlink.ToolTip);
	}


	private void SerializePrintOptions(XmlWriter2 writer)
	{
		ExcelPrintOptions printOptions = worksheet.PrintOptions;

		// The element appears only if at least one of the four flags is set, and each set flag
		// writes one attribute.
		if (printOptions.VerticalCentered || printOptions.HorizontalCentered || printOptions.PrintGridlines || printOptions.PrintHeadings)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535049047));

			if (printOptions.HorizontalCentered)
				writer.WriteAttribute(StringTable.GetLabel(-535048582), StringTable.GetLabel(-535703666));
			if (printOptions.VerticalCentered)
				writer.WriteAttribute(StringTable.GetLabel(-535048605), StringTable.GetLabel(-535703666));
			if (printOptions.PrintHeadings)
				writer.WriteAttribute(StringTable.GetLabel(-535048629), StringTable.GetLabel(-535703666));
			if (printOptions.PrintGridlines)
				writer.WriteAttribute(StringTable.GetLabel(-535048613), StringTable.GetLabel(-535703666));

			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// All six margins are always written, each with a label format string in invariant culture.
	/// </summary>
	private void SerializePageMargins(XmlWriter2 writer)
	{
		ExcelPrintOptions printOptions = worksheet.PrintOptions;

		writer.WriteStartElement(StringTable.GetLabel(-535049009));
		writer.WriteAttribute(StringTable.GetLabel(-535371715), printOptions.LeftMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535372254), printOptions.RightMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535371736), printOptions.TopMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535371742), printOptions.BottomMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535373187), printOptions.HeaderMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));
		writer.WriteAttribute(StringTable.GetLabel(-535373248), printOptions.FooterMargin.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture));

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes page setup, which applies to chart sheets too. Notes, page order, scale and fit
	/// attributes are limited to worksheets.
	/// </summary>
	private void SerializePageSetup(XmlWriter2 writer)
	{
		ExcelPrintOptions printOptions = worksheet.PrintOptions;

		writer.WriteStartElement(StringTable.GetLabel(-535048908));

		if (printOptions.PrintBlackWhite)
			writer.WriteAttribute(StringTable.GetLabel(-535047700), StringTable.GetLabel(-535703666));

		if (printOptions.DraftQuality)
			writer.WriteAttribute(StringTable.GetLabel(-535047920), StringTable.GetLabel(-535703666));

		if (printOptions.UseStartPageNumber)
			writer.WriteAttribute(StringTable.GetLabel(-535047750), StringTable.GetLabel(-535703666));

		// Orientation is one of two labels, picked by Portrait.
		writer.WriteAttribute(StringTable.GetLabel(-535084030), printOptions.Portrait ? StringTable.GetLabel(-535367130) : StringTable.GetLabel(-535367083));

		if (worksheet.Type == SheetType.Worksheet && printOptions.PrintCellNotes)
		{
			// Note placement is written only when notes are printed, with one of two labels
			// depending on PrintNotesSheetEnd.
			if (printOptions.PrintNotesSheetEnd)
				writer.WriteAttribute(StringTable.GetLabel(-535047841), StringTable.GetLabel(-535047836));
			else
				writer.WriteAttribute(StringTable.GetLabel(-535047841), StringTable.GetLabel(-535047822));
		}

		if (worksheet.Type == SheetType.Worksheet && printOptions.PrintPagesInRows)
			writer.WriteAttribute(StringTable.GetLabel(-535047870), StringTable.GetLabel(-535048048));

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535798343), printOptions.AutomaticPageBreakScalingFactor);

		// Paper size falls back to 9 when no value is set.
		writer.WriteAttribute(StringTable.GetLabel(-535047798), printOptions.PaperSizeValue.GetValueOrDefault(9).ToString(CultureInfo.InvariantCulture));

		// The start page number is written only when StartPageNumberValue has a value.
		if (printOptions.StartPageNumberValue.HasValue)
			writer.WriteAttribute<int>(StringTable.GetLabel(-535047773), printOptions.StartPageNumber);

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535047735), printOptions.FitWorksheetWidthToPages);

		if (worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute(StringTable.GetLabel(-535047686), printOptions.FitWorksheetHeightToPages);

		writer.WriteAttribute(StringTable.GetLabel(-535047924), printOptions.PrintResolution);
		writer.WriteAttribute(StringTable.GetLabel(-535047888), printOptions.VerticalPrintResolution);
		writer.WriteAttribute(StringTable.GetLabel(-535047902), printOptions.NumberOfCopies);

		// Printer settings bytes become a separate part through AddPrinterSettings, referenced by
		// a relationship id attribute.
		if (printOptions.PrinterSettingsData != null)
		{
			writer.WriteAttribute(StringTable.GetLabel(-535082666), GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry23.GetExtension(), GetPackage().AddPrinterSettings(PartName(), printOptions.PrinterSettingsData), false).GetId());
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the header/footer element only when the sheet has headers or footers. Alignment and
	/// scaling attributes appear only when false, and first-page and even-page flags only when
	/// true.
	/// </summary>
	private void SerializeHeaderFooterContent(XmlWriter2 writer)
	{
		if (worksheet.HasHeadersFooters)
		{
			SheetHeaderFooter headersFooters = worksheet.HeadersFooters;

			writer.WriteStartElement(StringTable.GetLabel(-535048996));

			if (headersFooters.AlignWithMargins == false)
				writer.WriteAttribute(StringTable.GetLabel(-535047554), StringTable.GetLabel(-535580147));

			if (headersFooters.ScaleWithDoc == false)
				writer.WriteAttribute(StringTable.GetLabel(-535047579), StringTable.GetLabel(-535580147));

			if (headersFooters.HasFirstPage)
				writer.WriteAttribute(StringTable.GetLabel(-535046776), StringTable.GetLabel(-535703666));

			if (headersFooters.HasEvenPage)
				writer.WriteAttribute(StringTable.GetLabel(-535046723), StringTable.GetLabel(-535703666));

			// The default page is written only when the whole set HasContent and the default page
			// is not empty. Even and first pages need their flag set and non-empty content.
			if (headersFooters.HasContent() && !headersFooters.DefaultPage.IsEmpty())
			{
				HeaderFooterPage pageDefault = headersFooters.DefaultPage;

				if (pageDefault.HasHeader())
					writer.WriteElement(StringTable.GetLabel(-535046902), pageDefault.Header.GetText());
				if (pageDefault.HasFooter())
					writer.WriteElement(StringTable.GetLabel(-535046886), pageDefault.Footer.GetText());
			}

			if (headersFooters.HasEvenPage && !headersFooters.EvenPage.IsEmpty())
			{
				HeaderFooterPage pageEven = headersFooters.EvenPage;

				if (pageEven.HasHeader())
					writer.WriteElement(StringTable.GetLabel(-535046699), pageEven.Header.GetText());
				if (pageEven.HasFooter())
					writer.WriteElement(StringTable.GetLabel(-535046748), pageEven.Footer.GetText());
			}

			if (headersFooters.HasFirstPage && !headersFooters.FirstPage.IsEmpty())
			{
				HeaderFooterPage pageFirst = headersFooters.FirstPage;

				if (pageFirst.HasHeader())
					writer.WriteElement(StringTable.GetLabel(-535046680), pageFirst.Header.GetText());
				if (pageFirst.HasFooter())
					writer.WriteElement(StringTable.GetLabel(-535046714), pageFirst.Footer.GetText());
			}

			writer.WriteEndElement();
		}
	}


	private void SerializePageBreaks(XmlWriter2 writer)
	{
		// Horizontal breaks are written before vertical breaks.
		SerializePageBreakContent(writer, worksheet.HorizontalPageBreaks, StringTable.GetLabel(-535048924));
		SerializePageBreakContent(writer, worksheet.VerticalPageBreaks, StringTable.GetLabel(-535048876));
	}


	/// <summary>
	/// Writes one break collection, or nothing when it is empty. The count goes into two attributes
	/// with the same value, and each break gets its id, min, max and a fixed flag.
	/// </summary>
	private static void SerializePageBreakContent(XmlWriter2 writer, PageBreakCollection pageBreakCollection, string xmlElementBreaks)
	{
		int pageBreakCollectionCount = pageBreakCollection.Count;

		if (pageBreakCollectionCount > 0)
		{
			writer.WriteStartElement(xmlElementBreaks);
			writer.WriteAttribute(StringTable.GetLabel(-535581122), pageBreakCollectionCount);
			writer.WriteAttribute(StringTable.GetLabel(-535045781), pageBreakCollectionCount);

			foreach (PageBreak pageBreak in pageBreakCollection)
			{
				writer.WriteStartElement(StringTable.GetLabel(-535047105));
				writer.WriteAttribute(StringTable.GetLabel(-535811653), pageBreak.GetId());
				writer.WriteAttribute(StringTable.GetLabel(-535578389), pageBreak.GetMin());
				writer.WriteAttribute(StringTable.GetLabel(-535384795), pageBreak.GetMax());
				writer.WriteAttribute(StringTable.GetLabel(-535766163), StringTable.GetLabel(-535703666));
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}


	/// <summary>
	/// Writes one element per ignored-error entry, each with its range and one attribute per flag
	/// set.
	/// </summary>
	private void SerializeIgnoredErrors(XmlWriter2 writer)
	{
		if (worksheet.IgnoredErrors.Count <= 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049207));

		foreach (IgnoredError error in worksheet.IgnoredErrors)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535047127));
			writer.WriteAttribute(StringTable.GetLabel(-535090125), error.AppliesTo);

			SerializeIgnoredErrorTypes(writer, error.ErrorTypes);

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Each set flag writes its own attribute. For example, NumberStoredAsText combined with
	/// Formula gives two attributes.
	/// </summary>
	private static void SerializeIgnoredErrorTypes(XmlWriter2 writer, IgnoredErrorTypes errorTypes)
	{
		if ((errorTypes & IgnoredErrorTypes.EvaluationError) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535047076), true);

		if ((errorTypes & IgnoredErrorTypes.TwoDigitTextYear) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535047092), true);

		if ((errorTypes & IgnoredErrorTypes.NumberStoredAsText) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535047053), true);

		if ((errorTypes & IgnoredErrorTypes.Formula) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535719143), true);

		if ((errorTypes & IgnoredErrorTypes.FormulaRange) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046244), true);

		if ((errorTypes & IgnoredErrorTypes.UnlockedFormula) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046257), true);

		if ((errorTypes & IgnoredErrorTypes.EmptyCellReference) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046219), true);

		if ((errorTypes & IgnoredErrorTypes.ListDataValidation) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046178), true);

		if ((errorTypes & IgnoredErrorTypes.CalculatedColumn) != 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046201), true);
	}


	private void SerializeDrawing(XmlWriter2 writer)
	{
		// The drawing writer returns a part name or null. Only a real part gets a relationship and
		// a referencing element.
		string drawingPart = DrawingPartWriter.Generate(GetPackage(), worksheet);

		if (drawingPart != null)
		{
			string relationshipId = GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry11.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), drawingPart), false).GetId();
			writer.WriteElement(StringTable.GetLabel(-535048949), StringTable.GetLabel(-535082666), relationshipId);
		}
	}


	private void SerializeLegacyDrawing(XmlWriter2 writer)
	{
		string legacyDrawingPart = LegacyDrawingWriter.WriteLegacyDrawing(GetPackage(), worksheet);

		if (legacyDrawingPart != null)
		{
			string relationshipId = GetRelations().Add((string)null, OfficeDescriptors.VmlDrawing.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), legacyDrawingPart), false).GetId();
			writer.WriteElement(StringTable.GetLabel(-535048975), StringTable.GetLabel(-535082666), relationshipId);
		}

		// The comments part and the validation list part are linked by relationships only, with no
		// element in the sheet XML.
		string commentsPart = CommentsPartWriter.Write(GetPackage(), worksheet);
		if (commentsPart != null)
		{
			GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry08.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), commentsPart), false);
		}

		string validationListPart = ValidationListPart.BuildValidationList(GetPackage(), worksheet);
		if (validationListPart != null)
		{
			GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry09.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), validationListPart), false);
		}
	}


	/// <summary>
	/// The header/footer VML drawing gets its own relationship and element when a part is produced.
	/// </summary>
	private void SerializeLegacyDrawingHeaderFooter(XmlWriter2 writer)
	{
		string legacyDrawingPart = LegacyDrawingWriter.WriteLegacyDrawingHeaderFooter(GetPackage(), worksheet);

		if (legacyDrawingPart != null)
		{
			string relationshipId = GetRelations().Add((string)null, OfficeDescriptors.VmlDrawing.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), legacyDrawingPart), false).GetId();
			writer.WriteElement(StringTable.GetLabel(-535049155), StringTable.GetLabel(-535082666), relationshipId);
		}
	}


	private void SerializePictureBackground(XmlWriter2 writer)
	{
		if (worksheet.BackgroundPictureStream != null)
		{
			// The background picture becomes an image part only when a picture stream is set.
			string relationshipId = GetRelations().Add((string)null, OfficeDescriptors.Image.GetExtension(), GetPackage().AddImage(PartName(), worksheet.GetBackgroundPicture(), (Content)null), false).GetId();
			writer.WriteElement(StringTable.GetLabel(-535086146), StringTable.GetLabel(-535082666), relationshipId);
		}
	}


	private void SerializeOleObjects(XmlWriter2 writer)
	{
		// No wrapper is written when the sheet has no embedded objects.
		if (worksheet.EmbeddedObjects.Count == 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049032));

		foreach (ExcelEmbeddedObject embeddedObject in worksheet.EmbeddedObjects)
		{
			SerializeOleObject(writer, embeddedObject);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Each object is written twice inside a two-alternative wrapper. The first alternative, tagged
	/// with a namespace attribute, uses isChoice true, which registers links and writes the
	/// properties child. The second alternative repeats the core element without those.
	/// </summary>
	private void SerializeOleObject(XmlWriter2 writer, ExcelEmbeddedObject embeddedObject)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535079103));
		writer.WriteNamespace(StringTable.GetLabel(-535051610), StringTable.GetLabel(-535461554));
		writer.WriteNamespace(FunctionDescriptors.FunctionEntry11.GetSubtitle(), FunctionDescriptors.FunctionEntry11.GetFolder());

		writer.WriteStartElement(StringTable.GetLabel(-535079061));
		writer.WriteAttribute(StringTable.GetLabel(-535045813), StringTable.GetLabel(-535088402));
		SerializeOleObjectCore(writer, embeddedObject, true);
		writer.WriteEndElement();

		writer.WriteStartElement(StringTable.GetLabel(-535079269));
		SerializeOleObjectCore(writer, embeddedObject, false);
		writer.WriteEndElement();

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the core OLE element: prog id, display mode, shape id, and either link attributes or
	/// an embedded part relationship.
	/// </summary>
	private void SerializeOleObjectCore(XmlWriter2 writer, ExcelEmbeddedObject embeddedObject, bool isChoice)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535046363));
		writer.WriteAttribute(StringTable.GetLabel(-535071541), embeddedObject.ProgId);
		writer.WriteAttribute(StringTable.GetLabel(-535046315), embeddedObject.ShowAsIcon ? StringTable.GetLabel(-535046284) : StringTable.GetLabel(-535045998));

		// A missing shape id is taken from the package counter and stored on the object, so the
		// second alternative reuses the same id.
		string shapeId = embeddedObject.GetShapeId();
		if (shapeId == null)
		{
			string newShapeId = GetPackage().NextShapeId().ToString();
			embeddedObject.SetShapeId(newShapeId);
			shapeId = newShapeId;
		}

		writer.WriteAttribute(StringTable.GetLabel(-535047204), shapeId);

		string relationshipType = StandardDescriptors.OleObject.GetExtension();

		if (embeddedObject.Link != null)
		{
			// The link index is the object's position in the package's linked list, or the list's
			// count if it is absent. Trace: with 2 entries, the first call sees -1, uses 2 and
			// then adds the object at position 2; the second call finds it at 2, so both
			// alternatives name the same link.
			int linkIndex = GetPackage().GetLinkedObjects().IndexOf(embeddedObject);
			if (linkIndex == -1)
			{
				linkIndex = GetPackage().GetLinkedObjects().Count;
			}

			writer.WriteAttribute(StringTable.GetLabel(-535800244),
				$"{StringTable.GetLabel(-535625516)}{linkIndex}{StringTable.GetLabel(-535045959)}{embeddedObject.GetLinkExtension() ?? StringTable.GetLabel(-535045966)}");

			if (isChoice)
			{
				GetPackage().GetLinkedObjects().Add(embeddedObject);
				GetPackage().GetLinkedObjectOwners()[embeddedObject] = embeddedObject;
				// The link must parse as an absolute URI, because the Uri constructor throws a
				// UriFormatException for relative or malformed strings.
				GetPackage().GetLinkedObjectTargets()[embeddedObject] = new Uri(embeddedObject.Link).AbsoluteUri;
				GetPackage().GetLinkedObjectTypes()[embeddedObject] = relationshipType;
			}

			string updateMode;
			// OnCall maps to one label, and every other update mode maps to another.
			if (embeddedObject.UpdateMode == OleUpdateMode.OnCall)
				updateMode = StringTable.GetLabel(-535046504);
			else
				updateMode = StringTable.GetLabel(-535045971);

			writer.WriteAttribute(StringTable.GetLabel(-535046332), updateMode);
		}
		else
		{
			// For an embedded object, the relationship type switches to Nu's when the content type
			// matches a ContentTypes entry marked native. Otherwise it stays the OleObject type.
			ContentTypes.ContentTypeInfo contentTypeInfo = ContentTypes.All.FirstOrDefault(info => info.GetContentType() == embeddedObject.ContentType);

			if (contentTypeInfo != default(ContentTypes.ContentTypeInfo) && contentTypeInfo.IsNative())
				relationshipType = StandardDescriptors.Nu.GetExtension();

			string relationshipId = GetRelations().Add((string)null, relationshipType, GetPackage().AddEmbeddedObject(PartName(), embeddedObject), false).GetId();
			writer.WriteAttribute(StringTable.GetLabel(-535082666), relationshipId);
		}

		if (isChoice)
		{
			SerializeOleObjectProperties(writer, embeddedObject);
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Writes the properties child. It holds a relationship to the object's picture when present,
	/// the auto-picture flag when true, and an anchor with from and to cells when a position is
	/// set.
	/// </summary>
	private void SerializeOleObjectProperties(XmlWriter2 writer, ExcelEmbeddedObject embeddedObject)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535046513));

		if (embeddedObject.Picture != null)
		{
			string picturePart = GetPackage().AddImage(PartName(), embeddedObject.Picture.PictureStream, embeddedObject.Picture.PictureFormat, (Content)null);
			string relationshipId = GetRelations().Add((string)null, OfficeDescriptors.Image.GetExtension(), picturePart, false).GetId();
			writer.WriteAttribute(StringTable.GetLabel(-535082666), relationshipId);
		}

		if (embeddedObject.IsAutoPicture())
			writer.WriteAttribute(StringTable.GetLabel(-535046466), embeddedObject.IsAutoPicture());

		if (embeddedObject.Position != null)
		{
			writer.WriteStartElement(StringTable.GetLabel(-535077155));

			DrawingXmlConverter.WriteAnchorCell(embeddedObject.Position.From, false, writer, false);
			DrawingXmlConverter.WriteAnchorCell(embeddedObject.Position.To, true, writer, false);

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	private void SerializePreservedItems(XmlWriter2 writer)
	{
		// A second preserved raw fragment from the metadata, under another label key, is written
		// verbatim when non-empty.
		if (metadata != null && !string.IsNullOrEmpty(metadata.GetFormatOptions()[StringTable.GetLabel(-535514472)]))
		{
			writer.WriteRaw(metadata.GetFormatOptions()[StringTable.GetLabel(-535514472)]);
		}
	}


	private void SerializeTableParts(XmlWriter2 writer)
	{
		// Nothing is written when there are no tables and no raw fragments in the metadata.
		if (worksheet.Tables.Count == 0 && metadata.GetComments().Count == 0)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049065));
		// The count attribute adds the sheet's tables to the metadata's raw fragments.
		writer.WriteAttribute(StringTable.GetLabel(-535581122), worksheet.Tables.Count + metadata.GetComments().Count);

		foreach (Table table in worksheet.Tables)
		{
			string tablePart = TableXmlWriter.GenerateXml(GetPackage(), table);
			// Each table is generated as its own part. A non-null part is referenced by a
			// relationship whose target is the relative path.
			if (tablePart != null)
				SerializeTablePart(writer, table, GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry19.GetExtension(), FieldNameResolver.GetRelativePath(PartName(), tablePart), false).GetId());
		}

		// Raw fragments from the metadata follow the generated table references, written verbatim.
		foreach (string tablePart in metadata.GetComments())
		{
			writer.WriteRaw(tablePart);
		}

		writer.WriteEndElement();
	}


	private static void SerializeTablePart(XmlWriter2 writer, Table table, string id)
	{
		writer.WriteStartElement(StringTable.GetLabel(-535046347));

		writer.WriteAttribute(StringTable.GetLabel(-535082666), id);

		writer.WriteEndElement();
	}


	/// <summary>
	/// Rebuilds a formula's text through the cell evaluator. The evaluator is created on first use
	/// with the package calc state and afterwards retargeted to each cell. If the parse result is
	/// accepted, it is re-rendered after a prefix label; otherwise the original formula text is
	/// returned. A result starting with a certain label is reduced to that label alone.
	/// </summary>
	private string GetCellFormula(ExcelCell cell, string formula)
	{
		Argument parsedFormula;
		string result;

		if (evaluator == null)
		{
			CellEvaluator newEvaluator = new CellEvaluator(cell, default(bool?));
			newEvaluator.SetCalcState(GetPackage().GetCalcState());
			evaluator = newEvaluator;
		}
		else
		{
			// Both the origin cell and the evaluated cell must point at the current cell before
			// parsing, so relative references resolve against it.
			evaluator.SetOriginCell(cell);
			evaluator.SetEvaluatedCell(cell);
		}

		try
		{
			// Any parse exception is swallowed and leaves the result null. The checks below then
			// decide whether the original text is used.
			parsedFormula = evaluator.GetOwner().Parse(formula, evaluator);
		}
		catch
		{
			parsedFormula = null;
		}

		result = GetPackage().IsValidFormula(parsedFormula) || WorkbookWriter.IsSupported(parsedFormula)
			? StringTable.GetLabel(-535704661) + parsedFormula.ToFormula(false, (DataConverterBase)evaluator)
			: formula;

		// Any result beginning with this label collapses to exactly the label.
		if (result.StartsWith(StringTable.GetLabel(-535045932), StringComparison.Ordinal))
			result = StringTable.GetLabel(-535045932);

		return result;
	}


	/// <summary>
	/// Writes custom properties. Each value is stored as UTF-16 little-endian bytes
	/// (Encoding.Unicode) in its own part, and the element records the property name and a
	/// relationship id.
	/// </summary>
	private void SerializeCustomProperties(XmlWriter2 writer)
	{
		if (worksheet.HasCustomProperties() == false)
			return;

		writer.WriteStartElement(StringTable.GetLabel(-535049115));

		foreach (KeyValuePair<string, string> property in worksheet.CustomProperties)
		{
			byte[] bytes = Encoding.Unicode.GetBytes(property.Value);

			string propertyPart = GetPackage().AddCustomProperty(PartName(), bytes);

			ArchiveEntry reference = GetRelations().Add((string)null, FunctionDescriptors.FunctionEntry21.GetExtension(), propertyPart, false);

			writer.WriteStartElement(StringTable.GetLabel(-535046488));
			writer.WriteAttribute(StringTable.GetLabel(-535606557), property.Key);
			writer.WriteAttribute(StringTable.GetLabel(-535082666), reference.GetId());

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}


	/// <summary>
	/// Serializes outline level, collapsed and hidden attributes.
	/// </summary>
	private static void SerializeCellOutline(XmlWriter2 writer, ExcelColumnRowBase rowColumn)
	{
		SerializeCellOutline(writer, rowColumn.OutlineLevel, rowColumn.Collapsed, rowColumn.Hidden);
	}


	/// <summary>
	/// Maps a StyleOverride's indent level, hidden and shrink-to-fit values, in that order, onto
	/// outline level, collapsed and hidden. Only WriteMasterColumn calls it.
	/// </summary>
	private static void SerializeCellOutline(XmlWriter2 writer, StyleOverride rowColumn)
	{
		SerializeCellOutline(writer, rowColumn.GetIndentLevel(), rowColumn.GetHidden(), rowColumn.GetShrinkToFit());
	}


	/// <summary>
	/// Serializes outline level, collapsed and hidden attributes.
	/// </summary>
	private static void SerializeCellOutline(XmlWriter2 writer, int outlineLevel, bool collapsed, bool hidden)
	{
		// Outline level is written only above zero. Collapsed and hidden are written only when
		// true, each with a fixed value.
		if (outlineLevel > 0)
			writer.WriteAttribute(StringTable.GetLabel(-535046489), outlineLevel);

		if (collapsed)
			writer.WriteAttribute(StringTable.GetLabel(-535046454), StringTable.GetLabel(-535703666));

		if (hidden)
			writer.WriteAttribute(StringTable.GetLabel(-535713030), StringTable.GetLabel(-535703666));
	}
}
