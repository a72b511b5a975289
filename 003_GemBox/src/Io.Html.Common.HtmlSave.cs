/*
 * Turns a workbook, or one cell range of it, into HTML markup through an XmlWriter2. Subclasses
 * drive the whole document and call the shared helpers here to write a tab-strip page, a frameset
 * page with its script, or a table for a range. A range becomes a table: columns are grouped by
 * width, hidden rows and columns are skipped, and each cell carries CSS, merge spans, pictures,
 * comments, annotations and hyperlinks registered earlier through AddComment and
 * AddHyperlinkLocation. Without a license, the constructor decides once whether output past the
 * limits (more than five sheets, or more than 150 rows) stops or continues in trial mode. That
 * decision, kept in isLimitedMode, later controls which rows are written and which cell texts are
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Globalization;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.NumberFormatParser;

/// <summary>
/// Subclasses implement the abstract Write* members and GenerateName. The protected helpers write
/// to whichever XmlWriter2 the caller passes, which need not be Writer.
/// </summary>
internal abstract class HtmlExporter
{
	/// <summary>
	/// Label ids that WriteHtmlStartDocument writes raw, in array order, after the per-sheet script
	/// lines; each entry is one fixed piece of the frameset script, so the order must be kept.
	/// </summary>
	private static readonly int[] FramesetScriptLabels =
	{
		-535501371, -535501669, -535501664, -535501722, -535500888, -535501107, -535501215, -535500505,
		-535500657, -535500725, -535499787, -535500143, -535500237, -535499349, -535499475, -535499602,
		-535499650, -535499089, -535499182, -535498556, -535498734, -535498649, -535497740, -535498059,
		-535498003, -535498231, -535497231, -535497556, -535497625, -535496881, -535497070, -535496976,
		-535496977, -535497195, -535497103, -535496208, -535496446, -535496538, -535496681, -535496661,
		-535496606, -535495746, -535495772, -535495910, -535495822, -535495363, -535495500, -535495606,
		-535494721, -535494837, -535494926, -535495139, -535495164,
	};

	protected readonly HtmlSaveOptions SaveOptions;

	protected readonly ExcelFile Workbook;

	/// <summary>
	/// FilesDirectoryName is the name used in references from the HTML, and FilesDirectory is the
	/// path on disk. Both come from the options, or the constructor derives them from the output
	/// file name.
	/// </summary>
	protected readonly string FilesDirectoryName;
	protected readonly string FilesDirectory;
	protected readonly string FilePath;
	protected readonly XmlWriter2 Writer;

	/// <summary>
	/// True only when the options ask for embedding and the output is not MHTML. Together with
	/// FilesDirectory, it decides whether pictures are collected at all.
	/// </summary>
	protected readonly bool EmbedImages;
	/// <summary>
	/// Null until the free-version decision is made, and it stays null when licensed or under the
	/// limits. False means stop: rows from index 150 on are dropped and over-limit cell text is
	/// cleared. True means trial mode: over-limit cell text is replaced now and then.
	/// </summary>
	private bool? isLimitedMode;
	/// <summary>
	/// Countdown used in trial mode by FormatCellString. LimitRangeToVisibleArea seeds it with a
	/// random value from 2 to 9, and each replacement resets it to 20.
	/// </summary>
	private int maxAdditionalRowOrCellModificationsCounter;
	private NumberFormatFactory numberFormatFactory;

	public abstract void WriteResources();
	public abstract void WriteDocumentHeader();
	public abstract void WriteDocumentFooter();
	public abstract void WriteHeader(string outputFilePath);
	public abstract void WriteDocument();
	public abstract void WriteNamedDocument();
	public abstract void WriteRange(CellRange cra);
	public abstract void WriteWorksheet(int sheetIndex, string activeSheet);
	public abstract string GenerateName();

	protected readonly IDictionary<Stream, ImageResource> ImageResources = new Dictionary<Stream, ImageResource>();
	protected readonly IDictionary<ExcelCell, IList<string>> CellAnnotations = new Dictionary<ExcelCell, IList<string>>();
	protected readonly IDictionary<SpreadsheetHyperlink, string> HyperlinkTargets = new Dictionary<SpreadsheetHyperlink, string>();

	public HtmlExporter(HtmlSaveOptions options, XmlWriter2 writer, string htmlOutputFilePath, ExcelFile ef)
	{
		this.SaveOptions = options;
		this.Writer = writer;
		this.FilePath = htmlOutputFilePath;
		this.Workbook = ef;
		// One formatter is shared by all cells, built with the workbook's 1904 date-system flag so
		// date serials format consistently.
		this.numberFormatFactory = new NumberFormatFactory(this.Workbook.Use1904DateSystem, false);

		this.FilesDirectory = options.FilesDirectoryPath;
		this.FilesDirectoryName = options.FilesDirectorySrcPath;
		// MHTML carries its images as parts of the package, so embedding is switched off for it
		// here.
		this.EmbedImages = options.EmbedImages && options.HtmlType != HtmlType.Mhtml;

		// The files directory is derived only when the options give none and an output path
		// exists. For an output file "Book.html", the name is formatted from "Book" and placed in
		// the same folder as the file.
		if (string.IsNullOrEmpty(this.FilesDirectory) &&
			!string.IsNullOrEmpty(this.FilePath))
		{
			string filesDirectoryName =
				string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502919), Path.GetFileNameWithoutExtension(htmlOutputFilePath));
			this.FilesDirectory = Path.Combine(Path.GetDirectoryName(htmlOutputFilePath), filesDirectoryName);
			this.FilesDirectoryName = filesDirectoryName;
		}

		// The check is skipped only when licensed and the workbook's limit checksum matches.
		// Otherwise the decision is taken only for large output. For ActiveSheet, that means an
		// active sheet with more than 150 rows and an index below 5. For EntireFile, it means more
		// than five sheets or any sheet over 150 rows; for example, three sheets where one has 200
		// rows.
		if (!SpreadsheetInfo.IsLicensed ||
			ef.LimitChecksum != ef.LimitKey * 47 + ef.LimitOffset * 59)
			if ((this.SaveOptions.SelectionType == SelectionType.ActiveSheet && ef.Worksheets.ActiveWorksheet != null && ef.Worksheets.ActiveWorksheet.Rows.Count > 150 && ef.Worksheets.ActiveWorksheet.Index < 5) ||
				(this.SaveOptions.SelectionType == SelectionType.EntireFile && (ef.Worksheets.Count > 5 || AnyWorksheetLimitsExceeded(ef.Worksheets))))
			{
				this.CheckLimitReachedActionForFreeVersion(ef);
			}
	}

	public HtmlSaveOptions GetOptions()
	{
		return SaveOptions;
	}

	public ExcelFile GetWorkbook()
	{
		return Workbook;
	}

	/// <summary>
	/// Several comments per cell are kept in call order. A missing or null list is replaced by a
	/// new one before adding.
	/// </summary>
	public void AddComment(ExcelCell cell, string comment)
	{
		IList<string> comments = null;
		if (!this.CellAnnotations.TryGetValue(cell, out comments) || comments == null)
			this.CellAnnotations[cell] = comments = new List<string>();
		comments.Add(comment);
	}

	public void AddHyperlinkLocation(SpreadsheetHyperlink hyperlink, string location)
	{
		// A later call for the same hyperlink overwrites the earlier location.
		this.HyperlinkTargets[hyperlink] = location;
	}

	/// <summary>
	/// Writes a root, a head with a meta element and raw script pieces that embed the output file
	/// name, then a body holding a one-row table with a link per visible sheet. The four closing
	/// calls at the end close the row, table, body and root.
	/// </summary>
	protected void WriteTabStripDocument(XmlWriter2 strmWrap, string activeSheet)
	{
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819314));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535594555));

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819487));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819428), StringTable.GetLabel(-535819443));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819408), StringTable.GetLabel(-535819410));
		strmWrap.WriteEndElement();

		strmWrap.WriteRaw(StringTable.GetLabel(-535502935));
		strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503077), Path.GetFileName(this.FilePath)));
		strmWrap.WriteEndElement();

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819271));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535503071), 0);
		strmWrap.WriteAttribute(StringTable.GetLabel(-535503023), 0);
		strmWrap.WriteAttribute(StringTable.GetLabel(-535366219), StringTable.GetLabel(-535503038));

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819772));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535369306), 0);
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502992), 1);

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819655));
		for (int i = 0; i < Workbook.Worksheets.Count; i++)
		{
			if (Workbook.Worksheets[i].Visibility != WorksheetVisibility.Visible)
				continue;

			// Unlicensed output lists sheets from index 5 on only in trial mode. Passing null
			// means the decision is only read here, never made.
			if (SpreadsheetInfo.IsLicensed ||
				i < 5 ||
				this.CheckLimitReachedActionForFreeVersion(null))
			{
				// The sheet number is the collection index plus one, counting hidden sheets. Links
				// therefore follow sheet positions, not visible order.
				strmWrap.WriteRaw(
					string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535503006),
									i + 1, WebUtility.HtmlEncode(Workbook.Worksheets[i].Name), activeSheet));
			}
		}

		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Writes the frameset page: a root with a namespace, a head with a title (a fixed label when
	/// title is null), a meta element and the frameset script. A frameset element with fixed
	/// attributes follows, holding the sheet frame, a second frame tied to activeSheet, and a
	/// fallback element.
	/// </summary>
	protected void WriteFramesetDocument(XmlWriter2 strmWrap, string title, string activeSheet)
	{
		strmWrap.WriteRaw(StringTable.GetLabel(-535503315));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819314), StringTable.GetLabel(-535436746));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535594555));
		strmWrap.WriteElement(StringTable.GetLabel(-535819669), title ?? StringTable.GetLabel(-535622646));

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819487));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819428), StringTable.GetLabel(-535819443));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819408), StringTable.GetLabel(-535819410));
		strmWrap.WriteEndElement();

		this.WriteHtmlStartDocument(strmWrap, activeSheet);
		strmWrap.WriteEndElement();

		strmWrap.WriteStartElement(StringTable.GetLabel(-535504565));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535608163), StringTable.GetLabel(-535502415));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535369306), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535607400), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502420), StringTable.GetLabel(-535810376));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502370), StringTable.GetLabel(-535580147));

		// Only the first visible sheet gets a frame here. With no visible sheet, this frame is
		// left out.
		for (int i = 0; i < Workbook.Worksheets.Count; i++)
		{
			if (Workbook.Worksheets[i].Visibility == WorksheetVisibility.Visible)
			{
				strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502399), activeSheet, i + 1));
				break;
			}
		}

		strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502548), activeSheet));
		strmWrap.WriteElement(StringTable.GetLabel(-535502702), StringTable.GetLabel(-535502719));
		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// HtmlTable output is the table alone; every other HtmlType wraps the table in a full
	/// document.
	/// </summary>
	protected void WriteRange(CellRange cra, XmlWriter2 strmWrap)
	{
		if (this.SaveOptions.HtmlType == HtmlType.HtmlTable)
			WriteHtmlCellRange(cra, strmWrap);
		else
			WriteHtmlWorkbookForCellRange(cra, this.FilePath, strmWrap);
	}

	protected void WriteHtmlWorkbookForCellRange(CellRange cra, string relativeOutputPath, XmlWriter2 strmWrap)
	{
		// The subclass writes its header for this path before any markup, so it appears first in
		// the output.
		this.WriteHeader(relativeOutputPath);

		strmWrap.WriteRaw(StringTable.GetLabel(-535503315));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819314), StringTable.GetLabel(-535436746));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535594555));

		this.WriteDocumentProperties(cra, strmWrap);

		strmWrap.WriteEndElement();

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819271));

		this.WriteHtmlCellRange(cra, strmWrap);

		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
	}

	private void WriteDocumentProperties(CellRange cra, XmlWriter2 strmWrap)
	{
		// The title starts as the sheet name and can be overridden. A built-in Title overrides it,
		// and a custom property whose lowercased name equals the title label overrides again,
		// because custom properties are read later.
		string worksheetName = cra?.Parent.Name;
		// The first entry carries the save encoding's web name, so it is always written before any
		// document property.
		Dictionary<string, string> docProperties = new Dictionary<string, string>()
		{
			{ StringTable.GetLabel(-535502651), StringTable.GetLabel(-535502621) + this.SaveOptions.Encoding.WebName },
		};
		string propertyName = null;
		foreach (var property in this.Workbook.DocumentProperties.BuiltIn)
		{
			switch (property.Key)
			{
				case BuiltInDocumentProperties.Title:
					worksheetName = property.Value;
					continue;
				case BuiltInDocumentProperties.Subject:
					propertyName = StringTable.GetLabel(-535819590);
					break;
				default:
					// Other built-in keys become lowercased enum names; for example, Author
					// becomes "author". A later property with the same key overwrites an earlier
					// one.
					propertyName = property.Key.ToString().ToLowerInvariant();
					break;
			}

			docProperties[propertyName] = property.Value;
		}

		foreach (var property in this.Workbook.DocumentProperties.Custom)
		{
			propertyName = property.Key.ToLowerInvariant();
			if (propertyName == StringTable.GetLabel(-535819669))
				worksheetName = property.Value.ToString();
			else
				docProperties[propertyName] = property.Value.ToString();
		}

		WriteDocumentProperties(strmWrap, worksheetName, docProperties);
	}

	/// <summary>
	/// A null range writes a raw placeholder label and no table.
	/// </summary>
	private void WriteHtmlCellRange(CellRange cra, XmlWriter2 strmWrap)
	{
		if (cra == null)
		{
			strmWrap.WriteRaw(StringTable.GetLabel(-535502835));
			return;
		}

		// Prepare pictures
		List<PictureInfo> pictures;
		SelectionExporter ccc = null;
		// Pictures are collected only when they can be stored or embedded: MHTML, a files
		// directory, or embedding. If none are found, ccc stays null and cells skip picture
		// handling.
		if (this.SaveOptions.HtmlType == HtmlType.Mhtml || !string.IsNullOrEmpty(this.FilesDirectory) || this.EmbedImages)
		{
			pictures = SelectionExporter.CollectEntries(cra, this.ImageResources);
			if (pictures != null && pictures.Count > 0)
				ccc = new SelectionExporter(this.SaveOptions.SelectionType, pictures);
		}

		// Calculate Conditional Format Rules
		bool showColumnsFromRightToLeft = cra.Parent.ViewOptions.ShowColumnsFromRightToLeft;
		// Conditional formats are calculated before any cell style is read in the row loop, so
		// cell CSS reflects them.
		cra.Parent?.ConditionalFormatting.Calculate();

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819772));
		this.WriteHtmlTableStartTag(cra, strmWrap, showColumnsFromRightToLeft);
		WriteColumnWidths(cra, strmWrap);

		// This runs after WriteColumnWidths and the table width are written, so those use the full
		// range and only the rows are cut.
		LimitRangeToVisibleArea(ref cra);

		// Table headings
		WriteColumnHeadings(cra, strmWrap);

		// Rows
		int sheetIndex = cra.Parent.Index;
		int rowIndex = cra.FirstRowIndex;
		// r is the 1-based position within the range, used for row heading numbers. Rows beyond
		// the sheet's Rows.Count get a fresh ExcelRow, so empty trailing rows still appear.
		int r = 1;
		while (rowIndex <= cra.LastRowIndex)
		{
			this.WriteHtmlRow(cra.Parent.Rows.Count > rowIndex ? cra.Parent.Rows[rowIndex] : new ExcelRow(cra.Parent, rowIndex), r, cra, strmWrap, ccc, sheetIndex, showColumnsFromRightToLeft);
			rowIndex++;
			r++;
		}

		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Writes the attributes while the table start element is still open. The style joins the
	/// default cell CSS with the table width, and gridlines add one more attribute.
	/// </summary>
	private void WriteHtmlTableStartTag(CellRange cra, XmlWriter2 strmWrap, bool showColumnsFromRightToLeft)
	{
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502797), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502992), StringTable.GetLabel(-535580147));
		if (showColumnsFromRightToLeft)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535800295), StringTable.GetLabel(-535502811));
		var sb = new StringBuilder(StringTable.GetLabel(-535502753));
		sb.Append(CssStyleWriter.DefaultCellCss(this.Workbook));
		sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502721), GetTableWidthInPixels(cra));
		if (cra.Parent.PrintOptions.PrintGridlines)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535369306), StringTable.GetLabel(-535703666));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), sb.ToString());
	}

	/// <summary>
	/// The heading letters are relative to the range start, so a range beginning at column D is
	/// headed A, B, C. Hidden columns are skipped, but the letter still comes from the index
	/// offset; hiding E in D:F gives A, C.
	/// </summary>
	private static void WriteColumnHeadings(CellRange cra, XmlWriter2 strmWrap)
	{
		if (!cra.Parent.PrintOptions.PrintHeadings)
			return;

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819655));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), StringTable.GetLabel(-535495129));
		strmWrap.WriteElement(StringTable.GetLabel(-535819732));

		for (int i = cra.FirstColumnIndex; i <= cra.LastColumnIndex; i++)
		{
			if (!cra.Parent.Columns[i].Hidden)
				strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535100968), ExcelColumnCollection.ColumnIndexToName(i - cra.FirstColumnIndex)));
		}

		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Hidden rows write nothing. In stop mode, rows with a sheet index of 150 or more are dropped
	/// as well.
	/// </summary>
	private void WriteHtmlRow(ExcelRow excelRow, int rowIndex, CellRange cellRange, XmlWriter2 strmWrap, SelectionExporter cellSpans, int sheetIndex, bool showColumnsFromRightToLeft)
	{
		if (!SpreadsheetInfo.IsLicensed && excelRow.Index >= 150 && this.isLimitedMode.HasValue && !this.isLimitedMode.Value)
			return;

		if (excelRow.Hidden)
			return;

		var columns = cellRange.Parent.Columns;

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819655));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502746), Convert.ToInt32(LengthUnitConverter.Convert(excelRow.Height, LengthUnit.Twip, LengthUnit.Pixel))));

		if (cellRange.Parent.PrintOptions.PrintHeadings)
			strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535501942), rowIndex));

		// colSpan counts visible columns already covered by the previous cell's spill-over. If a
		// cell overflows into two neighbours, it returns 2, and the next two visible columns are
		// skipped. A returned -1 acts like 0.
		int colSpan = 0;
		for (int colIndex = cellRange.FirstColumnIndex; colIndex <= cellRange.LastColumnIndex; colIndex++)
		{
			ExcelColumn currentColumn = columns.Count > colIndex ? columns[colIndex] : new ExcelColumn(columns.GetWorksheet(), colIndex);

			if (!currentColumn.Hidden)
			{
				if (colSpan > 0)
					colSpan--;
				else
					WriteHtmlCell(excelRow.AllocatedCells[colIndex],
						new CellContext(cellRange, excelRow, currentColumn, excelRow.Index - cellRange.FirstRowIndex, 0), strmWrap, cellSpans, sheetIndex, out colSpan, showColumnsFromRightToLeft);
			}
		}

		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Cells covered by a merge, other than its anchor, write nothing. For the rest, the text and
	/// CSS are computed first, then the td, its attributes and its content are written in that
	/// order.
	/// </summary>
	private void WriteHtmlCell(ExcelCell excelCell, CellContext cellContext, XmlWriter2 strmWrap, SelectionExporter cellSpans, int sheetIndex, out int colSpan, bool showColumnsFromRightToLeft)
	{
		colSpan = 0;
		string totalCellStyle;
		CellStyle cellStyle;

		int rowSpan = 0;
		int colSpanMinusHiddenCols = 0;
		if (excelCell.MergedRange != null &&
			!IsMergedCellSpanValid(excelCell, cellContext.Range(), cellContext.Row().Index, cellContext.Column().Index, out rowSpan, out colSpanMinusHiddenCols))
			return;

		// Calculate text of a cell
		bool isCellImage = false;
		string cellValueString;
		Nullable<SpreadsheetColor> varNonNull = null;
		TextAlignment3 horizontalAlignment = TextAlignment3.Left;

		cellStyle = excelCell.GetStyle();
		cellValueString = this.FormatCellString(excelCell, cellStyle, cellContext.Row().Index, sheetIndex, ref varNonNull, ref horizontalAlignment);

		// Calculate the total style of a cell
		int preColSpan;
		totalCellStyle = CssStyleWriter.CellCss(excelCell, cellStyle, horizontalAlignment, varNonNull, showColumnsFromRightToLeft, out preColSpan);

		// Calculate whether to use full text printing
		if (ShouldAttemptFullTextPrinting(excelCell, cellStyle, cellContext, rowSpan, preColSpan, ref colSpan, ref colSpanMinusHiddenCols))
			totalCellStyle = StringTable.GetLabel(-535501854) + totalCellStyle;

		strmWrap.WriteStartElement(StringTable.GetLabel(-535819732));

		if (this.SaveOptions.WriteCellAddress)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535502071), CellRange.RowColumnToPosition(cellContext.Row().Index, cellContext.Column().Index));

		if (showColumnsFromRightToLeft)
			switch (cellStyle.TextDirection)
			{
				case TextDirection.LeftToRight:
					strmWrap.WriteAttribute(StringTable.GetLabel(-535800295), StringTable.GetLabel(-535502023));
					break;
				case TextDirection.RightToLeft:
					strmWrap.WriteAttribute(StringTable.GetLabel(-535800295), StringTable.GetLabel(-535502811));
					break;
				default:
					break;
			}

		if (cellSpans != null)
		{
			// An image cell opens a nested table, row and cell. WriteHtmlImageCellEndTags closes
			// them after the content.
			isCellImage = cellSpans.WriteMatchingEntries(cellContext, strmWrap, rowSpan, colSpanMinusHiddenCols, this.GenerateName(), this.EmbedImages);
			if (isCellImage)
				WriteColumnAndRowSizeInPixels(cellContext, strmWrap, rowSpan, colSpanMinusHiddenCols, ref totalCellStyle);
		}

		// Gridline CSS is added only to non-image cells.
		if (!isCellImage && cellContext.Range().Parent.PrintOptions.PrintGridlines)
			totalCellStyle = StringTable.GetLabel(-535502029) + totalCellStyle;

		string excelFormatCode = cellStyle.NumberFormat;
		// Any number format other than an empty one or the label compared without case is prefixed
		// to the CSS.
		if (!string.IsNullOrEmpty(excelFormatCode) && !excelFormatCode.Equals(StringTable.GetLabel(-535630928), StringComparison.OrdinalIgnoreCase))
			totalCellStyle = StringTable.GetLabel(-535501988) + excelFormatCode + StringTable.GetLabel(-535502010) + totalCellStyle;

		if (!string.IsNullOrEmpty(totalCellStyle))
			strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), totalCellStyle);

		// Spans of 0 or 1 are not written.
		if (rowSpan > 1)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535505162), rowSpan);
		if (colSpanMinusHiddenCols > 1)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535365996), colSpanMinusHiddenCols);

		if (excelCell != null && excelCell.HasComment())
			strmWrap.WriteAttribute(StringTable.GetLabel(-535819669), excelCell.Comment.Text);

		// Write cell metadata
		this.WriteCellMetadataIfAny(excelCell, strmWrap);

		// Write cell value, which can be either text or a hyperlink
		if (excelCell != null && excelCell.HasHyperlink())
		{
			this.WriteHtmlHyperlink(excelCell, cellValueString, strmWrap);
		}
		else if (excelCell.RawValue is TextRuns rtf)
		{
			WriteHtmlRichString(strmWrap, rtf, cellStyle.Font);
		}
		else
		{
			WriteHtmlString(strmWrap, cellValueString ?? string.Empty);
		}

		if (isCellImage)
			WriteHtmlImageCellEndTags(strmWrap);

		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Writes one element per annotation, in the order AddComment received them.
	/// </summary>
	private void WriteCellMetadataIfAny(ExcelCell excelCell, XmlWriter2 strmWrap)
	{
		IList<string> metadataContentFragments;
		if (this.CellAnnotations.TryGetValue(excelCell, out metadataContentFragments))
		{
			foreach (string metadataContent in metadataContentFragments)
			{
				strmWrap.WriteStartElement(StringTable.GetLabel(-535599710));
				strmWrap.WriteAttribute(StringTable.GetLabel(-535606557), metadataContent);
				strmWrap.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// A run with its own font gets a wrapping element whose style holds only the CSS that differs
	/// from the cell font. When nothing differs, no style attribute is written.
	/// </summary>
	private static void WriteHtmlRichString(XmlWriter2 strmWrap, TextRuns rtf, ExcelFont excelFont)
	{
		foreach (FontSpec fragment in rtf)
			if (fragment.HasFont())
			{
				strmWrap.WriteStartElement(StringTable.GetLabel(-535366014));
				string styleRunStyle = CssStyleWriter.FontDiffCss(fragment.GetFont(), excelFont);
				if (!string.IsNullOrEmpty(styleRunStyle))
					strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), styleRunStyle);
				WriteHtmlString(strmWrap, fragment.GetName() ?? string.Empty);
				strmWrap.WriteEndElement();
			}
			else
			{
				WriteHtmlString(strmWrap, fragment.GetName() ?? string.Empty);
			}
	}

	/// <summary>
	/// Splits the text on Delimiters.AlternateTokens and writes an empty break element before every
	/// piece after the first. Three pieces give two breaks; empty pieces are kept.
	/// </summary>
	private static void WriteHtmlString(XmlWriter2 strmWrap, string valueString)
	{
		bool first = true;
		foreach (string text in valueString.Split(Delimiters.AlternateTokens, StringSplitOptions.None))
		{
			if (first)
			{
				strmWrap.WriteText(text);
				first = false;
			}
			else
			{
				strmWrap.WriteElement(StringTable.GetLabel(-535819758));
				strmWrap.WriteText(text);
			}
		}
	}

	/// <summary>
	/// Returns at once when the workbook's limit fields pass both shown conditions. Otherwise, a
	/// range reaching past LimitKey minus LimitOffset reseeds the trial countdown in trial mode, or
	/// is cut to end at that row in any other case.
	/// </summary>
	private void LimitRangeToVisibleArea(ref CellRange cra)
	{
		if (Workbook.LimitKey - Workbook.LimitOffset + 13 != 163 &&
			Workbook.LimitChecksum == Workbook.LimitKey * 47 + Workbook.LimitOffset * 59) return;
		if (cra.LastRowIndex > Workbook.LimitKey - cra.Parent.GetParentCollection().GetParentFile().LimitOffset)
		{
			if (this.isLimitedMode.HasValue && this.isLimitedMode.Value)
			{
				this.maxAdditionalRowOrCellModificationsCounter = new Random().Next(2, 10);
			}
			else
			{
				cra = new CellRange(cra.Parent, cra.FirstRowIndex, cra.FirstColumnIndex, Workbook.LimitKey - cra.Parent.GetParentCollection().GetParentFile().LimitOffset, cra.LastColumnIndex);
			}
		}
	}

	/// <summary>
	/// The decision is made at most once, and only when a workbook is given. For any other action,
	/// isLimitedMode stays null, so a later call with a workbook tries again. The method returns
	/// true only in trial mode.
	/// </summary>
	private bool CheckLimitReachedActionForFreeVersion(ExcelFile ef)
	{
		if (!this.isLimitedMode.HasValue &&
			ef != null)
		{
			switch (SpreadsheetInfo.GetFreeLimitReachedAction(ef))
			{
				case FreeLimitReachedAction.Stop:
					this.isLimitedMode = false;
					break;
				case FreeLimitReachedAction.ContinueAsTrial:
					this.isLimitedMode = true;
					break;
				default:
					SpreadsheetInfo.CheckFreeModeLimitation();
					break;
			}
		}

		return this.isLimitedMode.HasValue && this.isLimitedMode.Value;
	}

	/// <summary>
	/// For each visible sheet, writes a raw entry with the 1-based sheet index. It also builds
	/// script lines numbered by a visible-only counter, holding the escaped name and either the
	/// 6-digit hex tab colour or a default label. The visible count is written before these lines,
	/// and the fixed label pieces come last.
	/// </summary>
	private void WriteHtmlStartDocument(XmlWriter2 strmWrap, string activeSheet)
	{
		strmWrap.WriteRaw(StringTable.GetLabel(-535501953));

		int cellIndex = 0;
		StringBuilder cellScripts = new StringBuilder();
		for (int i = 0; i < Workbook.Worksheets.Count; i++)
		{
			if (Workbook.Worksheets[i].Visibility != WorksheetVisibility.Visible)
				continue;

			strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502178), activeSheet, i + 1));
			cellScripts.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502125), cellIndex, EscapeScriptString(Workbook.Worksheets[i].Name));
			cellScripts.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502096), cellIndex, Workbook.Worksheets[i].TabColor.IsEmpty ? StringTable.GetLabel(-535502318) : Workbook.Worksheets[i].TabColor.GetHexString(6));
			cellIndex++;
		}
		strmWrap.WriteRaw(StringTable.GetLabel(-535502321));
		strmWrap.WriteRaw(StringTable.GetLabel(-535502248));
		strmWrap.WriteRaw(StringTable.GetLabel(-535502211));
		strmWrap.WriteRaw(string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535502228), cellIndex));
		strmWrap.WriteRaw(StringTable.GetLabel(-535501421));
		strmWrap.WriteRaw(StringTable.GetLabel(-535501398));
		if (cellScripts.Length > 0)
			strmWrap.WriteRaw(cellScripts.ToString());

		foreach (int label in FramesetScriptLabels)
			strmWrap.WriteRaw(StringTable.GetLabel(label));
	}

	private static string EscapeScriptString(string value)
	{
		if (string.IsNullOrEmpty(value))
			return value;

		var sb = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			if (c == '\\' || c == '"' || c == '\'' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
				sb.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
			else
				sb.Append(c);
		}

		return sb.ToString();
	}

	/// <summary>
	/// The title element is always written, empty when there is no title. Each property then
	/// becomes a meta element carrying its value.
	/// </summary>
	private static void WriteDocumentProperties(XmlWriter2 strmWrap, string title, Dictionary<string, string> docProperties)
	{
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819669));
		if (!string.IsNullOrEmpty(title))
			strmWrap.WriteText(title);
		else
			strmWrap.WriteText(string.Empty);
		strmWrap.WriteEndElement();

		foreach (var property in docProperties)
		{
			strmWrap.WriteStartElement(StringTable.GetLabel(-535819487));
			// For keys that start with the label prefix, the part after the first 11 characters is
			// trimmed and written under the other name attribute.
			if (property.Key.StartsWith(StringTable.GetLabel(-535495115), StringComparison.OrdinalIgnoreCase))
				strmWrap.WriteAttribute(StringTable.GetLabel(-535819428), property.Key.Substring(11).Trim());
			else
				strmWrap.WriteAttribute(StringTable.GetLabel(-535606557), property.Key);
			strmWrap.WriteAttribute(StringTable.GetLabel(-535819408), property.Value);
			strmWrap.WriteEndElement();
		}
	}

	/// <summary>
	/// True as soon as one sheet has more than 150 rows.
	/// </summary>
	private static bool AnyWorksheetLimitsExceeded(ExcelWorksheetCollection worksheets)
	{
		foreach (ExcelWorksheet sheet in worksheets)
		{
			if (sheet.Rows.Count > 150)
				return true;
		}

		return false;
	}

	/// <summary>
	/// External links use their own Location. Internal links use the target registered through
	/// AddHyperlinkLocation, and without one they are written as plain text.
	/// </summary>
	private void WriteHtmlHyperlink(ExcelCell excelCell, string valueString, XmlWriter2 strmWrap)
	{
		SpreadsheetHyperlink hyperlink = excelCell.Hyperlink;
		if (hyperlink.IsExternal)
		{
			strmWrap.WriteStartElement(StringTable.GetLabel(-535599710));
			strmWrap.WriteAttribute(StringTable.GetLabel(-535819533), hyperlink.Location);
			WriteHtmlString(strmWrap, valueString ?? string.Empty);
			strmWrap.WriteEndElement();
			return;
		}

		string anchor;
		if (this.HyperlinkTargets.TryGetValue(hyperlink, out anchor))
		{
			strmWrap.WriteStartElement(StringTable.GetLabel(-535599710));
			strmWrap.WriteAttribute(StringTable.GetLabel(-535819533), anchor);
			WriteHtmlString(strmWrap, valueString ?? string.Empty);
			strmWrap.WriteEndElement();
			return;
		}

		WriteHtmlString(strmWrap, valueString ?? string.Empty);
	}

	/// <summary>
	/// Opens a table, row and cell inside the td, all left open. The cell style is rewritten to
	/// include the merged height and width in pixels.
	/// </summary>
	private static void WriteColumnAndRowSizeInPixels(CellContext cellContext, XmlWriter2 strmWrap, int rowSpan, int colSpan, ref string totalCellStyle)
	{
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819772));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535369306), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502797), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535502992), StringTable.GetLabel(-535580147));
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), StringTable.GetLabel(-535100951));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819655));
		strmWrap.WriteStartElement(StringTable.GetLabel(-535819732));
		totalCellStyle = string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101164), totalCellStyle, GetMergedHeightInPixels(rowSpan, cellContext), GetMergedWidthInPixels(colSpan, cellContext));
	}

	private static void WriteHtmlImageCellEndTags(XmlWriter2 strmWrap)
	{
		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// Adds the pixel heights of visible rows until rowSpan visible rows are counted. For rowSpan 2
	/// with 20 px rows and one hidden row between them, the result is 40.
	/// </summary>
	private static int GetMergedHeightInPixels(int rowSpan, CellContext cellContext)
	{
		int height = Convert.ToInt32(LengthUnitConverter.Convert(cellContext.Row().Height, LengthUnit.Twip, LengthUnit.Pixel));
		int offset = 1;
		int visibleRows = 1;
		while (visibleRows < rowSpan && cellContext.Range().Parent.Rows.Count > cellContext.Row().Index + 1)
		{
			ExcelRow row = cellContext.Range().Parent.Rows[cellContext.Row().Index + offset];
			if (!row.Hidden)
			{
				height += Convert.ToInt32(LengthUnitConverter.Convert(row.Height, LengthUnit.Twip, LengthUnit.Pixel));
				visibleRows++;
			}
			offset++;
		}

		return height;
	}

	/// <summary>
	/// Adds the pixel widths of visible columns until colSpan columns are counted, then rounds half
	/// up. Widths of 64.4 and 64.4 give 128.8, which becomes 129.
	/// </summary>
	private static int GetMergedWidthInPixels(int colSpan, CellContext cellContext)
	{
		var columns = cellContext.Range().Parent.Columns;
		double width = cellContext.Column().GetWidth(LengthUnit.Pixel);
		for (int offset = 1, visibleColumns = 1; visibleColumns < colSpan && columns.Count > cellContext.Column().Index + offset; offset++)
		{
			ExcelColumn column = columns[cellContext.Column().Index + offset];
			if (!column.Hidden)
			{
				width += column.GetWidth(LengthUnit.Pixel);
				visibleColumns++;
			}
		}

		return (int)(width + 0.5);
	}

	/// <summary>
	/// Only single-row String or Error cells without wrap or shrink can spill over. The scan goes
	/// right and stops at an allocated non-empty cell or a different fill, skipping hidden columns.
	/// The text is measured once, plus extraWidth. For 150 px of text in 64 px columns, the span
	/// becomes 2 and then 3, and the third neighbour fits, so colSpan is 2.
	/// </summary>
	private static bool ShouldAttemptFullTextPrinting(ExcelCell excelCell, CellStyle cellStyle, CellContext cellContext, int rowSpan, int extraWidth, ref int colSpan, ref int colSpanMinusHiddenCols)
	{
		if (excelCell.Value == null || rowSpan > 1 || excelCell.ValueType != CellValueType.String && excelCell.ValueType != CellValueType.Error)
			return false;

		if (cellStyle.WrapText || cellStyle.ShrinkToFit)
			return false;

		ExcelFillPattern fillPattern = cellStyle.FillPattern;
		int textWidth = -1;
		int availableWidth = cellContext.Column().GetPixelWidth();
		bool overflows = false;
		for (int colIndex = cellContext.Column().Index + 1; colIndex <= cellContext.Range().LastColumnIndex; colIndex++)
		{
			if (cellContext.Row().AllocatedCells.Count > colIndex && cellContext.Row().Cells[colIndex].Value != null)
				break;

			ExcelFillPattern nextFillPattern = cellContext.Row().Cells[colIndex].GetStyle().FillPattern;
			if (fillPattern.PatternBackgroundColor != nextFillPattern.PatternBackgroundColor ||
				fillPattern.PatternForegroundColor != nextFillPattern.PatternForegroundColor ||
				fillPattern.PatternStyle != nextFillPattern.PatternStyle)
				break;

			var sheet = cellContext.Range().Parent;
			ExcelColumn column = sheet.Columns.Count > colIndex ? sheet.Columns[colIndex] : new ExcelColumn(sheet, colIndex);
			if (column.Hidden)
				continue;

			if (textWidth == -1)
			{
				using (CellTextMeasurer measurer = CellTextMeasurer.CreateWithLayout(FontSettings.FontsBaseUri, ExcelViewOptions.Dpi, false, null))
				{
					if (!measurer.MeasureCellWidth(excelCell, cellStyle, excelCell.ParentRow, excelCell.ColumnIndexInRow, new CellTextMeasurer.SheetFormatContext(excelCell.Parent), out textWidth))
						textWidth = 0;
				}
				textWidth += extraWidth;
			}

			if (textWidth <= availableWidth)
				break;

			overflows = true;
			colSpanMinusHiddenCols = colSpanMinusHiddenCols > 0 ? colSpanMinusHiddenCols + 1 : 2;
			availableWidth += column.GetPixelWidth();
		}

		// With no merge and no overflow, this is -1, which WriteHtmlRow treats like 0.
		colSpan = colSpanMinusHiddenCols - 1;
		return overflows;
	}

	/// <summary>
	/// Cells in rows below 150 on sheets 0 to 4, empty text, and licensed use are returned
	/// unchanged. Otherwise stop mode clears the text, and trial mode replaces it with a label once
	/// the countdown hits zero, then every 20th such cell.
	/// </summary>
	private string FormatCellString(ExcelCell excelCell, CellStyle cellStyle, int rowIndex, int sheetIndex, ref Nullable<SpreadsheetColor> color, ref TextAlignment3 horizontalAlignment)
	{
		string cellValueString = excelCell != null
			? this.numberFormatFactory.GetOrCreateFormattedValue(excelCell.Value, cellStyle.CurrentCultureNumberFormat, excelCell.ValueType == CellValueType.DateTime, out horizontalAlignment, out color)
			: null;

		if (SpreadsheetInfo.IsLicensed || string.IsNullOrEmpty(cellValueString) || (rowIndex < 150 && sheetIndex <= 4))
			return cellValueString;

		if (this.isLimitedMode.HasValue && this.isLimitedMode.Value)
		{
			if (--this.maxAdditionalRowOrCellModificationsCounter <= 0)
			{
				this.maxAdditionalRowOrCellModificationsCounter = 20;
				cellValueString = StringTable.GetLabel(-535517102);
			}
		}
		else
		{
			cellValueString = null;
		}

		return cellValueString;
	}

	/// <summary>
	/// Clips the merge to the range and moves its start past leading hidden rows and columns. Only
	/// the cell at that first visible corner writes, with spans that count only visible rows and
	/// columns. For B2:D4 with row 2 hidden, the anchor is B3 with rowspan 2 and colspan 3.
	/// </summary>
	private static bool IsMergedCellSpanValid(ExcelCell excelCell, CellRange cellRange, int rowIndex, int columnIndex, out int rowSpan, out int colSpan)
	{
		rowSpan = colSpan = 0;
		CellRange merged = excelCell.MergedRange;
		int hiddenRows = 0;
		int hiddenColumns = 0;
		int firstRow = Math.Max(merged.FirstRowIndex, cellRange.FirstRowIndex);
		int firstColumn = Math.Max(merged.FirstColumnIndex, cellRange.FirstColumnIndex);
		int lastRow = Math.Min(merged.LastRowIndex, cellRange.LastRowIndex);
		int lastColumn = Math.Min(merged.LastColumnIndex, cellRange.LastColumnIndex);

		for (int r = firstRow; r <= lastRow; r++)
		{
			if (cellRange.Parent.Rows.Count > r && cellRange.Parent.Rows[r].Hidden)
			{
				if (r == firstRow)
					firstRow++;
				else
					hiddenRows++;
			}
		}

		for (int c = firstColumn; c <= lastColumn; c++)
		{
			if (cellRange.Parent.Columns.Count > c && cellRange.Parent.Columns[c].Hidden)
			{
				if (c == firstColumn)
					firstColumn++;
				else
					hiddenColumns++;
			}
		}

		if (rowIndex != firstRow || columnIndex != firstColumn)
			return false;

		rowSpan = lastRow - firstRow - hiddenRows + 1;
		colSpan = lastColumn - firstColumn - hiddenColumns + 1;
		return true;
	}

	/// <summary>
	/// An extra column is written first for the headings. Then runs of visible columns with equal
	/// Width are grouped into one element with a span; widths 64, 64 and 80 give a span of 2
	/// followed by a single column.
	/// </summary>
	private static void WriteColumnWidths(CellRange cra, XmlWriter2 strmWrap)
	{
		if (cra.Parent.PrintOptions.PrintHeadings)
			strmWrap.WriteElement(StringTable.GetLabel(-535732557), StringTable.GetLabel(-535819276), StringTable.GetLabel(-535101129));

		ExcelColumn groupColumn = null;
		int groupWidth = -1;
		int groupCount = 0;
		for (int i = cra.FirstColumnIndex; i <= cra.LastColumnIndex; i++)
		{
			ExcelColumn column = cra.Parent.Columns.Count > i ? cra.Parent.Columns[i] : new ExcelColumn(cra.Parent, i);
			if (column.Hidden)
				continue;

			if (column.Width == groupWidth)
			{
				groupCount++;
				continue;
			}

			if (groupCount > 0)
				WriteColumnElement(groupColumn.GetWidth(LengthUnit.Pixel), groupCount, strmWrap);
			groupCount = 1;
			groupColumn = column;
			groupWidth = column.Width;
		}

		if (groupCount > 0)
			WriteColumnElement(groupColumn.GetWidth(LengthUnit.Pixel), groupCount, strmWrap);
	}

	private static void WriteColumnElement(double widthInPixels, int span, XmlWriter2 strmWrap)
	{
		strmWrap.WriteStartElement(StringTable.GetLabel(-535732557));
		// The pixel width is rounded to an integer. The span attribute is written only for groups
		// of two or more columns.
		strmWrap.WriteAttribute(StringTable.GetLabel(-535819276), string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535101304), Convert.ToInt32(widthInPixels)));
		if (span > 1)
			strmWrap.WriteAttribute(StringTable.GetLabel(-535366014), span);
		strmWrap.WriteEndElement();
	}

	/// <summary>
	/// The heading column adds the digit count of the row count times 256; 120 rows give 3 × 256 =
	/// 768. The widths of visible columns are then added and the total is rounded half up.
	/// </summary>
	private static int GetTableWidthInPixels(CellRange cra)
	{
		double width = 0d;
		if (cra.Parent.PrintOptions.PrintHeadings)
			width = (int)(Math.Log10((double)(cra.LastRowIndex - cra.FirstRowIndex + 1)) + 1d) * 256;

		for (int i = cra.FirstColumnIndex; i <= cra.LastColumnIndex; i++)
		{
			ExcelColumn column = cra.Parent.Columns.Count > i ? cra.Parent.Columns[i] : new ExcelColumn(cra.Parent, i);
			if (!column.Hidden)
				width += column.GetWidth(LengthUnit.Pixel);
		}

		return (int)(width + 0.5);
	}
}
