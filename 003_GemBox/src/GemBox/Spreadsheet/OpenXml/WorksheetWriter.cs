/*
 * Serializes one worksheet or chartsheet into its SpreadsheetML part, writing the child elements
 * in the order the worksheet schema requires and leaving out worksheet-only elements when the
 * sheet is a chartsheet. The static Write entry builds a writer whose base WritePart calls
 * WriteRootElement, which writes the sheet and then each pivot table part together with a
 * relationship to it. Cell writing fills shared package state: the shared string table, style
 * indexes, comment and hyperlink position maps, the comment author list and dynamic array
 * metadata. Later steps such as WriteHyperlinks and the comment part depend on that state, so
 * sheetData must be written before them. XML kept from a loaded file (the preserved part on the
 * worksheet's Tag) is written back raw for content the model does not represent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.CalculationEngine.Expressions;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.OpenXml.Drawing;
using GemBox.Spreadsheet.OpenXml.Metadata;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.OpenXml.Styles;
using GemBox.Spreadsheet.PivotTables;
using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet.OpenXml;

using GemBox.OpenXml;

/// <summary>
/// One instance writes one sheet; arrayFormulaCells and expressionContext build up across that
/// sheet's cells, which is why Write creates a fresh writer per call.
/// </summary>
internal sealed class WorksheetWriter : OpenXmlPartWriter
{
	/// <summary>
	/// The sheet being serialized; its Type decides which elements are written.
	/// </summary>
	private readonly ExcelWorksheet worksheet;
	/// <summary>
	/// Never null: the constructor falls back to an empty preserved part, so its collections
	/// (ShowPhonetics, CellMetadataIndexes, Tables) can be read without checks.
	/// </summary>
	private readonly PreservedXlsxWorksheetPart preservedPart;
	/// <summary>
	/// Cells inside the range of an array-like formula, added when that formula's cell is written;
	/// a later cell in the set writes its text value as an inline "str" instead of a shared string
	/// index.
	/// </summary>
	private readonly ICollection<ExcelCell> arrayFormulaCells = new HashSet<ExcelCell>();
	/// <summary>
	/// Created on the first formula that needs formatting and then reused by retargeting CallerCell
	/// and SourceCell to each new cell.
	/// </summary>
	private SpreadsheetExpressionContext? expressionContext;

	private WorksheetWriter(WriteContext packageContext, ExcelWorksheet worksheet)
		: base(packageContext)
	{
		this.worksheet = worksheet;

		// A worksheet loaded from a file carries its preserved XML in Tag; any other worksheet
		// gets an empty container with nothing to re-emit.
		this.preservedPart = (worksheet.Tag as PreservedXlsxWorksheetPart) ?? new PreservedXlsxWorksheetPart();
	}

	/// <summary>
	/// Returns the path of the written part, which callers use to build the workbook's relationship
	/// to this sheet.
	/// </summary>
	public static string Write(WriteContext packageContext, ExcelWorksheet worksheet)
	{
		var writer = new WorksheetWriter(packageContext, worksheet);
		return writer.WritePart();
	}

	/// <summary>
	/// Always true, so the base writer always produces this part, even for an empty sheet.
	/// </summary>
	protected override bool HasData => true;

	/// <summary>
	/// Exposes the preserved part so the base writer can reach content kept from the loaded file.
	/// </summary>
	protected override PreservedPartBase? PreservedPartCore => this.preservedPart;

	/// <summary>
	/// Requested location of the part; chartsheets and worksheets go in separate folders.
	/// </summary>
	protected override string DesiredPartPath
	{
		get
		{
			if (this.worksheet.Type == SheetType.Chart)
				return "/xl/chartsheets/sheet1.xml";
			else
				return "/xl/worksheets/sheet1.xml";
		}
	}

	/// <summary>
	/// Content type matches the folder chosen in DesiredPartPath, so a chartsheet is never
	/// registered with the worksheet content type.
	/// </summary>
	protected override string PartContentType
	{
		get
		{
			if (this.worksheet.Type == SheetType.Chart)
				return SpreadsheetTransitionalPartTypes.Chartsheet.ContentType;
			else
				return SpreadsheetTransitionalPartTypes.Worksheet.ContentType;
		}
	}

	/// <summary>
	/// The sheet XML is written first; pivot table parts come afterwards and only add relationships
	/// to this part's relationship set, not elements to the sheet XML.
	/// </summary>
	protected override void WriteRootElement(XWriter writer)
	{
		this.WriteWorksheet(writer);

		foreach (var pivotTable in this.worksheet.PivotTables)
		{
			var pivotTablePartPath = PivotTableWriter.Write(this.PackageContext, pivotTable);
			// A null path means the pivot table writer produced no part, so no relationship is
			// added for it.
			if (pivotTablePartPath != null)
			{
				this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.PivotTable.SourceRelationship,
					PackagePathHelper.GetRelativePath(this.PartPath, pivotTablePartPath), isExternalTarget: false);
			}
		}
	}

	private void WriteWorksheet(XWriter writer)
	{
		// Chartsheets and worksheets share this method; partType selects the root element name and
		// namespace, and the checks below drop elements a chartsheet cannot contain.
		var partType = (this.worksheet.Type == SheetType.Chart) ? SpreadsheetTransitionalPartTypes.Chartsheet : SpreadsheetTransitionalPartTypes.Worksheet;

		// Performance optimization: prevent row and column caching from parsing XML data again.
		this.worksheet.Rows.CachingAllowed = true;
		// Caching is switched back off at the end of this method, after the whole sheet has been
		// written.
		this.worksheet.Columns.CachingAllowed = true;

		// The root element and namespace declarations must come before any child element, and the
		// relationships namespace is declared here so children can write r:id attributes.
		writer.WriteStartElement(partType.CommonPrefixedRootElement);
		writer.WriteNamespace(partType.CommonRootNamespacePrefix, partType.RootNamespace);
		writer.WriteNamespace(OpenXmlTransitionalPartTypes.RelationshipsOffice.CommonRootNamespacePrefix, OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

		// Only worksheets get the extra x14 declaration, matching the x14 conditional formatting
		// that can only appear on worksheets.
		if (this.worksheet.Type == SheetType.Worksheet)
			OpenXmlHelper.WriteXmlDeclaration(writer, "xmlns:x14=\"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main\"");

		// The calls from here to the extension list follow the element sequence of the worksheet
		// schema; moving one changes child order and can make the part invalid for readers.
		this.WriteSheetPr(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteSheetDimension(writer);

		this.WriteWorksheetViewSettings(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteSheetFormatPr(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteColumnInfos(writer);

		// Cell data is written before protection, hyperlinks and comments because those later
		// steps read the comment and hyperlink positions that cell writing records in
		// PackageContext.
		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteWorksheetData(writer);

		this.WriteSheetProtection(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteProtectedRanges(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WritePreservedScenarios(writer);

		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.Filter != null)
			AutoFilterWriteUtility.WriteAutoFilter(writer, this.worksheet.Filter, this.PackageContext.StyleSheet);

		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.Sort != null)
			AutoFilterWriteUtility.WriteSortState(writer, this.worksheet.Sort, this.PackageContext.StyleSheet);

		if (this.worksheet.Type == SheetType.Worksheet)
			WriteMergedRanges(writer);

		// The conditional formatting writer lives until WriteWorksheetExtensionList: the standard
		// rules are written here, and the extended ones must go into extLst at the end of the
		// sheet.
		ConditionalFormattingWriter? conditionalFormattingWriter = null;
		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.ConditionalFormatting.Count > 0)
		{
			conditionalFormattingWriter = new ConditionalFormattingWriter(this.worksheet.ConditionalFormatting, this.PackageContext.StyleSheet);
			// BeginWrite must run before either WriteConditionalFormattings pass; the false
			// argument writes the standard, non-extension formattings.
			conditionalFormattingWriter.BeginWrite();
			conditionalFormattingWriter.WriteConditionalFormattings(writer, false);
		}

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteDataValidations(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteHyperlinks(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			WritePrintOptions(writer);

		WritePageMargins(writer);

		WritePageSetup(writer);

		WriteHeaderFooter(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			WriteWorksheetPageBreaks(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteIgnoredErrors(writer);

		// Drawing, comments, header/footer drawing and background picture apply to chartsheets
		// too, so they are not gated on SheetType.
		this.WriteDrawing(writer);

		this.WriteLegacyDrawing(writer);

		this.WriteLegacyDrawingHF(writer);

		this.WriteBackgroundPicture(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WritePreservedOleObjects(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WritePreservedControls(writer);

		if (this.worksheet.Type == SheetType.Worksheet)
			this.WritePreservedAlternateContent(writer);

		// Table parts are written near the end because the schema places tableParts after controls
		// and before extLst.
		if (this.worksheet.Type == SheetType.Worksheet)
			this.WriteTableParts(writer);

		// The extension list must be the last child of the root, so it is written just before the
		// root element closes.
		this.WriteWorksheetExtensionList(writer, conditionalFormattingWriter);

		writer.WriteEndElement();

		// Restores the default that the start of the method overrode for the duration of the
		// write.
		this.worksheet.Rows.CachingAllowed = false;
		this.worksheet.Columns.CachingAllowed = false;
	}

	/// <summary>
	/// Combines x14 conditional formatting generated now with extension blocks kept from the loaded
	/// file; the extLst element is written only when at least one of the two exists.
	/// </summary>
	private void WriteWorksheetExtensionList(XWriter writer, ConditionalFormattingWriter? conditionalFormattingWriter)
	{
		List<KeyValuePair<string, string>>? preservedExtensions = null;
		if (this.preservedPart != null)
			preservedExtensions = new List<KeyValuePair<string, string>>(this.preservedPart.Worksheet.GetWithPrefix("extLst/"));

		// HasExtensions is read only after the first pass in WriteWorksheet, so it reflects
		// whether any rule needed the extended form.
		bool hasExtensions = conditionalFormattingWriter != null && conditionalFormattingWriter.HasExtensions;
		bool hasPreservedExtensions = preservedExtensions != null && preservedExtensions.Count > 0;

		if (hasExtensions || hasPreservedExtensions)
		{
			writer.WriteStartElement("extLst");

			if (hasExtensions)
			{
				// The generated x14 block is written before the preserved ones; the uri marks what
				// kind of extension this block holds.
				writer.WriteStartElement("ext");
				writer.WriteAttribute("uri", "{78C0D931-6437-407d-A8EE-F0AAD7539E65}");
				// Declaring x14 on the ext element keeps the block valid even though the root
				// already carries a declaration for worksheets.
				writer.WriteNamespace("x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
				// The true argument writes the extension form of the formattings prepared by
				// BeginWrite.
				conditionalFormattingWriter!.WriteConditionalFormattings(writer, true);
				writer.WriteEndElement();
			}

			if (hasPreservedExtensions)
			{
				// Each preserved value is a complete ext element, so it is written raw without
				// wrapping.
				foreach (var extension in preservedExtensions!)
					writer.WriteRaw(extension.Value);
			}

			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// sheetPr is always written, even with no attributes; its children follow schema order:
	/// tabColor, outlinePr, pageSetUpPr.
	/// </summary>
	private void WriteSheetPr(XWriter writer)
	{
		writer.WriteStartElement("sheetPr");

		// filterMode only applies to worksheets, where an auto filter can hide rows.
		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.FilterMode)
			writer.WriteAttribute("filterMode", "1");

		if (!string.IsNullOrEmpty(this.worksheet.CodeName))
			writer.WriteAttribute("codeName", this.worksheet.CodeName);

		// transitionEvaluation is not in the model, so it is taken from the preserved part of a
		// loaded file.
		if (this.preservedPart != null && this.preservedPart.TransitionEvaluation)
			writer.WriteAttribute("transitionEvaluation", "1");

		if (!this.worksheet.TabColor.IsEmpty)
			StylesConvert.WriteColor("tabColor", this.worksheet.TabColor.Data, writer);

		if (this.worksheet.Type == SheetType.Worksheet)
		{
			// outlinePr is omitted when both settings are at their defaults (buttons below rows
			// and right of columns), since the format defaults match those values.
			if (!this.worksheet.ViewOptions.OutlineRowButtonsBelow ||
				!this.worksheet.ViewOptions.OutlineColumnButtonsRight)
			{
				writer.WriteStartElement("outlinePr");

				// Specifies whether row summary are displayed on top
				if (!this.worksheet.ViewOptions.OutlineRowButtonsBelow)
					writer.WriteAttribute("summaryBelow", "0");

				// Specifies whether column summary are displayed on left
				if (!this.worksheet.ViewOptions.OutlineColumnButtonsRight)
					writer.WriteAttribute("summaryRight", "0");

				writer.WriteEndElement();
			}
		}

		// fitToPage only marks the mode; the page counts are written later in pageSetup as
		// fitToWidth and fitToHeight.
		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.PrintOptions.FitToPage)
		{
			writer.WriteStartElement("pageSetUpPr");
			writer.WriteAttribute("fitToPage", "1");
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the used area as a reference; for example, used cells from B2 to D5 give "B2:D5", and
	/// a single used cell B2 gives "B2" without a colon.
	/// </summary>
	private void WriteSheetDimension(XWriter writer)
	{
		CalculateSheetDimension(this.worksheet, out var startRow, out var startCol, out var endRow, out var endCol);

		string dimension;
		if (startRow == endRow && startCol == endCol)
			dimension = CellRange.RowColumnToPosition(startRow, startCol);
		else
			dimension = CellRange.RowColumnToPosition(startRow, startCol) + ":" + CellRange.RowColumnToPosition(endRow, endCol);

		writer.WriteElement("dimension", "ref", dimension);
	}

	/// <summary>
	/// Finds the bounding box of allocated rows, cells and columns using zero-based indexes; all
	/// outputs start at -1 and fall back to 0, so an empty sheet reports A1.
	/// </summary>
	public static void CalculateSheetDimension(ExcelWorksheet worksheet, out int startRow, out int startCol, out int endRow, out int endCol)
	{
		startRow = -1;
		endRow = -1;
		startCol = -1;
		endCol = -1;

		int rowCount = worksheet.Rows.Count;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			// Reads the raw data items so rows that were never allocated are seen as null instead
			// of being created by an indexer.
			var row = worksheet.Rows.DataItems[rowIndex];
			if (row != null)
			{
				// An allocated row counts toward the row bounds even when it has no allocated
				// cells, for example one that only has a custom height.
				endRow = rowIndex;
				if (startRow < 0)
					startRow = rowIndex;

				// Column bounds come from every allocated cell across all rows: cells at columns 2
				// and 5 in one row and 1 in another give startCol 1 and endCol 5.
				for (int colIndex = 0; colIndex < row.DataItems.Count; colIndex++)
				{
					if (row.DataItems[colIndex] != null)
					{
						if (colIndex > endCol)
							endCol = colIndex;
						if (startCol < 0 || colIndex < startCol)
							startCol = colIndex;
					}
				}
			}
		}

		int columnCount = worksheet.Columns.Count;
		// Allocated column objects also widen the column bounds; with cells only in columns 2 to 5
		// and an allocated column 7, endCol becomes 7.
		for (int colIndex = 0; colIndex < columnCount; colIndex++)
		{
			var column = worksheet.Columns.DataItems[colIndex];
			if (column != null)
			{
				if (colIndex > endCol)
					endCol = colIndex;
				if (startCol < 0 || colIndex < startCol)
					startCol = colIndex;
			}
		}

		// Rows and columns fall back independently, so a sheet with allocated columns but no rows
		// gets rows 0 to 0 with its real column range.
		if (startRow < 0)
			startRow = endRow = 0;
		if (startCol < 0)
			startCol = endCol = 0;
	}

	/// <summary>
	/// Writes one sheetView; most attributes apply only to worksheets, while tabSelected,
	/// workbookViewId and zoomScale are written for both sheet types.
	/// </summary>
	private void WriteWorksheetViewSettings(XWriter writer)
	{
		writer.WriteStartElement("sheetViews");
		writer.WriteStartElement("sheetView");

		// Reference comparison: only the collection's active sheet is marked as selected.
		if (this.worksheet == this.worksheet.ParentCollection.ActiveWorksheet)
			writer.WriteAttribute("tabSelected", "1");
		writer.WriteAttribute("workbookViewId", "0");

		// For some reason Excel doesn't recognize topLeftCell on chartsheet.
		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("topLeftCell", CellRange.RowColumnToPosition(this.worksheet.ViewOptions.FirstVisibleRow, this.worksheet.ViewOptions.FirstVisibleColumn));
		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("zoomScaleNormal", this.worksheet.ViewOptions.Zoom);
		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("zoomScaleSheetLayoutView", this.worksheet.ViewOptions.PageBreakViewZoom);
		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.ViewOptions.ShowFormulas)
			writer.WriteAttribute("showFormulas", "1");
		if (this.worksheet.Type == SheetType.Worksheet && !this.worksheet.ViewOptions.ShowGridLines)
			writer.WriteAttribute("showGridLines", "0");
		if (this.worksheet.Type == SheetType.Worksheet && !this.worksheet.ViewOptions.ShowSheetHeaders)
			writer.WriteAttribute("showRowColHeaders", "0");
		if (this.worksheet.Type == SheetType.Worksheet && !this.worksheet.ViewOptions.ShowZeroValues)
			writer.WriteAttribute("showZeros", "0");
		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.ViewOptions.ShowColumnsFromRightToLeft)
			writer.WriteAttribute("rightToLeft", "1");
		if (this.worksheet.Type == SheetType.Worksheet && !this.worksheet.ViewOptions.ShowOutlineSymbols)
			writer.WriteAttribute("showOutlineSymbols", "0");

		// In page break preview the page break zoom is also written as the current zoom, so the
		// sheet opens at that scale.
		if (this.worksheet.ViewOptions.ShowInPageBreakPreview)
		{
			writer.WriteAttribute("zoomScale", this.worksheet.ViewOptions.PageBreakViewZoom);
			if (this.worksheet.Type == SheetType.Worksheet)
				writer.WriteAttribute("view", "pageBreakPreview");
		}
		else
		{
			// Otherwise zoomScale comes from the normal zoom and the view type is converted to its
			// attribute text.
			writer.WriteAttribute("zoomScale", this.worksheet.ViewOptions.Zoom);
			if (this.worksheet.Type == SheetType.Worksheet)
				writer.WriteAttribute("view", OpenXmlConvert.FromViewType(this.worksheet.ViewOptions.ViewType));
		}

		if (this.worksheet.Type == SheetType.Worksheet && this.preservedPart != null)
		{
			// A preserved colorId is written back together with defaultGridColor="0", because the
			// format only applies colorId when the default grid color is turned off.
			if (this.preservedPart.SheetViewColorId.HasValue)
			{
				writer.WriteAttribute("defaultGridColor", "0");
				writer.WriteAttribute("colorId", this.preservedPart.SheetViewColorId.Value);
			}
		}

		// These are set only when a pane element is written and decide below whether the selection
		// refers to a pane.
		string? activePane = null;
		string? topLeftCell = null;

		if (this.worksheet.Type == SheetType.Worksheet && this.worksheet.HasSplitOrFreezePanes)
		{
			var panes = this.worksheet.Panes;

			writer.WriteStartElement("pane");

			// Zero split values are omitted; split values are formatted with the invariant culture
			// so a decimal comma is never written.
			if (panes.XSplit != 0.0f)
				writer.WriteAttribute("xSplit", panes.XSplit.ToString(CultureInfo.InvariantCulture));
			if (panes.YSplit != 0.0f)
				writer.WriteAttribute("ySplit", panes.YSplit.ToString(CultureInfo.InvariantCulture));

			if ((topLeftCell = panes.TopLeftCell) != null)
				writer.WriteAttribute("topLeftCell", topLeftCell);

			// Enum names are turned into attribute values by lowercasing the first character, so a
			// value named TopLeft becomes "topLeft".
			activePane = OpenPackagingWriteDirector.FirstCharToLower(panes.ActivePane.ToString());
			writer.WriteAttribute("activePane", activePane);

			var state = OpenPackagingWriteDirector.FirstCharToLower(panes.State.ToString());
			writer.WriteAttribute("state", state);

			writer.WriteEndElement();
		}

		var selectedRanges = this.worksheet.SelectedRanges;
		if (this.worksheet.Type == SheetType.Worksheet && selectedRanges.Count > 0)
		{
			writer.WriteStartElement("selection");

			// The selection names a pane only when a pane with a top-left cell was written;
			// otherwise it applies to the single, unsplit view.
			if (activePane != null && topLeftCell != null)
				writer.WriteAttribute("pane", activePane);

			// The first selected range supplies the active cell.
			writer.WriteAttribute("activeCell", selectedRanges[0].StartPosition);

			// Ranges are separated by spaces; for example, A1 and B2:C3 give "A1 B2:C3" once the
			// trailing space is cut off below.
			var sqref = new StringBuilder();
			foreach (var range in selectedRanges)
			{
				// Single cell range should be saved without range character.
				sqref.Append(range.Width == 1 && range.Height == 1
					? range.StartPosition
					: range.StartPosition + ":" + range.EndPosition);
				sqref.Append(' ');
			}

			// Drops the space appended after the last range.
			if (sqref.Length > 0)
				--sqref.Length;

			writer.WriteAttribute("sqref", sqref.ToString());

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Default row height, base and default column width, and maximum outline levels for the sheet;
	/// the values are converted from internal units to the units the format uses.
	/// </summary>
	private void WriteSheetFormatPr(XWriter writer)
	{
		writer.WriteStartElement("sheetFormatPr");

		// Row height is held in twentieths of a point; 300 becomes "15", and G17 keeps enough
		// digits for the value to read back unchanged.
		var defaultRowHeightStr = (this.worksheet.DefaultRowHeight / 20d)
			.ToString("G17", CultureInfo.InvariantCulture);
		writer.WriteAttribute("defaultRowHeight", defaultRowHeightStr);

		if (this.worksheet.IsCustomDefaultRowHeight)
			writer.WriteAttribute("customHeight", "1");

		// A negative base width means none is set and the attribute is omitted; the default width
		// is written only when the out flag reports one.
		this.worksheet.GetBaseAndDefaultColumnWidth(out var baseColWidth, out var defaultColWidth, out var hasDefaultColWidthInternal);
		if (baseColWidth >= 0)
			writer.WriteAttribute("baseColWidth", baseColWidth);

		if (hasDefaultColWidthInternal)
		{
			// Column widths are held in 1/256 of a character width, so 2304 becomes "9".
			var defaultColWidthStr = (defaultColWidth / 256d)
				.ToString("G17", CultureInfo.InvariantCulture);
			writer.WriteAttribute("defaultColWidth", defaultColWidthStr);
		}

		// The maximum outline levels let readers size the outline area without scanning every row
		// and column.
		if (this.worksheet.Rows.MaxOutlineLevel > 0)
			writer.WriteAttribute("outlineLevelRow", this.worksheet.Rows.MaxOutlineLevel);

		if (this.worksheet.Columns.MaxOutlineLevel > 0)
			writer.WriteAttribute("outlineLevelCol", this.worksheet.Columns.MaxOutlineLevel);

		// zeroHeight comes from the preserved part; when set, rows are hidden by default, which
		// WriteWorksheetData relies on when deciding which rows to write.
		if (this.preservedPart != null && this.preservedPart.ZeroHeight)
			writer.WriteAttribute("zeroHeight", "1");

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes col elements in two passes: first it collects columns that differ from the defaults,
	/// then it merges adjacent columns with identical settings into a single min/max run.
	/// </summary>
	private void WriteColumnInfos(XWriter writer)
	{
		int colCount = this.worksheet.Columns.Count;
		var colIndexes = new List<int>();

		for (int colIndex = 0; colIndex < colCount; colIndex++)
		{
			var column = this.worksheet.Columns[colIndex];
			// Write column if it has non-default width, outline, hidden/collapsed state or non-default format.
			if (column.Width != this.worksheet.DefaultColumnWidth || column.OutlineLevel > 0 || column.Collapsed || column.Hidden || !column.CellFormat.IsDefault)
				colIndexes.Add(colIndex);
		}

		if (colIndexes.Count > 0)
		{
			writer.WriteStartElement("cols");

			int intervalMin = -1;
			int intervalMax = -1;
			ExcelColumn? lastColumn = null;

			foreach (int colIndex in colIndexes)
			{
				var column = this.worksheet.Columns[colIndex];

				// The first column opens the first run.
				if (lastColumn == null)
				{
					lastColumn = column;
					intervalMin = intervalMax = colIndex;
				}
				else if (colIndex - 1 == intervalMax &&
					lastColumn.Width == column.Width &&
					lastColumn.CellFormat.Equals(column.CellFormat) &&
					lastColumn.OutlineLevel == column.OutlineLevel &&
					lastColumn.Hidden == column.Hidden &&
					lastColumn.Collapsed == column.Collapsed)
				{
					intervalMax++;
				}
				else
				{
					// Any gap or difference closes the run: columns 2, 3, 4 with equal settings
					// and column 6 give one run 2-4 and a new run starting at 6.
					WriteColumn(writer, intervalMin, intervalMax, lastColumn);
					lastColumn = column;
					intervalMin = intervalMax = colIndex;
				}
			}

			// Writes the run still open after the loop; lastColumn is non-null because colIndexes
			// is not empty here.
			WriteColumn(writer, intervalMin, intervalMax, lastColumn!);

			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one col element for the zero-based inclusive range min..max, using the settings of
	/// the run's first column.
	/// </summary>
	private void WriteColumn(XWriter writer, int min, int max, ExcelColumn column)
	{
		writer.WriteStartElement("col");

		// In xlsx these min/max indexes start at 1.
		writer.WriteAttribute("min", (min + 1).ToString(CultureInfo.InvariantCulture));
		writer.WriteAttribute("max", (max + 1).ToString(CultureInfo.InvariantCulture));

		// Width is held in 1/256 of a character, so 2560 becomes "10".
		var widthStr = (column.Width / 256d)
			.ToString(CultureInfo.InvariantCulture);
		writer.WriteAttribute("width", widthStr);
		writer.WriteAttribute("customWidth", "1"); // Needs to be always there.

		WriteHiddenOutlineCollapsedIfNeeded(writer, column);

		// Index 0 is the default cell format, so the style attribute is written only for other
		// formats.
		int indexInList = PackageContext.StyleSheet[column.CellFormat];
		if (indexInList > 0)
			writer.WriteAttribute("style", indexInList);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a row element only for rows that carry information, then each of its cells with a
	/// value, and records comment and hyperlink positions in PackageContext for later parts.
	/// </summary>
	private void WriteWorksheetData(XWriter writer)
	{
		writer.WriteStartElement("sheetData");

		int rowCount = this.worksheet.Rows.Count;

		// Impose a row limit if the license evaluation check isn't satisfied.
		if ((this.worksheet.Parent.HashFactorA - this.worksheet.Parent.HashFactorB == 150) ||
			(this.worksheet.Parent.HashFactorC != this.worksheet.Parent.HashFactorA * 47 + this.worksheet.Parent.HashFactorB * 59))
		{
			if (rowCount > 150 && !PackageContext.IsTrialMode)
				rowCount = Math.Min(rowCount, 150);
		}

		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			var row = this.worksheet.Rows[rowIndex];
			var cells = row.AllocatedCells;

			// A row is written when its height, outline, collapsed state or format is not the
			// default, when its hidden state differs from the sheet-wide zeroHeight default, or
			// when its cells cannot be skipped.
			if (!row.IsHeightDefault || row.OutlineLevel > 0 || row.Collapsed || this.preservedPart.ZeroHeight != row.Hidden || row.IsFormatted ||
				!SkipRowCells(cells))
			{
				writer.WriteStartElement("row");

				// Row numbers in the format start at 1, and RowIndexToName converts the zero-based
				// index to that name.
				writer.WriteAttribute("r", ExcelRowCollection.RowIndexToName(rowIndex));

				if (!row.IsHeightDefault)
				{
					// Heights are held in twentieths of a point; 300 becomes "15".
					writer.WriteAttribute("ht", (row.HeightInternal / 20f).ToString(CultureInfo.InvariantCulture));
					if (row.CustomHeightInternal)
						writer.WriteAttribute("customHeight", row.CustomHeightInternal);
				}

				WriteHiddenOutlineCollapsedIfNeeded(writer, row);

				// Setting customFormat makes readers apply the row's style to empty cells of the
				// row; index 0 is the default and is left out.
				if (row.IsFormatted)
				{
					writer.WriteAttribute("customFormat", true);
					var indexInList = PackageContext.StyleSheet[row.CellFormat];
					if (indexInList > 0)
						writer.WriteAttribute("s", indexInList);
				}

				// Every allocated cell is visited, including ones without a value, so comments and
				// hyperlinks on empty cells still get a position recorded.
				foreach (var cell in cells)
				{
					if (cell.HasCommentInternal)
					{
						var comment = cell.Comment!;

						// The first position recorded for a comment object is kept; the comment
						// part later looks up positions by comment.
						if (!PackageContext.CommentsRowColumn.ContainsKey(comment))
							PackageContext.CommentsRowColumn.Add(comment, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));

						var author = comment.Author;
						// Authors are collected once each; the list is cleared after the comment
						// part is written so the next sheet starts empty.
						if (!PackageContext.CommentAuthorList.Contains(author))
							PackageContext.CommentAuthorList.Add(author);
					}

					if (cell.HasHyperlinkInternal)
					{
						var hyperlink = cell.Hyperlink!;

						// WriteHyperlinks writes only hyperlinks found in this map, so a hyperlink
						// on a cell never visited here gets no hyperlink element.
						if (!PackageContext.HyperlinksRowColumn.ContainsKey(hyperlink))
							PackageContext.HyperlinksRowColumn.Add(hyperlink, CellRange.RowColumnToPosition(rowIndex, cell.Column.Index));
					}

					// Cells whose data handler holds nothing produce no c element, even when a
					// comment or hyperlink was recorded for them above.
					if (cell.DataHandler.Get() != null)
						WriteCell(writer, cell);
				}

				// Spreadsheets in the free version cannot exceed 200 rows.
				if (rowIndex > 200 && !SpreadsheetInfo.IsPro && PackageContext.FreeModeSeed > 30)
					return;

				// Progress advances once per row that is written, not once per row index.
				PackageContext.ProgressTracker.TaskCompleted();

				writer.WriteEndElement();
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one c element: reference, style index, value type, phonetics flag, metadata index,
	/// then the formula and the value, in the order the schema requires.
	/// </summary>
	private void WriteCell(XWriter writer, ExcelCell cell)
	{
		object? val;
		object? valInternal;
		string? formula;

		var mergedRange = cell.MergedRange as MergedCellRange;
		if (mergedRange != null)
		{
			// The top-left cell of a merged range carries the range's value and formula.
			if (cell.Row.Index == mergedRange.FirstRowIndex && cell.Column.Index == mergedRange.FirstColumnIndex)
			{
				// Only first cell has its value written.

				val = mergedRange.Value;
				valInternal = mergedRange.ValueInternal;
				formula = mergedRange.Formula;
			}
			else
			{
				// Other cells than first cell don't have their value written.
				// Excel doesn't store the mergedRange value since it expects all other
				// cells to be empty.

				// Skip cells of a merged range that spans whole rows.
				if (mergedRange.Width == 16384)
					return;

				val = null;
				valInternal = null;
				formula = null;
			}
		}
		else
		{
			// If it is not merged, standard behavior is used.
			val = cell.Value;
			valInternal = cell.ValueInternal;
			formula = cell.Formula;
		}

		// In free mode, values beyond the first 5 sheets and 150 rows are periodically replaced with trial text.
		if (SpreadsheetInfo.IsPro == false)
		{
			if (this.worksheet.Index > 4 || cell.Row.Index >= 150)
			{
				if (val != null && --PackageContext.FreeModeSeed <= 0)
				{
					PackageContext.FreeModeSeed = 20;
					val = WriteContext.Trial;
				}
			}
		}

		writer.WriteStartElement("c");
		string position = CellRange.RowColumnToPosition(cell.Row.Index, cell.Column.Index);
		writer.WriteAttribute("r", position);

		// If DateTime cell is formatted with General number format, apply M/D/YY h:mm format so it's not interpreted as number on save.
		CellFormatData? savedCellFormat = null;
		// A DateTime formatted as General would be stored as a bare serial number, so a date
		// format is applied only while the style index is looked up.
		if (cell.ValueType == CellValueType.DateTime && cell.Style.NumberFormat == "General")
		{
			savedCellFormat = cell.CellFormat;
			// Cloning before the change keeps a format shared with other cells untouched; the
			// original is restored right after the lookup, so the cell model is unchanged.
			cell.CellFormat = cell.CellFormat.Clone();
			cell.Style.NumberFormat = "M/D/YY h:mm";
		}

		int indexInList = PackageContext.StyleSheet[cell.CellFormat];
		if (indexInList > 0)
			writer.WriteAttribute("s", indexInList);

		if (savedCellFormat != null)
			cell.CellFormat = savedCellFormat;

		string? strVal = null;
		if (formula != null)
		{
			// For an array-like formula, every cell in its range is remembered so that later text
			// values inside the range are written inline as "str".
			var cellFormula = cell.FormulaInternal;

			if (cellFormula.IsArrayLikeFormula && cellFormula.RangeOfCells != null)
			{
				foreach (var cellFromRange in cellFormula.RangeOfCells)
					this.arrayFormulaCells.Add(cellFromRange);
			}

			// A formula without a calculated result writes no v element and no type, leaving the
			// value for readers to calculate.
			if (!cellFormula.HasResult)
				val = null;
		}

		if (val != null)
		{
			// Membership in arrayFormulaCells only covers cells whose range was registered by a
			// formula cell written earlier.
			this.CreateCellArguments(val, valInternal, this.arrayFormulaCells.Contains(cell), out var typeStr, out strVal);
			if (typeStr != null)
				writer.WriteAttribute("t", typeStr);
		}

		// The phonetics flag is not in the model and is copied from the preserved per-cell map of
		// a loaded file.
		if (this.preservedPart.ShowPhonetics.TryGetValue(cell, out var showPhonetics) && showPhonetics)
			writer.WriteAttribute("ph", true);

		this.WriteCellMetadataIndex(writer, cell);

		// A formula consisting of "=" alone is treated as having no formula.
		if (!string.IsNullOrEmpty(formula) && formula != "=")
			this.WriteFormula(writer, cell);

		if (strVal != null)
			writer.WriteElement("v", strVal);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Picks the t attribute and the v text for a value; typeStr stays null for plain numbers,
	/// because a missing t means a number in the format.
	/// </summary>
	private void CreateCellArguments(object val, object? valInternal, bool isPartOfArrayFormula, out string? typeStr, out string? strVal)
	{
		typeStr = null;

		// GetTypeCode also hands back a normalized val through its out argument, which the cases
		// below cast.
		switch (Utilities.GetTypeCode(val, out val!))
		{
		case TypeCode.Int64:
			{
				long l = (long)val;
				// Longs beyond ±10^15 are written through the string path so all their digits
				// survive as text; 1234567890123456789 becomes a shared string, or "str" inside a
				// formula.
				if (l >= -1000000000000000L && l <= 1000000000000000L)
					strVal = val.ToString()!;
				else
					this.CreateStringCellArguments(val.ToString()!, valInternal, isPartOfArrayFormula, out typeStr, out strVal);
				return;
			}
		// Smaller integer types fit a double exactly and are written with their plain digits.
		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
			{
				strVal = val.ToString()!;
				return;
			}
		case TypeCode.Single:
			{
				var f = (float)val;

				// NaN and infinities have no numeric form in the format and are written as the
				// #NUM! error with type "e".
				if (float.IsNaN(f) || float.IsNegativeInfinity(f) || float.IsPositiveInfinity(f))
				{
					typeStr = "e";
					strVal = "#NUM!";
				}
				else
				{
					strVal = f.ToString("G17", CultureInfo.InvariantCulture);
				}

				return;
			}
		case TypeCode.Double:
			{
				CreateDoubleCellArguments((double)val, out typeStr, out strVal);
				return;
			}
		case TypeCode.Decimal:
			{
				decimal d = (decimal)val;

				// A zero decimal with scale, such as 0.00m, compares equal to 0 and is replaced,
				// so it is written as "0" instead of "0.00".
				if (d == 0)
					d = 0;

				strVal = d.ToString(CultureInfo.InvariantCulture);

				return;
			}
		// Booleans use type "b" with 1 or 0.
		case TypeCode.Boolean:
			{
				typeStr = "b";
				strVal = (bool)val ? "1" : "0";
				return;
			}
		case TypeCode.String:
			{
				this.CreateStringCellArguments((string)val, valInternal, isPartOfArrayFormula, out typeStr, out strVal);
				return;
			}
		case TypeCode.DateTime:
			{
				// Dates become serial numbers in the workbook's 1900 or 1904 date system and are
				// then written like any other double.
				val = Utilities.GetEncodedDateTime((DateTime)val, this.worksheet.Parent.Use1904DateSystem);
				CreateDoubleCellArguments((double)val, out typeStr, out strVal);
				return;
			}
		// DBNull writes neither a value nor a type, so the cell keeps only its reference and
		// style.
		case TypeCode.DBNull:
			{
				strVal = typeStr = null;
				return;
			}
		// Any other type falls back to its ToString text and is stored as a string.
		default:
			{
				this.CreateStringCellArguments(val.ToString()!, valInternal, isPartOfArrayFormula, out typeStr, out strVal);
				return;
			}
		}
	}

	/// <summary>
	/// G17 gives the round-trip form, so 0.1 is written as "0.10000000000000001"; non-finite values
	/// become #NUM! with type "e".
	/// </summary>
	private static void CreateDoubleCellArguments(double d, out string? typeStr, out string? strVal)
	{
		if (double.IsNaN(d) || double.IsNegativeInfinity(d) || double.IsPositiveInfinity(d))
		{
			typeStr = "e";
			strVal = "#NUM!";
		}
		else
		{
			typeStr = null;
			strVal = d.ToString("G17", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A string held by a formula, or lying inside an array formula's range, is written inline with
	/// type "str"; any other string goes into the shared string table and the cell stores its index
	/// with type "s".
	/// </summary>
	private void CreateStringCellArguments(string val, object? valInternal, bool isPartOfArrayFormula, out string? typeStr, out string? strVal)
	{
		if (valInternal is CellFormula || isPartOfArrayFormula)
		{
			typeStr = "str";
			strVal = val;
			return;
		}

		typeStr = "s";

		// Rich text is passed whole so its formatting runs are kept in the shared string entry;
		// plain strings use only their text.
		var richText = valInternal as Spreadsheet.InlineStyles.RichTextString;
		var sharedStringEntry = richText != null ? new SharedStringEntry(richText) : new SharedStringEntry(val);

		// The index returned by the table becomes the v text, for example "0" for the first entry.
		int index = PackageContext.SharedStringTable.GetOrAdd(sharedStringEntry);
		strVal = index.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Decides the cm attribute: a preserved metadata index is reused only when its dynamic flag
	/// still matches whether the cell holds a dynamic array formula.
	/// </summary>
	private void WriteCellMetadataIndex(XWriter writer, ExcelCell cell)
	{
		int? cmIndex = null;

		if (this.preservedPart.CellMetadataIndexes.TryGetValue(cell, out var preservedIndex))
		{
			// Verify that preserved index has correct type before reusing index.
			var metadataProperties = PackageContext.Metadata.GetDynamicArrayProperties(preservedIndex);
			// A dynamic array cell needs a dynamic entry and any other cell a non-dynamic one; a
			// mismatch discards the preserved index.
			if ((cell.FormulaType == FormulaType.DynamicArray && metadataProperties!=null && metadataProperties.Dynamic) ||
				(cell.FormulaType != FormulaType.DynamicArray && metadataProperties!=null && !metadataProperties.Dynamic))
				cmIndex = preservedIndex;
		}

		// A dynamic array cell with no usable preserved index gets the shared dynamic array
		// metadata entry, while other cells are left without one.
		if (cell.FormulaType == FormulaType.DynamicArray && cmIndex == null)
			cmIndex = GetOrAddDynamicArrayCellMetadataIndex();

		writer.WriteAttribute("cm", cmIndex);
	}

	/// <summary>
	/// Writes the f element; the formula text is stored without its leading "=", and ref marks the
	/// range an array or data table formula covers.
	/// </summary>
	private void WriteFormula(XWriter writer, ExcelCell cell)
	{
		var formulaInternal = cell.FormulaInternal;

		// GetFormattedFormula returns text that starts with "=", which Substring(1) removes.
		var f = this.GetFormattedFormula(cell, formulaInternal.Formula).Substring(1);

		writer.WriteStartElement("f");
		// ca="1" marks the formula for recalculation when the file is next calculated; it is left
		// out when the package carries a signature.
		if (!PackageContext.HasSignature)
			writer.WriteAttribute("ca", "1");

		var typeStr = FromFormulaType(formulaInternal.FormulaType);
		if (typeStr != null)
			writer.WriteAttribute("t", typeStr);

		// An array-like formula without a stored range still needs ref, so a single cell B2 gets
		// "B2:B2".
		if (formulaInternal.RangeOfCells != null)
			writer.WriteAttribute("ref", formulaInternal.RangeOfCells.StartPosition + ":" + formulaInternal.RangeOfCells.EndPosition);
		else if (formulaInternal.IsArrayLikeFormula)
			writer.WriteAttribute("ref", cell.GetName(false) + ":" + cell.GetName(false));

		if (f.Length > 0)
		{
			// Leading or trailing whitespace in the formula would otherwise be dropped by XML
			// readers.
			if (char.IsWhiteSpace(f, 0) || char.IsWhiteSpace(f, f.Length - 1))
				writer.WriteAttribute("xml:space", "preserve");
		}

		writer.WriteContent(f);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Maps a formula type to the f element's t attribute; dynamic arrays are written as "array"
	/// and told apart by the cm metadata index, and any type not listed returns null, so no t
	/// attribute is written.
	/// </summary>
	public static string? FromFormulaType(FormulaType formulaType)
	{
		switch (formulaType)
		{
		case FormulaType.Array:
		case FormulaType.DynamicArray:
			return "array";
		case FormulaType.DataTable:
			return "dataTable";
		}

		return null;
	}

	/// <summary>
	/// Creates the package metadata when first needed, then returns the dynamic array entry's index
	/// shifted by one to the 1-based numbering that cm uses.
	/// </summary>
	private int GetOrAddDynamicArrayCellMetadataIndex()
	{
		if (PackageContext.Metadata == null)
			PackageContext.Metadata = new Metadata();

		return PackageContext.Metadata.GetOrAddDynamicArrayFormula() + 1;
	}

	/// <summary>
	/// Returns true when the row's cells add nothing to write: there are none, all slots are null,
	/// or the first or last cell lies inside a merged range that makes the row's cells redundant.
	/// </summary>
	public static bool SkipRowCells(ExcelCellCollection allocatedCells)
	{
		if (allocatedCells.Count == 0)
			return true;

		// If all row cells are empty we can skip writing the row.
		if (SkipRowEmptyCells(allocatedCells))
			return true;

		// If all first cells references to this cell of a merged range than we can exclude this row cells from writing.
		if (SkipMergedCell(allocatedCells[0], allocatedCells, true))
			return true;

		// We only check last cell of row if there are more than 1 cells since it's performance intensive routine.
		// Usually it is sufficient check if first cell is merged and all others are empty.
		if (allocatedCells.Count > 1)
		{
			// The last cell catches a row whose allocated cells start before a full-height merged
			// range but end inside it.
			if (SkipMergedCell(allocatedCells[allocatedCells.Count - 1], allocatedCells, true))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Checks the raw slots so a sparse collection is detected as empty without creating cells.
	/// </summary>
	private static bool SkipRowEmptyCells(ExcelCellCollection allocatedCells)
	{
		foreach (var cell in allocatedCells.DataItems)
		{
			if (cell != null)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Decides whether a cell of a merged range can be skipped; cells in the range's first row are
	/// always kept because the anchor's row holds the value.
	/// </summary>
	private static bool SkipMergedCell(ExcelCell cell, ExcelCellCollection allocatedCells, bool checkOtherCells)
	{
		var mergedRange = cell.MergedRange;

		// If the cell is not in merged range, we can not skip any cells.
		if (mergedRange == null)
			return false;

		// If the cell is the first cell of the merged range, we always write it.
		if (mergedRange.FirstRowIndex == cell.Row.Index)
			return false;

		// If the merge range spans whole rows, then our cell is not first so we can skip it.
		if (mergedRange.Width == 16384)
			return true;

		// If the merge range contains a complete column or more columns and no other cells are empty and range is merged only by columns,
		// we should not write any cell references to the merged range.
		if (mergedRange.Height == 1048576)
		{
			// Only the first call scans the rest of the row; the recursive calls pass false, so
			// recursion goes one level deep.
			if (checkOtherCells)
			{
				int colCount = allocatedCells.Count;
				for (int i = 0; i < colCount; i++)
				{
					// Skip column indexes in [merged start column index, merged end column index] which we're sure are in merged range.
					if (i == mergedRange.FirstColumnIndex)
					{
						// Jumps to the merged range's last column; the loop's increment then
						// resumes right after it, so for a merge over columns C and D the scan
						// checks A, B, then E onward.
						i = mergedRange.LastColumnIndex;
					}
					else
					{
						var currentCell = allocatedCells[i];
						// A non-empty cell outside the merge that cannot itself be skipped means
						// the row still has content to write.
						if (currentCell.DataHandler.Get() != null && !SkipMergedCell(currentCell, allocatedCells, false))
							return false;
					}
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes sheetProtection only for protected sheets; most attributes are written only when they
	/// differ from the format's defaults.
	/// </summary>
	private void WriteSheetProtection(XWriter writer)
	{
		if (!this.worksheet.Protected)
			return;

		writer.WriteStartElement("sheetProtection");

		var protection = this.worksheet.ProtectionSettings;

		// hashed password.

		if (protection.PasswordHash != 0)
		{
			// The legacy hash is written as four hex digits of its low 16 bits, so a hash of 43
			// becomes "002B"; the hash algorithm attributes are written only when no legacy hash
			// exists.
			writer.WriteAttribute("password", ((ushort)protection.PasswordHash).ToString("X4", CultureInfo.InvariantCulture));
		}
		else if (!string.IsNullOrEmpty(protection.AlgorithmName))
		{
			writer.WriteAttribute("algorithmName", protection.AlgorithmName);
			writer.WriteAttribute("hashValue", protection.HashValue);
			writer.WriteAttribute("saltValue", protection.SaltValue);
			writer.WriteAttribute("spinCount", protection.SpinCount);
		}

		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("sheet", "1");
		if (!protection.AllowEditingObjects)
			writer.WriteAttribute("objects", "1");
		if (this.worksheet.Type == SheetType.Worksheet && !protection.AllowEditingScenarios)
			writer.WriteAttribute("scenarios", "1");
		// In the format a value of 1 means the action is blocked, so an Allow* property that is
		// true is written as "0"; for example, AllowFormattingCells gives formatCells="0".
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowFormattingCells)
			writer.WriteAttribute("formatCells", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowFormattingColumns)
			writer.WriteAttribute("formatColumns", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowFormattingRows)
			writer.WriteAttribute("formatRows", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowInsertingColumns)
			writer.WriteAttribute("insertColumns", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowInsertingRows)
			writer.WriteAttribute("insertRows", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowInsertingHyperlinks)
			writer.WriteAttribute("insertHyperlinks", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowDeletingColumns)
			writer.WriteAttribute("deleteColumns", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowDeletingRows)
			writer.WriteAttribute("deleteRows", "0");
		if (this.worksheet.Type == SheetType.Worksheet && !protection.AllowSelectingLockedCells)
			writer.WriteAttribute("selectLockedCells", "1");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowSorting)
			writer.WriteAttribute("sort", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowUsingAutoFilter)
			writer.WriteAttribute("autoFilter", "0");
		if (this.worksheet.Type == SheetType.Worksheet && protection.AllowUsingPivotTableReports)
			writer.WriteAttribute("pivotTables", "0");
		if (this.worksheet.Type == SheetType.Worksheet && !protection.AllowSelectingUnlockedCells)
			writer.WriteAttribute("selectUnlockedCells", "1");

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes each protected range with its password hash in legacy or algorithm form, followed by
	/// the cells it covers, its name and its security descriptor.
	/// </summary>
	private void WriteProtectedRanges(XWriter writer)
	{
		if (!this.worksheet.HasProtectedRanges)
			return;

		writer.WriteStartElement("protectedRanges");
		foreach (var protectedRange in this.worksheet.ProtectedRanges)
		{
			writer.WriteStartElement("protectedRange");

			// hashed password

			if (protectedRange.PasswordHash != 0)
			{
				writer.WriteAttribute("password", ((ushort)protectedRange.PasswordHash).ToString("X4", CultureInfo.InvariantCulture));
			}
			else if (!string.IsNullOrEmpty(protectedRange.AlgorithmName))
			{
				writer.WriteAttribute("algorithmName", protectedRange.AlgorithmName);
				writer.WriteAttribute("hashValue", protectedRange.HashValue);
				writer.WriteAttribute("saltValue", protectedRange.SaltValue);
				writer.WriteAttribute("spinCount", protectedRange.SpinCount);
			}

			writer.WriteAttribute("sqref", protectedRange.RefersToCells);
			writer.WriteAttribute("name", protectedRange.Title);
			writer.WriteAttribute("securityDescriptor", protectedRange.Permissions);

			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes mergeCells with a count and one reference per merged range.
	/// </summary>
	private void WriteMergedRanges(XWriter writer)
	{
		var mergedRanges = this.worksheet.MergedRanges.Values;
		if (mergedRanges.Count > 0)
		{
			writer.WriteStartElement("mergeCells");
			writer.WriteAttribute("count", mergedRanges.Count);

			foreach (var mergedRange in mergedRanges)
			{
				var mergedRangeStr = (mergedRange.Width > 1 || mergedRange.Height > 1)
					? mergedRange.StartPosition + ":" + mergedRange.EndPosition
					: mergedRange.StartPosition; // Single cell merged range should be written without ':'.

				writer.WriteStartElement("mergeCell");
				writer.WriteAttribute("ref", mergedRangeStr);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes the collection-level attributes and then one dataValidation element for each
	/// validation that covers at least one cell range.
	/// </summary>
	private void WriteDataValidations(XWriter writer)
	{
		if (!this.worksheet.HasDataValidations)
			return;

		var collection = this.worksheet.DataValidations;

		writer.WriteStartElement("dataValidations");

		writer.WriteAttribute("count", collection.Count);

		if (collection.DisablePrompts)
			writer.WriteAttribute("disablePrompts", Utilities.BoolToNumberString(collection.DisablePrompts));
		if (collection.XWindow.HasValue)
			writer.WriteAttribute("xWindow", collection.XWindow.Value.ToString(CultureInfo.InvariantCulture));
		if (collection.YWindow.HasValue)
			writer.WriteAttribute("yWindow", collection.YWindow.Value.ToString(CultureInfo.InvariantCulture));

		foreach (var dv in collection)
		{
			if (dv.CellRanges.Count > 0)
				this.WriteDataValidation(writer, dv);
		}

		writer.WriteEndElement(); // End of dataValidations.
	}

	/// <summary>
	/// Writes one validation; attributes equal to the format's defaults are left out, as are the
	/// operator and second formula for types that do not use them.
	/// </summary>
	private void WriteDataValidation(XWriter writer, DataValidation dataValidation)
	{
		writer.WriteStartElement("dataValidation");

		if (dataValidation.Type != DataValidationType.AnyValue)
			writer.WriteAttribute("type", DataValidationParser.DataValidationTypeParser.ToString(dataValidation.Type));
		if (dataValidation.ErrorStyle != DataValidationErrorStyle.Stop)
			writer.WriteAttribute("errorStyle", DataValidationParser.DataValidationErrorStyleParser.ToString(dataValidation.ErrorStyle));
		// AnyValue, List and Custom validations have no comparison, so the operator is written
		// only for the other types.
		if (dataValidation.Operator != DataValidationOperator.Between &&
			dataValidation.Type != DataValidationType.AnyValue &&
			dataValidation.Type != DataValidationType.List &&
			dataValidation.Type != DataValidationType.Custom)
		{
			writer.WriteAttribute("operator", DataValidationParser.DataValidationOperatorParser.ToString(dataValidation.Operator));
		}
		if (dataValidation.ImeMode != DataValidationImeMode.NoControl)
			writer.WriteAttribute("imeMode", DataValidationParser.DataValidationImeModeParser.ToString(dataValidation.ImeMode));
		if (dataValidation.IgnoreBlank && dataValidation.Type != DataValidationType.AnyValue)
			writer.WriteAttribute("allowBlank", Utilities.BoolToNumberString(dataValidation.IgnoreBlank));
		// The format's showDropDown value 1 hides the dropdown, so the attribute is written only
		// for list validations whose in-cell dropdown is turned off.
		if (!dataValidation.InCellDropdown && dataValidation.Type == DataValidationType.List)
			writer.WriteAttribute("showDropDown", Utilities.BoolToNumberString(!dataValidation.InCellDropdown));
		if (dataValidation.ShowInputMessage)
			writer.WriteAttribute("showInputMessage", Utilities.BoolToNumberString(dataValidation.ShowInputMessage));
		if (dataValidation.ShowErrorAlert)
			writer.WriteAttribute("showErrorMessage", Utilities.BoolToNumberString(dataValidation.ShowErrorAlert));
		if (!string.IsNullOrEmpty(dataValidation.ErrorTitle))
			writer.WriteAttribute("errorTitle", XlsxStringConvert.Encode(dataValidation.ErrorTitle));
		if (!string.IsNullOrEmpty(dataValidation.ErrorMessage))
			writer.WriteAttribute("error", XlsxStringConvert.Encode(dataValidation.ErrorMessage));
		if (!string.IsNullOrEmpty(dataValidation.InputMessageTitle))
			writer.WriteAttribute("promptTitle", XlsxStringConvert.Encode(dataValidation.InputMessageTitle));
		if (!string.IsNullOrEmpty(dataValidation.InputMessage))
			writer.WriteAttribute("prompt", XlsxStringConvert.Encode(dataValidation.InputMessage));

		writer.WriteAttribute("sqref", DataValidationParser.WriteCellRanges(dataValidation.CellRanges));

		if (dataValidation.Formula1 != null && dataValidation.Type != DataValidationType.AnyValue)
		{
			bool hasComma = false;
			if (dataValidation.Type == DataValidationType.List)
			{
				// A list given as a collection is checked item by item for commas; a string
				// Formula1 is not scanned, because it is a formula or reference rather than a list
				// of items.
				if (dataValidation.Formula1 is System.Collections.IEnumerable list && !(dataValidation.Formula1 is string))
				{
					foreach (var item in list)
					{
						if (item?.ToString().Contains(",") == true)
						{
							hasComma = true;
							break;
						}
					}
				}
			}

			if (hasComma)
			{
				// Needed since Excel doesn't support comma in data validation list (even if data validation list is enclosed in double-quotes).

				writer.WriteStartElement("mc:AlternateContent");
				writer.WriteNamespace("x12ac", "http://schemas.microsoft.com/office/spreadsheetml/2011/1/ac");
				writer.WriteNamespace("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");

				writer.WriteStartElement("mc:Choice");
				writer.WriteAttribute("Requires", "x12ac");
				writer.WriteStartElement("x12ac:list");
				writer.WriteContent(XlsxStringConvert.Encode(DataValidationParser.WriteListFormula((System.Collections.IEnumerable)dataValidation.Formula1)));
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteStartElement("mc:Fallback");
				writer.WriteStartElement("formula1");
				writer.WriteContent(XlsxStringConvert.Encode(DataValidationParser.WriteFormula(dataValidation.Formula1, dataValidation.Type, this.worksheet.Parent.Use1904DateSystem)));
				writer.WriteEndElement();
				writer.WriteEndElement();

				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("formula1");
				writer.WriteContent(XlsxStringConvert.Encode(DataValidationParser.WriteFormula(dataValidation.Formula1, dataValidation.Type, this.worksheet.Parent.Use1904DateSystem)));
				writer.WriteEndElement();
			}
		}

		// formula2 is the upper bound of a between or not-between comparison and is not written in
		// any other case.
		if (dataValidation.Formula2 != null && dataValidation.Type != DataValidationType.AnyValue && dataValidation.Type != DataValidationType.List && dataValidation.Type != DataValidationType.Custom &&
			(dataValidation.Operator == DataValidationOperator.Between || dataValidation.Operator == DataValidationOperator.NotBetween))
		{
			writer.WriteStartElement("formula2");
			writer.WriteContent(XlsxStringConvert.Encode(DataValidationParser.WriteFormula(dataValidation.Formula2, dataValidation.Type, this.worksheet.Parent.Use1904DateSystem)));
			writer.WriteEndElement();
		}

		writer.WriteEndElement(); // End of dataValidation.
	}

	/// <summary>
	/// Writes a hyperlink for each sheet hyperlink recorded by WriteWorksheetData, so this must run
	/// after cell writing; the hyperlinks element opens only when the first such link is found.
	/// </summary>
	private void WriteHyperlinks(XWriter writer)
	{
		var hyperlinks = this.worksheet.Hyperlinks;

		bool firstDone = false;

		foreach (var hyperlink in hyperlinks)
		{
			if (PackageContext.HyperlinksRowColumn.ContainsKey(hyperlink))
			{
				var position = PackageContext.HyperlinksRowColumn[hyperlink];

				if (firstDone == false)
				{
					firstDone = true;
					writer.WriteStartElement("hyperlinks");
				}

				writer.WriteStartElement("hyperlink");

				// A hyperlink on a merged cell covers the whole merged range, for example "A1:C3"
				// instead of "A1".
				var mergedRange = this.worksheet.Cells[position].MergedRange;
				var mergedRangeStr = (mergedRange == null) ? position : mergedRange.StartPosition + ":" + mergedRange.EndPosition;
				writer.WriteAttribute("ref", mergedRangeStr);

				this.WriteHyperlinkAttributes(writer, hyperlink, false);

				writer.WriteEndElement();
			}
		}

		if (firstDone == true)
			writer.WriteEndElement();
	}

	/// <summary>
	/// Internal links on cells are written as a location attribute; external links and any drawing
	/// link go through a relationship whose r:id is written instead.
	/// </summary>
	private void WriteHyperlinkAttributes(XWriter writer, SpreadsheetHyperlink hyperlink, bool isForDrawing)
	{
		if (!hyperlink.IsExternal && !isForDrawing)
			writer.WriteAttribute("location", hyperlink.Location);
		else if (isForDrawing)
			writer.WriteAttribute("r:id", this.Relationships!.GetOrAdd(OpenXmlTransitionalPartTypes.Hyperlink.SourceRelationship,
				(hyperlink.IsExternal) ? hyperlink.Location : "#" + hyperlink.Location, hyperlink.IsExternal));
		else
			writer.WriteAttribute("r:id", this.Relationships!.GetOrAdd(OpenXmlTransitionalPartTypes.Hyperlink.SourceRelationship, hyperlink.Location, true));

		if (!string.IsNullOrEmpty(hyperlink.ToolTip))
			writer.WriteAttribute("tooltip", hyperlink.ToolTip);
	}

	/// <summary>
	/// printOptions is written only when at least one of its four flags is set.
	/// </summary>
	private void WritePrintOptions(XWriter writer)
	{
		var printOptions = this.worksheet.PrintOptions;

		if (printOptions.VerticalCentered ||
			printOptions.HorizontalCentered ||
			printOptions.PrintGridlines ||
			printOptions.PrintHeadings)
		{
			writer.WriteStartElement("printOptions");

			if (printOptions.HorizontalCentered) // Add Horizontal Centering.
				writer.WriteAttribute("horizontalCentered", "1");

			if (printOptions.VerticalCentered) // Add Vertical Centering.
				writer.WriteAttribute("verticalCentered", "1");

			if (printOptions.PrintHeadings) // Print headings as well.
				writer.WriteAttribute("headings", "1");

			if (printOptions.PrintGridlines) // Write gridlines.
				writer.WriteAttribute("gridLines", "1");

			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// All six margins are always written, formatted with G17 in the invariant culture.
	/// </summary>
	private void WritePageMargins(XWriter writer)
	{
		var printOptions = this.worksheet.PrintOptions;

		writer.WriteStartElement("pageMargins");
		writer.WriteAttribute("left", printOptions.LeftMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteAttribute("right", printOptions.RightMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteAttribute("top", printOptions.TopMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteAttribute("bottom", printOptions.BottomMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteAttribute("header", printOptions.HeaderMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteAttribute("footer", printOptions.FooterMargin.ToString("G17", CultureInfo.InvariantCulture));
		writer.WriteEndElement();
	}

	/// <summary>
	/// pageSetup is always written; options limited to worksheets are gated on SheetType.
	/// </summary>
	private void WritePageSetup(XWriter writer)
	{
		var printOptions = this.worksheet.PrintOptions;

		writer.WriteStartElement("pageSetup");

		if (printOptions.PrintBlackWhite)
			writer.WriteAttribute("blackAndWhite", "1");
		if (printOptions.DraftQuality)
			writer.WriteAttribute("draft", "1");
		if (printOptions.UseStartPageNumber)
			writer.WriteAttribute("useFirstPageNumber", "1");

		writer.WriteAttribute("orientation", printOptions.Portrait ? "portrait" : "landscape");

		if (this.worksheet.Type == SheetType.Worksheet && printOptions.PrintCellNotes)
		{
			if (printOptions.PrintNotesSheetEnd)
				writer.WriteAttribute("cellComments", "atEnd");
			else
				writer.WriteAttribute("cellComments", "asDisplayed");
		}
		if (this.worksheet.Type == SheetType.Worksheet && printOptions.PrintPagesInRows)
			writer.WriteAttribute("pageOrder", "overThenDown");
		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("scale", printOptions.AutomaticPageBreakScalingFactor);
		// A paper size that was never set is written as the type's default value.
		writer.WriteAttribute("paperSize", printOptions.paperSize.GetValueOrDefault().ToString(CultureInfo.InvariantCulture));
		if (printOptions.startPageNumber != null)
			writer.WriteAttribute("firstPageNumber", printOptions.StartPageNumber);

		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("fitToWidth", printOptions.FitWorksheetWidthToPages);
		if (this.worksheet.Type == SheetType.Worksheet)
			writer.WriteAttribute("fitToHeight", printOptions.FitWorksheetHeightToPages);

		writer.WriteAttribute("horizontalDpi", printOptions.PrintResolution);
		writer.WriteAttribute("verticalDpi", printOptions.VerticalPrintResolution);
		writer.WriteAttribute("copies", printOptions.NumberOfCopies);

		// Stored printer settings go into a separate part that the r:id relationship points to.
		if (printOptions.devMode != null)
			writer.WriteAttribute("r:id", this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.PrinterSettings.SourceRelationship,
				this.PackageContext.GetRelativePrinterSettingsPartPath(this.PartPath, printOptions.devMode), isExternalTarget: false));

		writer.WriteEndElement();
	}

	/// <summary>
	/// Header and footer texts follow the schema order: default (odd) pages, then even pages, then
	/// the first page; an empty page section writes nothing.
	/// </summary>
	private void WriteHeaderFooter(XWriter writer)
	{
		if (this.worksheet.HasHeadersFooters)
		{
			var headerFooter = this.worksheet.HeadersFooters;

			writer.WriteStartElement("headerFooter");

			if (!headerFooter.AlignWithMargins)
				writer.WriteAttribute("alignWithMargins", "0");
			if (!headerFooter.ScaleWithDoc)
				writer.WriteAttribute("scaleWithDoc", "0");
			if (headerFooter.HasFirstPage)
				writer.WriteAttribute("differentFirst", "1");
			if (headerFooter.HasEvenPage)
				writer.WriteAttribute("differentOddEven", "1");

			if (headerFooter.HasDefaultPage && !headerFooter.DefaultPage.IsEmpty)
			{
				var defaultPage = headerFooter.DefaultPage;
				if (defaultPage.HasHeader) writer.WriteElement("oddHeader", defaultPage.Header.GetContent());
				if (defaultPage.HasFooter) writer.WriteElement("oddFooter", defaultPage.Footer.GetContent());
			}

			if (headerFooter.HasEvenPage && !headerFooter.EvenPage.IsEmpty)
			{
				var evenPage = headerFooter.EvenPage;
				if (evenPage.HasHeader) writer.WriteElement("evenHeader", evenPage.Header.GetContent());
				if (evenPage.HasFooter) writer.WriteElement("evenFooter", evenPage.Footer.GetContent());
			}

			if (headerFooter.HasFirstPage && !headerFooter.FirstPage.IsEmpty)
			{
				var firstPage = headerFooter.FirstPage;
				if (firstPage.HasHeader) writer.WriteElement("firstHeader", firstPage.Header.GetContent());
				if (firstPage.HasFooter) writer.WriteElement("firstFooter", firstPage.Footer.GetContent());
			}

			writer.WriteEndElement();
		}
	}

	private void WriteWorksheetPageBreaks(XWriter writer)
	{
		WritePageBreaks(writer, this.worksheet.HorizontalPageBreaks, "rowBreaks");
		WritePageBreaks(writer, this.worksheet.VerticalPageBreaks, "colBreaks");
	}

	/// <summary>
	/// Writes rowBreaks or colBreaks; every break is marked manual, so count and manualBreakCount
	/// are the same.
	/// </summary>
	private static void WritePageBreaks(XWriter writer, PageBreakCollection pageBreaks, string pageBreakType)
	{
		int count = pageBreaks.Count;

		if (count > 0)
		{
			writer.WriteStartElement(pageBreakType);

			writer.WriteAttribute("count", count);
			writer.WriteAttribute("manualBreakCount", count);

			foreach (PageBreak pageBreak in pageBreaks)
			{
				writer.WriteStartElement("brk");

				writer.WriteAttribute("id", pageBreak.BreakIndex);
				writer.WriteAttribute("min", pageBreak.FirstLimit);
				writer.WriteAttribute("max", pageBreak.LastLimit);
				writer.WriteAttribute("man", "1");

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}

	private void WriteIgnoredErrors(XWriter writer)
	{
		if (this.worksheet.IgnoredErrors.Count > 0)
		{
			writer.WriteStartElement("ignoredErrors");

			foreach (var cellError in this.worksheet.IgnoredErrors)
			{
				writer.WriteStartElement("ignoredError");
				writer.WriteAttribute("sqref", cellError.AppliesTo);
				WriteIgnoredErrorTypes(writer, cellError.ErrorTypes);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Each flag set in the error type mask writes its own attribute, so one entry can ignore
	/// several error kinds.
	/// </summary>
	private static void WriteIgnoredErrorTypes(XWriter writer, IgnoredErrorTypes errorTypes)
	{
		if ((errorTypes & IgnoredErrorTypes.EvaluationError) != 0)
			writer.WriteAttribute("evalError", true);
		if ((errorTypes & IgnoredErrorTypes.TwoDigitTextYear) != 0)
			writer.WriteAttribute("twoDigitTextYear", true);
		if ((errorTypes & IgnoredErrorTypes.NumberStoredAsText) != 0)
			writer.WriteAttribute("numberStoredAsText", true);
		if ((errorTypes & IgnoredErrorTypes.Formula) != 0)
			writer.WriteAttribute("formula", true);
		if ((errorTypes & IgnoredErrorTypes.FormulaRange) != 0)
			writer.WriteAttribute("formulaRange", true);
		if ((errorTypes & IgnoredErrorTypes.UnlockedFormula) != 0)
			writer.WriteAttribute("unlockedFormula", true);
		if ((errorTypes & IgnoredErrorTypes.EmptyCellReference) != 0)
			writer.WriteAttribute("emptyCellReference", true);
		if ((errorTypes & IgnoredErrorTypes.ListDataValidation) != 0)
			writer.WriteAttribute("listDataValidation", true);
		if ((errorTypes & IgnoredErrorTypes.CalculatedColumn) != 0)
			writer.WriteAttribute("calculatedColumn", true);
	}

	/// <summary>
	/// The drawing writer returns null when the sheet has nothing to draw; otherwise the drawing is
	/// linked by a relationship.
	/// </summary>
	private void WriteDrawing(XWriter writer)
	{
		var filename = DrawingWriter.Write(this.PackageContext, this.worksheet);
		if (filename != null)
		{
			var rid = this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.Drawings.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, filename), isExternalTarget: false);
			writer.WriteElement("drawing", "r:id", rid);
		}
	}

	/// <summary>
	/// Writes the legacy drawing reference, then the comment and threaded comment parts, which are
	/// linked by relationships only and add no element here.
	/// </summary>
	private void WriteLegacyDrawing(XWriter writer)
	{
		var vmlName = VmlDrawingWriter.WriteLegacyDrawing(this.PackageContext, this.worksheet);
		if (vmlName != null)
		{
			var rid = this.Relationships!.GetOrAdd(OpenXmlTransitionalPartTypes.VmlDrawing.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, vmlName), isExternalTarget: false);
			writer.WriteElement("legacyDrawing", "r:id", rid);
		}

		var commentsName = CommentWriter.Write(this.PackageContext, this.worksheet);
		if (commentsName != null)
		{
			// The comment part consumed the authors collected for this sheet, so clearing the list
			// keeps them out of the next sheet's comments.
			this.PackageContext.CommentAuthorList.Clear();

			this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.Comments.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, commentsName), isExternalTarget: false);
		}

		var threadedCommentsName = ThreadedCommentWriter.Write(this.PackageContext, this.worksheet);
		if (threadedCommentsName != null)
		{
			this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.ThreadedComments.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, threadedCommentsName), isExternalTarget: false);
		}
	}

	/// <summary>
	/// Header and footer pictures use their own drawing part, referenced from legacyDrawingHF.
	/// </summary>
	private void WriteLegacyDrawingHF(XWriter writer)
	{
		var vmlName = VmlDrawingWriter.WriteLegacyDrawingHF(this.PackageContext, this.worksheet);
		if (vmlName != null)
		{
			var rid = this.Relationships!.GetOrAdd(OpenXmlTransitionalPartTypes.VmlDrawing.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, vmlName), isExternalTarget: false);
			writer.WriteElement("legacyDrawingHF", "r:id", rid);
		}
	}

	/// <summary>
	/// The background image is stored as an image part and linked by relationship.
	/// </summary>
	private void WriteBackgroundPicture(XWriter writer)
	{
		if (this.worksheet.BackgroundPictureStream != null)
		{
			var rid = this.Relationships!.GetOrAdd(
				OpenXmlTransitionalPartTypes.Image.SourceRelationship,
				this.PackageContext.GetRelativeImagePartPath(this.PartPath!, this.worksheet.BackgroundPictureImageSource!),
				isExternalTarget: false);
			writer.WriteElement("picture", "r:id", rid);
		}
	}

	/// <summary>
	/// Scenarios are not in the model and are copied raw from the loaded file at their schema
	/// position.
	/// </summary>
	private void WritePreservedScenarios(XWriter writer)
	{
		if (this.preservedPart != null && !string.IsNullOrEmpty(this.preservedPart.Worksheet["scenarios"]))
			writer.WriteRaw(this.preservedPart.Worksheet["scenarios"]!);
	}

	private void WritePreservedOleObjects(XWriter writer)
	{
		if (this.preservedPart != null && !string.IsNullOrEmpty(this.preservedPart.Worksheet["oleObjects"]))
			writer.WriteRaw(this.preservedPart.Worksheet["oleObjects"]!);
	}

	/// <summary>
	/// Preserved controls hold only the inner XML, so the controls wrapper is written here.
	/// </summary>
	private void WritePreservedControls(XWriter writer)
	{
		if (this.preservedPart != null && !string.IsNullOrEmpty(this.preservedPart.Controls))
		{
			writer.WriteStartElement("controls");
			writer.WriteRaw(this.preservedPart.Controls!);
			writer.WriteEndElement();
		}
	}

	private void WritePreservedAlternateContent(XWriter writer)
	{
		if (this.preservedPart != null && !string.IsNullOrEmpty(this.preservedPart.Worksheet["AlternateContent"]))
			writer.WriteRaw(this.preservedPart.Worksheet["AlternateContent"]!);
	}

	/// <summary>
	/// The count covers generated tables and preserved table part elements; each new table is
	/// written to its own part and referenced by relationship id.
	/// </summary>
	private void WriteTableParts(XWriter writer)
	{
		if (this.worksheet.Tables.Count == 0 && this.preservedPart.Tables.Count == 0)
			return;

		writer.WriteStartElement("tableParts");
		writer.WriteAttribute("count", this.worksheet.Tables.Count + this.preservedPart.Tables.Count);

		foreach (var table in this.worksheet.Tables)
		{
			var name = TableWriter.Write(this.PackageContext, table);
			if (name != null)
			{
				var rid = this.Relationships!.GetOrAdd(SpreadsheetTransitionalPartTypes.Table.SourceRelationship, PackagePathHelper.GetRelativePath(this.PartPath, name), isExternalTarget: false);
				this.WriteTablePart(writer, table, rid);
			}
		}

		// Preserved entries are complete tablePart elements and are written raw.
		foreach (var preservedTablePart in this.preservedPart.Tables)
			writer.WriteRaw(preservedTablePart);

		writer.WriteEndElement();
	}

	private void WriteTablePart(XWriter writer, Table table, string rid)
	{
		writer.WriteStartElement("tablePart");
		writer.WriteAttribute("r:id", rid);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns the formula unchanged unless it refers to another file or uses a prefixed function;
	/// only then is it parsed and written again through the package's reference write context.
	/// </summary>
	private string GetFormattedFormula(ExcelCell cell, string formula)
	{
		// The context is created once and retargeted to each cell, so relative references are
		// resolved against the cell being written.
		if (this.expressionContext == null)
			this.expressionContext = new SpreadsheetExpressionContext(cell) { ExcelReferenceWriteContext = this.PackageContext.ExcelReferenceWriteContext };
		else
			this.expressionContext.CallerCell = this.expressionContext.SourceCell = cell;

		Expression? expression;
		try
		{
			expression = this.expressionContext.Parser.Parse(formula, this.expressionContext);
		}
		catch
		{
			expression = null;
		}

		// A formula that needs no rewriting keeps its original text, leading "=" included.
		if (!this.PackageContext.ExpressionContainsExternalReferencesToAnotherFile(expression) &&
			!WriteContext.ExpressionContainsFunctionExpressionWithPrefix(expression))
		{
			return formula;
		}

		return "=" + expression!.ToString(true, this.expressionContext);
	}

	/// <summary>
	/// Shared by rows and columns, which have the same outline, collapsed and hidden settings; each
	/// attribute is written only when it differs from its default.
	/// </summary>
	private static void WriteHiddenOutlineCollapsedIfNeeded(XWriter writer, ExcelColumnRowBase item)
	{
		if (item.OutlineLevel > 0)
			writer.WriteAttribute("outlineLevel", item.OutlineLevel);

		if (item.Collapsed)
			writer.WriteAttribute("collapsed", "1");

		if (item.Hidden)
			writer.WriteAttribute("hidden", "1");
	}
}
