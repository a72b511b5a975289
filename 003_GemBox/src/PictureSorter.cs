/*
 * Turns an ExcelFile into a set of XML package parts: a part holding one fixed label, a workbook
 * part with fonts, number formats, print options and header/footers, a styles part with cell
 * formats and sheet content, application settings, document properties and a relationship list.
 * Write first allocates the rows and columns that must appear. It then runs a registration pass
 * that fills the ExportRegistry with generated IDs for every format, font, number format,
 * print-option set and header/footer. Only after that does it hand each part's writer callback to
 * a package entry. The writers look those IDs up with dictionary indexers, so every record they
 * build must match one built during registration. A template XML document loaded by the
 * constructor supplies namespace prefixes, root attributes and fixed node blocks that are copied
 * into several parts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GemBox.Spreadsheet;

internal sealed partial class PictureSorter : ResourceHolder
{
	/// <summary>
	/// Embedded template loaded by LoadTemplate. SelectTemplateNode queries it for the node blocks
	/// and attributes copied into the output. WriteWorkbookDefaults edits its normal-style node in
	/// place before those copies are made.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XmlDocument templateDocument;
	/// <summary>
	/// Maps the prefixes declared on the template's root element; it is used only when selecting
	/// the normal-style node in WriteWorkbookDefaults.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private XmlNamespaceManager namespaceManager;
	/// <summary>
	/// Precision passed to every ToUnitString call that writes a length, except font sizes, which
	/// use a fixed 4.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int decimalPlaces;
	/// <summary>
	/// Created on first use by GetSessionState and reused afterwards, so the usage count it holds
	/// carries across every cell this instance writes.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TrialState trialState;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExcelFile workbook;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ExportRegistry registry = new ExportRegistry();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<MemoryStream, string> pictureNames = new Dictionary<MemoryStream, string>();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, int[][]> printTitleRanges = new Dictionary<string, int[][]>();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CellLength pointsConverter = new CellLength(0.15, 4);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NameGenerator nameGenerator = new NameGenerator();

	/// <summary>
	/// Initializes a new instance of the <see cref="PictureSorter"/> class.
	/// </summary>
	/// <param name="owner">The owner.</param>
	/// <param name="workbook">The workbook.</param>
	public PictureSorter(Disposable owner, ExcelFile workbook)
		: base(owner)
	{
		this.workbook = workbook;
		// The template and its namespace manager are ready from construction, before Write edits
		// and copies them.
		this.LoadTemplate();
	}

	private ExcelFile GetWorkbook()
	{
		return this.workbook;
	}

	/// <summary>
	/// Every sheet, row and cell writer goes through this accessor, so they all share one state
	/// object and its counter.
	/// </summary>
	private TrialState GetSessionState()
	{
		if (this.trialState == null)
		{
			this.trialState = new TrialState(this.GetWorkbook());
		}
		return this.trialState;
	}

	/// <inheritdoc />
	public override void Write()
	{
		// The order matters. PrepareWorksheets allocates rows and columns that the registration
		// pass in WriteWorkbookDefaults iterates. That pass must finish before any writer looks up
		// an ID, because a missing key makes the dictionary indexers throw KeyNotFoundException.
		// The relationship list is requested last and enumerates the entries that the earlier
		// calls added to the same resource collection.
		this.PrepareWorksheets();
		this.WriteWorkbookDefaults();
		this.WriteEmptyPart();
		this.QueueWorkbookPart();
		this.QueueStylesPart();
		this.QueueAppProperties();
		this.QueueDocumentProperties();
		this.QueueRelationships();
	}

	/// <summary>
	/// Every part goes through here. The writer callback is handed to the entry through amsf and is
	/// not run directly.
	/// </summary>
	private void QueuePart(PackageEntry entry, Action<Stream> write)
	{
		entry.amsf(write);
	}

	private void WriteEmptyPart()
	{
		// The name label given to this entry is the one WriteRelationships skips in its loop.
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535469510), string.Empty);
		this.QueuePart(entry, WriteEmptyPart);
	}

	/// <summary>
	/// Writes one fixed label as the whole part content. Disposing the StreamWriter also closes the
	/// stream it wraps.
	/// </summary>
	private static void WriteEmptyPart(Stream stream)
	{
		using (StreamWriter writer = new StreamWriter(stream))
			writer.Write(StringTable.GetLabel(-535491905));
	}

	/// <summary>
	/// Loads the template document and its namespaces.
	/// </summary>
	private void LoadTemplate()
	{
		Stream stream = typeof(PictureSorter).Assembly.GetManifestResourceStream(StringTable.GetLabel(-535093514));

		this.templateDocument = new XmlDocument();
		this.templateDocument.Load(stream);

		// The manager shares the template's name table, so its prefixes resolve against the same
		// atomized names.
		this.namespaceManager = new XmlNamespaceManager(this.templateDocument.NameTable);

		// A root attribute is registered only when the text before its colon equals the table's
		// label, and the text after the colon becomes the prefix. For example, an attribute "p:x"
		// with value v, where p is that label, maps prefix x to v. All other attributes are
		// ignored.
		foreach (XmlNode item in this.templateDocument.DocumentElement.Attributes)
		{
			string[] parts = item.Name.Split(':');
			if (parts[0] == StringTable.GetLabel(-535794864))
				this.namespaceManager.AddNamespace(parts[1], item.Value);
		}
	}

	/// <summary>
	/// Validates the workbook and allocates the rows and columns that must be written.
	/// </summary>
	private void PrepareWorksheets()
	{
		// A workbook with no sheets fails here, before any part is requested.
		if (this.GetWorkbook().Worksheets.Count == 0)
			throw new SpreadsheetException(StringTable.GetLabel(-535516114));

		// Cell [0,0] of each sheet receives blank cell data through cqxq().aymm. This happens
		// before the registration pass and the writers enumerate rows, columns and cells.
		foreach (ExcelWorksheet worksheet in this.GetWorkbook().Worksheets)
			worksheet.Cells[0, 0].cqxq().aymm(CellDataFactory.BlankCellData, true);

		// Only defined names matching the print-title label are parsed. The parsed sheet name is
		// the key, so two such names for one sheet keep the later one.
		foreach (DefinedName definedName in this.GetWorkbook().DefinedNames)
		{
			if (definedName.Name == StringTable.GetLabel(-535511346))
			{
				string sheetName;
				int[][] parsedRange = ParsePrintTitles(definedName.Value, out sheetName);
				this.printTitleRanges[sheetName] = parsedRange;
			}
		}
		// WriteDimensions opens a print-title element at index [0] and closes it at index [1], and
		// it only visits indices below the collection's Count. Here, crcc().bvkn() is applied to
		// the row at index [1] of the first slot and the column at index [1] of the second slot.
		// The same call is applied to page-break and picture extents below.
		foreach (KeyValuePair<string, int[][]> item in this.printTitleRanges)
		{
			int[] first = item.Value[0];
			int[] second = item.Value[1];
			ExcelWorksheet ws = this.GetWorkbook().Worksheets[item.Key];
			if (first != null)
				ws.Rows[first[1]].crcc().bvkn();
			if (second != null)
				ws.Columns[second[1]].crcc().bvkn();
		}
		foreach (ExcelWorksheet worksheet in this.GetWorkbook().Worksheets)
		{
			// Horizontal breaks are applied only within 100 rows past the current row count. With
			// 50 rows, a last break at 140 is touched and one at 200 is ignored.
			int maxIndex = GetLastPageBreak(worksheet.HorizontalPageBreaks);
			if (maxIndex > -1 && maxIndex <= worksheet.Rows.Count + 100)
				worksheet.Rows[maxIndex].crcc().bvkn();

			// A vertical break is touched only at or past the current column count. The -1
			// returned for no breaks never qualifies, because Count is never negative.
			maxIndex = GetLastPageBreak(worksheet.VerticalPageBreaks);
			if (maxIndex >= worksheet.Columns.Count)
				worksheet.Columns[maxIndex].crcc().bvkn();

			int maxRowIndex, maxColumnIndex;
			// These are the largest To row and To column over all pictures, each -1 when the sheet
			// has none. The two maxima may come from different pictures.
			GetPictureExtent(worksheet.Pictures, out maxRowIndex, out maxColumnIndex);
			if (maxRowIndex >= 0)
				worksheet.Rows[maxRowIndex].crcc().bvkn();
			if (maxColumnIndex >= 0)
				worksheet.Columns[maxColumnIndex].crcc().bvkn();
		}
	}

	/// <summary>
	/// Gets the max index of the break.
	/// </summary>
	/// <param name="breaks">The breaks.</param>
	/// <returns>index</returns>
	private static int GetLastPageBreak(PageBreakCollection breaks)
	{
		// -1 stands for an empty collection, and the callers' comparisons treat it as nothing to
		// allocate.
		int maxIndex = -1;

		foreach (PageBreak item in breaks)
			if (item.csur() > maxIndex)
				maxIndex = item.csur();

		return maxIndex;
	}

	/// <summary>
	/// Gets the max index of the picture.
	/// </summary>
	/// <param name="pictures">The pictures.</param>
	/// <param name="maxRowIndex">Max index of the row.</param>
	/// <param name="maxColumnIndex">Max index of the column.</param>
	private static void GetPictureExtent(ExcelPictureCollection pictures, out int maxRowIndex,
		out int maxColumnIndex)
	{
		// Each maximum is tracked on its own, and both stay -1 for an empty collection.
		maxRowIndex = -1;
		maxColumnIndex = -1;

		foreach (ExcelPicture item in pictures)
		{
			AnchorCell to = item.Position.To;
			if (to.Row.Index > maxRowIndex)
				maxRowIndex = to.Row.Index;
			if (to.Column.Index > maxColumnIndex)
				maxColumnIndex = to.Column.Index;
		}
	}

	/// <summary>
	/// Parses the named range.
	/// </summary>
	/// <param name="s">The s.</param>
	/// <param name="sheetName">Name of the sheet.</param>
	/// <returns></returns>
	private static int[][] ParsePrintTitles(string s, out string sheetName)
	{
		// Slot [0] receives ParseCellReference's first out array and slot [1] its second.
		// ParseCellReference fills first from the last corner and second from the first corner.
		int[][] rows = new int[2][];
		ParseCellReference(out sheetName, out rows[0], out rows[1], s);
		return rows;
	}

	/// <summary>
	/// Registers the fonts, formats and print settings used by the workbook.
	/// </summary>
	private void WriteWorkbookDefaults()
	{
		// fontNames is used as a set: each key maps to itself, and WriteFontNames writes key and
		// value as two attributes of one entry.
		string fontName = this.GetWorkbook().Styles.Normal.Font.Name;

		this.registry.fontNames[fontName] = fontName;

		// The normal-style node is edited in place inside the template. WriteNumberFormats later
		// copies this same styles node, so the language and font attributes set here are the ones
		// that reach the output.
		XmlNode normalStyle = this.SelectTemplateNode(StringTable.GetLabel(-535093672)).SelectSingleNode(StringTable.GetLabel(-535093694), this.namespaceManager);

		this.SetLanguageAttributes(normalStyle);
		this.SetFontAttributes(normalStyle);

		// Reads back the font attribute SetFontAttributes has just written, so the name registered
		// here equals the normal font's name.
		string defaultFontName = normalStyle.Attributes[StringTable.GetLabel(-535096749)].Value;
		this.registry.fontNames[defaultFontName] = defaultFontName;

		// For an XmlPackage, each part's record is registered with addFormat false, so its font
		// and number format get entries but no format ID. WriteNumberFormats names those entries
		// by the part's PartName instead.
		XmlPackage package = this.GetWorkbook().deqx as XmlPackage;

		if (package != null)
			foreach (XmlPackage.XmlPart part in package.Parts)
				this.RegisterStyle((CellFormatRecord)part.Value, false);

		ExcelWorksheetCollection worksheets = this.GetWorkbook().Worksheets;

		// Sheets are registered in index order, which fixes the order in which their names and IDs
		// are generated.
		for (int i = 0; i < worksheets.Count; i++)
			this.RegisterWorksheet(worksheets[i]);
	}

	/// <summary>
	/// Sets the language attributes of the default style.
	/// </summary>
	/// <param name="defaultStyle">The default style.</param>
	private void SetLanguageAttributes(XmlNode defaultStyle)
	{
		// The node is left untouched only when there is no culture and neither fallback field
		// (ctpl, ctpm) is set. With a culture, the language is the text before the first hyphen of
		// its name and the country is the text after the last one. "en-US" gives "en" and "US",
		// while a name without a hyphen, such as "de", gives "de" for both. Without a culture,
		// ctpl and ctpm are used as stored.
		CultureInfo defaultCulture = this.GetWorkbook().Styles.Normal.Language;
		if (defaultCulture == null && this.GetWorkbook().Styles.Normal.ctpl == null &&
			this.GetWorkbook().Styles.Normal.ctpm == null)
			return;

		string lang = defaultCulture == null
			? this.GetWorkbook().Styles.Normal.ctpl
			: defaultCulture.Name.Split(new char[] {'-'}).First();
		string country = defaultCulture == null
			? this.GetWorkbook().Styles.Normal.ctpm
			: defaultCulture.Name.Split(new char[] {'-'}).Last();

		var defaultStyleElem = (XmlElement) defaultStyle;
		defaultStyleElem.SetAttribute(StringTable.GetLabel(-535097505), lang);
		defaultStyleElem.SetAttribute(StringTable.GetLabel(-535097535), country);
	}

	/// <summary>
	/// Sets the font attributes of the default style.
	/// </summary>
	/// <param name="defaultStyle">The default style.</param>
	private void SetFontAttributes(XmlNode defaultStyle)
	{
		ExcelFont normal = this.GetWorkbook().Styles.Normal.Font;
		XmlElement defaultStyleElem = (XmlElement) defaultStyle;

		defaultStyleElem.SetAttribute(StringTable.GetLabel(-535096749), normal.Name);
		// The size is crnx() rounded to an int with a label appended. Math.Round uses banker's
		// rounding by default, so 10.5 becomes 10 and 11.5 becomes 12.
		defaultStyleElem.SetAttribute(StringTable.GetLabel(-535096800),
			((int) Math.Round(normal.crnx())).ToString() + StringTable.GetLabel(-535810400));
	}

	/// <summary>
	/// Registers the styles of a worksheet.
	/// </summary>
	/// <param name="worksheet">The worksheet.</param>
	private void RegisterWorksheet(ExcelWorksheet worksheet)
	{
		string headerFooterId;

		// Print settings are registered first because they produce the header/footer ID that goes
		// into the sheet's record before that record is registered. WriteSheet later rebuilds the
		// record the same way, taking the ID through CreatePrintKey, so the two constructions must
		// stay in step or GetFormatId throws.
		this.RegisterPrintSettings(worksheet, out headerFooterId);

		var record = new CellFormatRecord(worksheet);

		record.byoe.bhtv = headerFooterId;
		this.RegisterStyle(record, true);

		// Each column and row registers two records: one for itself and a TableCell record built
		// from its crcf() style. Rows also register their cells.
		foreach (ExcelColumn column in worksheet.Columns)
		{
			this.RegisterStyle(new CellFormatRecord(column), true);
			this.RegisterStyle(new CellFormatRecord(ElementKind2.TableCell, column.crcf()), true);
		}

		foreach (ExcelRow row in worksheet.Rows)
		{
			this.RegisterStyle(new CellFormatRecord(row), true);
			this.RegisterStyle(new CellFormatRecord(ElementKind2.TableCell, row.crcf()), true);

			this.RegisterRowCells(row);
		}
	}

	/// <summary>
	/// Registers the styles of the row cells.
	/// </summary>
	/// <param name="row">The row.</param>
	private void RegisterRowCells(ExcelRow row)
	{
		// A cell whose record equals the previous cell's record skips RegisterStyle, which would
		// find that record already present anyway. Rich-text fonts are still registered for every
		// cell, whether or not the record was skipped.
		CellFormatRecord lastRecord = null;

		foreach (ExcelCell cell in row.AllocatedCells)
		{
			CellFormatRecord record = new CellFormatRecord(cell);
			if (lastRecord == null ||
				!record.Equals(lastRecord))
			{
				lastRecord = record;
				this.RegisterStyle(record, true);
			}
			TextRuns runs = cell.denw as TextRuns;
			if (runs != null)
			{
				this.RegisterRichText(runs);
			}
		}
	}

	/// <summary>
	/// Registers the fonts of the rich text runs.
	/// </summary>
	/// <param name="runs">The text runs.</param>
	private void RegisterRichText(TextRuns runs)
	{
		// Only runs that carry their own font are registered. WriteRichTextRun looks up the same
		// font record's ID, so such a run must pass through here first.
		foreach (FontSpec item in runs)
		{
			if (item.HasFont())
				this.RegisterStyle(new CellFormatRecord(item.GetFont()), true);
		}
	}

	/// <summary>
	/// Registers the font, format and number format of a record.
	/// </summary>
	/// <param name="record">The record.</param>
	/// <param name="addFormat">If set to <c>true</c> the record gets a format id.</param>
	private void RegisterStyle(CellFormatRecord record, bool addFormat)
	{
		// RegisterStyle runs three independent steps. The record's font name is added when byoj()
		// holds. A format ID is added only when addFormat is set and the record is not yet a key;
		// byol() runs on the record before it becomes a key, and the name comes from NextName for
		// the record's kind, so the third record of one kind gets that kind's prefix plus "3". A
		// number format gets a random ID once, and only if IsNumberFormat accepts it.
		if (record.byoj())
		{
			ExcelFont font = record.byok();
			this.registry.fontNames[font.Name] = font.Name;
		}
		if (addFormat && !this.registry.formatIds.ContainsKey(record))
		{
			record.byol();
			this.registry.formatIds.Add(record, this.nameGenerator.NextName(record.byoc));
		}
		string numberFormat = record.byoi()?.NumberFormat;
		if (numberFormat != null && !this.registry.numberFormatIds.ContainsKey(numberFormat) &&
			NumberFormatXmlWriter.IsNumberFormat(numberFormat))
			this.registry.numberFormatIds.Add(numberFormat, this.nameGenerator.NextName());
	}

	/// <summary>
	/// Registers the print options and header footer of a worksheet.
	/// </summary>
	/// <param name="worksheet">The worksheet.</param>
	/// <param name="headerFooterId">The header footer identifier.</param>
	private void RegisterPrintSettings(ExcelWorksheet worksheet, out string headerFooterId)
	{
		// Print options are keyed by the ExcelPrintOptions instance and header/footers by
		// HeaderFooterKey, so sheets whose keys compare equal share one entry and one ID. Both
		// draw from the single NextUniqueId counter, so their numbers differ from each other and
		// from those in picture file names.
		Dictionary<ExcelPrintOptions, string> printOptionIds = this.registry.printOptionIds;
		ExcelPrintOptions printOptions = worksheet.PrintOptions;
		if (!printOptionIds.ContainsKey(printOptions))
			printOptionIds.Add(printOptions, this.nameGenerator.NextUniqueId());

		Dictionary<HeaderFooterKey, string> headerFooterIds = this.registry.headerFooterIds;
		HeaderFooterKey key = this.CreatePrintKey(worksheet);
		if (!headerFooterIds.TryGetValue(key, out headerFooterId))
		{
			headerFooterId = this.nameGenerator.NextUniqueId();
			headerFooterIds.Add(key, headerFooterId);
		}
	}

	/// <summary>
	/// Creates the header footer key.
	/// </summary>
	/// <param name="worksheet">The worksheet.</param>
	/// <returns></returns>
	private HeaderFooterKey CreatePrintKey(ExcelWorksheet worksheet)
	{
		// The key's name is the print-options ID, so RegisterPrintSettings must already have run
		// for this sheet's PrintOptions, or the indexer throws. Sheets without headers/footers use
		// a null headerFooter, so such sheets with the same print options share one key if
		// HeaderFooterKey compares them equal.
		return new HeaderFooterKey
		{
			headerFooter =
				worksheet.HasHeadersFooters ? worksheet.HeadersFooters : null,
			name = this.registry.printOptionIds[worksheet.PrintOptions]
		};
	}

	private void QueueWorkbookPart()
	{
		// The workbook, styles, application and document-property entries all pass this same
		// second label. The first entry passes an empty string and the relationship entry passes
		// null.
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535098293), StringTable.GetLabel(-535491222));
		this.QueuePart(entry, this.WriteWorkbookPart);
	}

	private void WriteWorkbookPart(Stream stream)
	{
		// Disposing the XmlTextWriter closes the StreamWriter and the part stream beneath it.
		using (XmlTextWriter xmlWriter = CreateXmlWriter(stream))
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535097385));

			// The sections are written in a fixed order. Header/footer entries refer back to
			// print-options IDs written in the section just before them.
			this.CopyRootAttributes(xmlWriter);
			this.WriteFontNames(xmlWriter);
			this.WriteNumberFormats(xmlWriter);
			this.WritePrintOptionsSection(xmlWriter);
			this.WriteHeaderFooters(xmlWriter);

			xmlWriter.WriteEndElement();
		}
	}

	private void WriteNumberFormats(XmlTextWriter xmlWriter)
	{
		// Copies the template's styles node, already edited by WriteWorkbookDefaults, and its
		// defaults node. It then writes either one entry per package part or a fixed template
		// block, and finally every registered number format.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097446));

		XmlNode stylesNode = this.SelectTemplateNode(StringTable.GetLabel(-535093672));
		CopyTemplateNodes(xmlWriter, stylesNode);

		XmlNode defaultsNode = this.SelectTemplateNode(StringTable.GetLabel(-535092802));
		CopyTemplateNodes(xmlWriter, defaultsNode);

		XmlPackage package = this.GetWorkbook().deqx as XmlPackage;
		if (package != null)
		{
			// Package parts become entries named by PartName, with bdag as the parent and the
			// part's relationship ID; their records were registered without format IDs.
			foreach (XmlPackage.XmlPart part in package.Parts)
				this.WriteFormatEntry(xmlWriter, (CellFormatRecord)part.Value, part.PartName, part.bdag, part.RelationshipId);
		}
		else
		{
			XmlNode formatsNode = this.SelectTemplateNode(StringTable.GetLabel(-535092825));
			CopyTemplateNodes(xmlWriter, formatsNode);
		}

		NumberFormatXmlWriter.WriteFormats(xmlWriter, this.registry.numberFormatIds);
		xmlWriter.WriteEndElement();
	}

	private void WritePrintOptionsSection(XmlTextWriter xmlWriter)
	{
		// Uses the same container label as the cell-format section of the styles part.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097458));
		this.WritePrintOptions(xmlWriter);
		xmlWriter.WriteEndElement();
	}

	private void WritePrintOptions(XmlTextWriter xmlWriter)
	{
		foreach (KeyValuePair<ExcelPrintOptions, string> item in this.registry.printOptionIds)
			this.WritePrintOptionsEntry(xmlWriter, item.Key, item.Value);
	}

	private void WritePrintOptionsEntry(XmlTextWriter xmlWriter, ExcelPrintOptions item, string id)
	{
		// Each print-options ID gets one entry: the page setup, then the header-side margin
		// element, then the footer-side one.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097486));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535098392), id);

		this.WritePageSetup(xmlWriter, item);
		this.WritePageMargins(xmlWriter, item, true);
		this.WritePageMargins(xmlWriter, item, false);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the page size, margins and print flags.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	private void WritePageSetup(XmlTextWriter xmlWriter, ExcelPrintOptions item)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097759));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092790), StringTable.GetLabel(-535092749));

		if (!item.Portrait)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097057), StringTable.GetLabel(-535367083));

		CellLength width;
		CellLength height;

		// A missing paper-size code falls back to 9 for the table lookup. The custom sizes crtt
		// and crtu are used only when the lookup fails, the code is exactly 0 and both sizes are
		// set. A null code never takes that path, because a null code compared with 0 is false.
		GetPaperDimensions(item.crtk.GetValueOrDefault(9), item.Portrait, out width, out height);
		if (width == null && height == null && item.crtk == 0 && item.crtt.HasValue && item.crtu.HasValue)
		{
			width = new CellLength(item.crtt.Value, 0);
			height = new CellLength(item.crtu.Value, 0);
		}

		// When neither the table nor the custom sizes give a size, both dimension attributes are
		// left out.
		if (width != null && height != null)
		{
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097027), width.ToUnitString(this.decimalPlaces));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097055), height.ToUnitString(this.decimalPlaces));
		}

		// The header, footer, left and right margins are always written, each as a length with
		// unit code 0.
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097002),
			new CellLength(item.HeaderMargin, 0).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096966),
			new CellLength(item.FooterMargin, 0).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096991),
			new CellLength(item.LeftMargin, 0).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097194),
			new CellLength(item.RightMargin, 0).ToUnitString(this.decimalPlaces));

		// The start page is written only when UseStartPageNumber is set, so a StartPageNumber
		// alone has no effect.
		if (item.UseStartPageNumber)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097156), item.StartPageNumber.ToString(CultureInfo.InvariantCulture));

		if (item.PrintPagesInRows)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097143), StringTable.GetLabel(-535368708));

		WritePrintFlags(xmlWriter, item);

		// Both fit counts must be positive: a width of 1 with a height of 0 writes neither.
		if (item.FitWorksheetHeightToPages > 0 && item.FitWorksheetWidthToPages > 0)
		{
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097293), item.FitWorksheetWidthToPages.ToString(CultureInfo.InvariantCulture));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097254), item.FitWorksheetHeightToPages.ToString(CultureInfo.InvariantCulture));
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the comments, headings and gridlines print flags.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	private static void WritePrintFlags(XmlTextWriter xmlWriter, ExcelPrintOptions item)
	{
		// Starts from a base label and appends one fragment for each flag that is set; either
		// notes option adds the same fragment once. The attribute is written only when at least
		// one fragment was added, so the base label alone never appears.
		string addedPrintOption = StringTable.GetLabel(-535092753);
		bool wasPrintOptionsAdded = false;

		if (item.PrintCellNotes || item.PrintNotesSheetEnd)
		{
			wasPrintOptionsAdded = true;
			addedPrintOption += StringTable.GetLabel(-535092935);
		}

		if (item.PrintHeadings)
		{
			wasPrintOptionsAdded = true;
			addedPrintOption += StringTable.GetLabel(-535092948);
		}

		if (item.PrintGridlines)
		{
			wasPrintOptionsAdded = true;
			addedPrintOption += StringTable.GetLabel(-535092901);
		}

		if (wasPrintOptionsAdded)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097098), addedPrintOption);
	}

	/// <summary>
	/// Writes the header or footer margins.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	/// <param name="header">If set to <c>true</c> [header].</param>
	private void WritePageMargins(XmlTextWriter xmlWriter, ExcelPrintOptions item, bool header)
	{
		// Writes one header or footer wrapper containing one inner element. The first value is the
		// page margin minus the header or footer margin: a top of 1.0 and a header margin of 0.3
		// give 0.7. The left, right and one more margin are written as default CellLength values,
		// and header chooses the name of that last one.
		string elementName = header ? StringTable.GetLabel(-535096956) : StringTable.GetLabel(-535096915);

		xmlWriter.WriteStartElement(elementName);

		xmlWriter.WriteStartElement(StringTable.GetLabel(-535096874));

		double hf = header ? item.TopMargin - item.HeaderMargin : item.BottomMargin - item.FooterMargin;

		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096853), new CellLength(hf, 0).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096991),
			new CellLength().ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097194),
			new CellLength().ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(header ? StringTable.GetLabel(-535096966) : StringTable.GetLabel(-535097002),
			new CellLength().ToUnitString(this.decimalPlaces));

		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteHeaderFooters(XmlTextWriter xmlWriter)
	{
		// Writes one entry per registered header/footer key, in the dictionary's enumeration
		// order.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097428));
		foreach (KeyValuePair<HeaderFooterKey, string> record in this.registry.headerFooterIds)
			WriteHeaderFooterEntry(xmlWriter, record.Key, record.Value);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Each entry carries its own ID and the print-options ID, then four sections in order: default
	/// header, even header, default footer, even footer. For the default page, both the content and
	/// the presence flag need ctjn() plus csoy() or csoz(). For the even page, the content needs
	/// csoy() or csoz() but the presence flag needs only HasEvenPage, so an even page lacking that
	/// part is written as present but empty.
	/// </summary>
	private static void WriteHeaderFooterEntry(XmlTextWriter xmlWriter, HeaderFooterKey item, string id)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097702));

		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535098392), id);
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097726), item.name);

		SheetHeaderFooter headerFooter = item.headerFooter;
		if (headerFooter != null)
		{
			WriteHeaderFooterSection(xmlWriter, StringTable.GetLabel(-535097681),
				headerFooter.ctjn() && headerFooter.DefaultPage.csoy() ? headerFooter.DefaultPage.Header : null,
				headerFooter.ctjn() && headerFooter.DefaultPage.csoy());
			WriteHeaderFooterSection(xmlWriter, StringTable.GetLabel(-535097646),
				headerFooter.HasEvenPage && headerFooter.EvenPage.csoy() ? headerFooter.EvenPage.Header : null,
				headerFooter.HasEvenPage);
			WriteHeaderFooterSection(xmlWriter, StringTable.GetLabel(-535097606),
				headerFooter.ctjn() && headerFooter.DefaultPage.csoz() ? headerFooter.DefaultPage.Footer : null,
				headerFooter.ctjn() && headerFooter.DefaultPage.csoz());
			WriteHeaderFooterSection(xmlWriter, StringTable.GetLabel(-535097619),
				headerFooter.HasEvenPage && headerFooter.EvenPage.csoz() ? headerFooter.EvenPage.Footer : null,
				headerFooter.HasEvenPage);
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a header or footer section.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="name">The name.</param>
	/// <param name="header">The header.</param>
	/// <param name="hasHeaderFooter">if set to <c>true</c> [has header footer].</param>
	private static void WriteHeaderFooterSection(XmlTextWriter xmlWriter, string name, HeaderFooter header, bool hasHeaderFooter)
	{
		// A section has content when the presence flag is set, the header is not null, and at
		// least one region has its flag (csom, cson, csoo) set and csph() false. Without content,
		// only an attribute carrying the presence flag is written. When only the center region has
		// content, its text is written directly with no region element. Otherwise, each region
		// goes into its own optional element.
		xmlWriter.WriteStartElement(name);

		bool hasContent = hasHeaderFooter && header != null &&
			(header.csom() && !header.LeftSection.csph() ||
			 header.cson() && !header.CenterSection.csph() ||
			 header.csoo() && !header.RightSection.csph());

		if (!hasContent)
		{
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097835),
				hasHeaderFooter ? StringTable.GetLabel(-535675937) : StringTable.GetLabel(-535675963));
		}
		else if ((!header.csom() || header.LeftSection.csph()) && (!header.csoo() || header.RightSection.csph()))
		{
			// Reached only when the left and right regions are absent, so hasContent means the
			// center region has content.
			WriteHeaderFooterText(xmlWriter, header.CenterSection.Content);
		}
		else
		{
			WriteOptionalElement(xmlWriter, StringTable.GetLabel(-535097799),
				header.csom() ? header.LeftSection.Content : null);
			WriteOptionalElement(xmlWriter, StringTable.GetLabel(-535097823),
				header.cson() ? header.CenterSection.Content : null);
			WriteOptionalElement(xmlWriter, StringTable.GetLabel(-535097781),
				header.csoo() ? header.RightSection.Content : null);
		}

		xmlWriter.WriteEndElement();
	}

	private static void WriteOptionalElement(XmlTextWriter xmlWriter, string name, string content)
	{
		// Null or empty content writes nothing, so a region that is flagged but empty gets no
		// element.
		if (string.IsNullOrEmpty(content))
			return;

		xmlWriter.WriteStartElement(name);
		WriteHeaderFooterText(xmlWriter, content);
		xmlWriter.WriteEndElement();
	}

	private void QueueStylesPart()
	{
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535095316), StringTable.GetLabel(-535491222));
		this.QueuePart(entry, this.WriteStylesPart);
	}

	private void WriteStylesPart(Stream stream)
	{
		using (XmlTextWriter xmlWriter = CreateXmlWriter(stream))
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535095551));

			// Writes the same root attributes and font list as the workbook part, followed by
			// every registered cell format and then the sheets.
			this.CopyRootAttributes(xmlWriter);
			this.WriteFontNames(xmlWriter);
			this.WriteCellFormats(xmlWriter);
			this.WriteSheets(xmlWriter);

			xmlWriter.WriteEndElement();
		}
	}

	private void CopyRootAttributes(XmlTextWriter xmlWriter)
	{
		// The attributes come from the first child of the selected template node, not from the
		// node itself.
		this.CopyTemplateAttributes(xmlWriter, StringTable.GetLabel(-535092905));
	}

	private void WriteFontNames(XmlTextWriter xmlWriter)
	{
		// One entry per registered font. Both attributes hold the same name because each key maps
		// to itself.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535098243));

		foreach (KeyValuePair<string, string> item in this.registry.fontNames)
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535095403));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535098392), item.Value);
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095365), item.Key);
			xmlWriter.WriteEndElement();
		}

		xmlWriter.WriteEndElement();
	}

	private void WriteCellFormats(XmlTextWriter xmlWriter)
	{
		// Registry entries carry no parent or relationship ID, unlike the package-part entries
		// written by WriteNumberFormats.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097458));

		foreach (KeyValuePair<CellFormatRecord, string> item in this.registry.formatIds)
		{
			this.WriteFormatEntry(xmlWriter, item.Key, item.Value, null, null);
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a format entry.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	/// <param name="name">The name.</param>
	/// <param name="parentName">The parent name.</param>
	/// <param name="relationshipId">The relationship identifier.</param>
	private void WriteFormatEntry(XmlTextWriter xmlWriter, CellFormatRecord item, string name,
		string parentName, string relationshipId)
	{
		// The record's kind selects the element name below and which body the switch writes. Kinds
		// the switch does not list get only the attributes.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097570));

		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535098392), name);

		if (parentName != null)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097219), parentName);

		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097600), TableElementNames.ToElementName(item.byoc));

		if (relationshipId != null)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096446), relationshipId);

		if (item != null)
		{
			string numberFormatId;
			// A number format gets its ID attribute only if RegisterStyle accepted it; a format
			// rejected by IsNumberFormat produces no attribute.
			if (item.byoi()?.NumberFormat != null && this.registry.numberFormatIds.TryGetValue(item.byoi().NumberFormat, out numberFormatId))
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535097242), numberFormatId);
		}

		// Table records carry the header/footer ID stored in byoe.bhtv by RegisterWorksheet or
		// WriteSheet.
		if (item.byoc == ElementKind2.Table)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096416), item.byoe.bhtv);

		switch (item.byoc)
		{
			// Cell records write their font only when byoh() holds, then their style properties
			// and horizontal alignment. Rows and columns write their dimension defaults, tables
			// their visibility, and text records only their font.
			case ElementKind2.TableCell:
				if (item.byoh())
					this.WriteFontEntry(xmlWriter, item.byoi().Font);
				this.WriteCellStyleProperties(xmlWriter, item.byoi());
				this.WriteAlignment(xmlWriter, item.byoi());
				break;
			case ElementKind2.TableColumn:
			case ElementKind2.TableRow:
				this.WriteDimensionDefaults(xmlWriter, item.byod, item.byoc == ElementKind2.TableRow);
				break;
			case ElementKind2.Table:
				WriteSheetVisibility(xmlWriter, item.byoe);
				break;
			case ElementKind2.Text:
				this.WriteFontEntry(xmlWriter, item.byof.abgv);
				break;
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the font properties that differ from the normal style.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="font">The font.</param>
	private void WriteFontEntry(XmlTextWriter xmlWriter, ExcelFont font)
	{
		// The whole font element is skipped when crnw() equals the normal style's
		// ctqd().GetBorder() value. Inside, each attribute appears only when it differs from a
		// default, and most values are written under three attribute names at once.
		if (!font.crnw().Equals(this.GetWorkbook().Styles.Normal.ctqd().GetBorder()))
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535097549));

			if (font.Color.ctnf() != 0)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096478), FormatColor(font.Color));

			// Weight 400 writes nothing and 700 writes a fixed label. Any other weight is written
			// as its number, so 600 becomes "600".
			if (font.Weight != 400)
			{
				string value;
				if (font.Weight == 700)
				{
					value = StringTable.GetLabel(-535399269);
				}
				else
				{
					value = font.Weight.ToString(CultureInfo.InvariantCulture);
				}
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096687), value);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092879), value);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093089), value);
			}

			if (font.Italic)
			{
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096698), StringTable.GetLabel(-535400415));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093057), StringTable.GetLabel(-535400415));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093028), StringTable.GetLabel(-535400415));
			}

			// Every underline style except None writes three fixed attributes, and Double and
			// DoubleAccounting add one more.
			if (font.UnderlineStyle != UnderlineStyle.None)
			{
				if (font.UnderlineStyle == UnderlineStyle.Double || font.UnderlineStyle == UnderlineStyle.DoubleAccounting)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096596), StringTable.GetLabel(-535365228));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096662), StringTable.GetLabel(-535367285));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096629), StringTable.GetLabel(-535804490));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092997), StringTable.GetLabel(-535093220));
			}

			if (font.Strikeout)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096820), StringTable.GetLabel(-535367285));

			// The size is written only when it differs from the normal font's size, as a unit-6
			// length with four decimals regardless of decimalPlaces.
			if (font.Size != this.GetWorkbook().Styles.Normal.Font.Size)
			{
				string size = new CellLength(font.Size, 6).ToUnitString(4);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096800), size);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093235), size);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093207), size);
			}

			if (font.Name != this.GetWorkbook().Styles.Normal.Font.Name)
			{
				// The indexer throws for a name that was never registered. RegisterStyle adds it
				// for every record whose byoj() holds.
				string fontName = this.registry.fontNames[font.Name];
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096749), fontName);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093161), fontName);
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093133), fontName);
			}

			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes the cell style properties.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	private void WriteCellStyleProperties(XmlTextWriter xmlWriter, CellStyle item)
	{
		if (item == null)
			return;

		xmlWriter.WriteStartElement(StringTable.GetLabel(-535096371));

		string verticalAlignment;
		VerticalAlignmentStyle vertical = item.VerticalAlignment;
		// Only Top and Center have their own labels; every other vertical alignment shares the
		// third.
		if (vertical == VerticalAlignmentStyle.Top)
			verticalAlignment = StringTable.GetLabel(-535371736);
		else if (vertical == VerticalAlignmentStyle.Center)
			verticalAlignment = StringTable.GetLabel(-535365830);
		else
			verticalAlignment = StringTable.GetLabel(-535371742);
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096711), verticalAlignment);

		if (item.IsTextVertical)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096732), StringTable.GetLabel(-535095926));

		ExcelFillPattern fillPattern = item.FillPattern;
		// Only the pattern's foreground color is written, and only when a pattern is set.
		if (fillPattern.PatternStyle != FillPatternStyle.None)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095932), FormatColor(fillPattern.PatternForegroundColor));

		this.WriteBorders(xmlWriter, item.Borders);

		if (item.WrapText)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095890), StringTable.GetLabel(-535370648));

		if (item.Rotation != 0)
		{
			// A negative rotation is shifted into the positive range, so -45 becomes 315, while 90
			// stays 90.
			int rotation = item.Rotation < 0 ? item.Rotation + 360 : item.Rotation;
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095853), rotation.ToString(CultureInfo.InvariantCulture));
		}

		// Locked and visible, the default, writes nothing. Unlocked and visible gets one label,
		// locked and hidden another, and the remaining case, hidden and unlocked, ends with the
		// last label in the else branch.
		if (item.FormulaHidden || !item.Locked)
		{
			string lockedOrHiddenString = null;
			if (!item.FormulaHidden && !item.Locked)
				lockedOrHiddenString = StringTable.GetLabel(-535672395);
			else if (item.FormulaHidden && item.Locked)
				lockedOrHiddenString = StringTable.GetLabel(-535095833);
			else
			{
				if (item.Locked)
					lockedOrHiddenString = StringTable.GetLabel(-535096062);
				if (item.FormulaHidden)
					lockedOrHiddenString = StringTable.GetLabel(-535096014);
			}
			if (lockedOrHiddenString != null)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095810), lockedOrHiddenString);
		}

		// Shrink-to-fit uses the same label that marks a true value elsewhere in this class.
		if (item.ShrinkToFit)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096025), StringTable.GetLabel(-535675937));

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the borders.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	private void WriteBorders(XmlTextWriter xmlWriter, CellBorders item)
	{
		if (item == null)
			return;

		var left = item[IndividualBorder.Left];
		var right = item[IndividualBorder.Right];
		var top = item[IndividualBorder.Top];
		var bottom = item[IndividualBorder.Bottom];

		// Sides count as uniform when their colors match and their styles match after
		// NormalizeLineStyle, which folds every style except None and DoubleLine into Thin. A thin
		// left and a dashed top of the same color are therefore uniform, and the single combined
		// attribute then carries the left side's exact style for all four.
		if (AreBordersUniform(left, right) && AreBordersUniform(left, top) && AreBordersUniform(left, bottom))
		{
			this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096087), StringTable.GetLabel(-535092335), left);
		}
		else
		{
			this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096268), StringTable.GetLabel(-535092289), left);
			this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096231), StringTable.GetLabel(-535092270), right);
			this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096295), StringTable.GetLabel(-535092234), top);
			this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096307), StringTable.GetLabel(-535092472), bottom);
		}
		// Diagonals are written separately in both cases. The down diagonal passes the same name
		// for style and color, which turns off the extra double-line attribute in WriteBorderSide.
		this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096241), StringTable.GetLabel(-535092435),
			item[IndividualBorder.DiagonalUp]);
		this.WriteBorderSide(xmlWriter, StringTable.GetLabel(-535096214), StringTable.GetLabel(-535096214),
			item[IndividualBorder.DiagonalDown]);
	}

	private static bool AreBordersUniform(CellBorder left, CellBorder right)
	{
		return (left.LineColor == right.LineColor) &&
			(NormalizeLineStyle(left.LineStyle) == NormalizeLineStyle(right.LineStyle));
	}

	private static LineStyle NormalizeLineStyle(LineStyle lineStyle)
	{
		// Only None and DoubleLine keep their identity, because each changes the output in its own
		// way in WriteBorderSide.
		switch (lineStyle)
		{
			case LineStyle.None: return LineStyle.None;
			case LineStyle.DoubleLine: return LineStyle.DoubleLine;
			default: return LineStyle.Thin;
		}
	}

	/// <summary>
	/// Writes a border side.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="borderStyleAttributeName">Name of the border style attribute.</param>
	/// <param name="borderColorAttributeName">Name of the border color attribute.</param>
	/// <param name="border">The border.</param>
	private void WriteBorderSide(XmlTextWriter xmlWriter, string borderStyleAttributeName, string borderColorAttributeName,
		CellBorder border)
	{
		// Each line style maps to a multiple of the base width plus a pattern label. Hair uses the
		// base width as it is, Dashed four times it, Medium ten times, Thick and DoubleLine
		// sixteen times, and unlisted styles four times with the same pattern as Medium. None
		// returns without writing anything.
		string border_style;
		switch (border.LineStyle)
		{
			case LineStyle.None:
				return;
			case LineStyle.Medium:
				border_style = this.FormatBorderWidth(10) + StringTable.GetLabel(-535092401);
				break;
			case LineStyle.Dashed:
				border_style = this.FormatBorderWidth(4) + StringTable.GetLabel(-535092355);
				break;
			case LineStyle.MediumDashed:
				border_style = this.FormatBorderWidth(10) + StringTable.GetLabel(-535092355);
				break;
			case LineStyle.MediumDashDot:
			case LineStyle.MediumDashDotDot:
			case LineStyle.SlantDashDot:
				border_style = this.FormatBorderWidth(10) + StringTable.GetLabel(-535092372);
				break;
			case LineStyle.Hair:
				border_style = this.FormatBorderWidth(1) + StringTable.GetLabel(-535092372);
				break;
			case LineStyle.Dotted:
			case LineStyle.DashDot:
			case LineStyle.DashDotDot:
				border_style = this.FormatBorderWidth(4) + StringTable.GetLabel(-535092372);
				break;
			case LineStyle.Thick:
				border_style = this.FormatBorderWidth(16) + StringTable.GetLabel(-535092401);
				break;
			case LineStyle.DoubleLine:
				border_style = this.FormatBorderWidth(16) + StringTable.GetLabel(-535092581);
				break;
			default:
				border_style = this.FormatBorderWidth(4) + StringTable.GetLabel(-535092401);
				break;
		}
		// The color is appended to the width and pattern in the same attribute value.
		xmlWriter.WriteAttributeString(borderStyleAttributeName, border_style + FormatColor(border.LineColor));
		// A double line also writes a second attribute built from the 4 and 9 multiples, unless
		// both attribute names are the same.
		if (border.LineStyle == LineStyle.DoubleLine && borderColorAttributeName != borderStyleAttributeName)
			xmlWriter.WriteAttributeString(borderColorAttributeName,
				string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535092598), this.FormatBorderWidth(4),
					this.FormatBorderWidth(9)));
	}

	/// <summary>
	/// Formats a border width as a multiple of the base width.
	/// </summary>
	/// <param name="decimalFactor">The decimal factor.</param>
	/// <returns></returns>
	private string FormatBorderWidth(double decimalFactor)
	{
		// A factor of 1 writes the base length as it is. Any other factor reads the base in unit
		// 3, multiplies it and writes a new unit-3 length, so a factor of 10 gives ten times the
		// base value.
		if (decimalFactor != 1)
			return new CellLength(this.pointsConverter.GetValue(3) * decimalFactor, 3).ToUnitString(this.decimalPlaces);
		else
			return this.pointsConverter.ToUnitString(this.decimalPlaces);
	}

	/// <summary>
	/// Writes the horizontal alignment.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="item">The item.</param>
	private void WriteAlignment(XmlTextWriter xmlWriter, CellStyle item)
	{
		if (item == null)
			return;

		// The element is written for a nonzero indent, or for an alignment other than General and
		// Fill. Fill with indent 0 writes nothing, while Fill with indent 2 writes an element
		// holding only the indent.
		if (item.Indent != 0 || ((item.HorizontalAlignment != HorizontalAlignmentStyle.General) &&
			(item.HorizontalAlignment != HorizontalAlignmentStyle.Fill)))
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535096337));
			if (item.HorizontalAlignment != HorizontalAlignmentStyle.General)
			{
				string horizontal = null, justifyLastLine = null;
				// Center and CenterAcross share a label, as do Justify and Distributed, with
				// Distributed adding one more attribute. Fill and any unlisted style leave
				// horizontal null and write no alignment attribute.
				switch (item.HorizontalAlignment)
				{
					case HorizontalAlignmentStyle.Left:
						horizontal = StringTable.GetLabel(-535578811);
						break;
					case HorizontalAlignmentStyle.Center:
					case HorizontalAlignmentStyle.CenterAcross:
						horizontal = StringTable.GetLabel(-535371681);
						break;
					case HorizontalAlignmentStyle.Right:
						horizontal = StringTable.GetLabel(-535441713);
						break;
					case HorizontalAlignmentStyle.Justify:
						horizontal = StringTable.GetLabel(-535436644);
						break;
					case HorizontalAlignmentStyle.Distributed:
						horizontal = StringTable.GetLabel(-535436644);
						justifyLastLine = StringTable.GetLabel(-535096162);
						break;
				}
				if (horizontal != null)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095999), horizontal);
				if (justifyLastLine != null)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095947), justifyLastLine);
			}
			// The indent is converted with unit code 7.
			if (item.Indent != 0)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096991),
					new CellLength(item.Indent, 7).ToUnitString(this.decimalPlaces));

			xmlWriter.WriteEndElement();
		}
	}

	private static void WriteSheetVisibility(XmlTextWriter xmlWriter, CellFormatExtras extras)
	{
		// Missing extras write nothing. Otherwise bhtw chooses between the true and false labels
		// used elsewhere in this class, followed by the same fixed attribute pair that opens the
		// page setup.
		if (extras == null)
			return;

		xmlWriter.WriteStartElement(StringTable.GetLabel(-535096507));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096177),
			extras.bhtw ? StringTable.GetLabel(-535675937) : StringTable.GetLabel(-535675963));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092790), StringTable.GetLabel(-535092749));
		xmlWriter.WriteEndElement();
	}

	private void WriteDimensionDefaults(XmlTextWriter xmlWriter, PageBreakKey key, bool row)
	{
		// A null key writes nothing. Rows and columns differ only in the element and attribute
		// names, and the break attribute is always written.
		if (key == null)
			return;

		string elementName = row ? StringTable.GetLabel(-535096540) : StringTable.GetLabel(-535096576);
		string attributeName = row ? StringTable.GetLabel(-535096100) : StringTable.GetLabel(-535096141);

		xmlWriter.WriteStartElement(elementName);
		xmlWriter.WriteAttributeString(attributeName, key.Dimension.ToUnitString(this.decimalPlaces));
		// Only a row whose height is exactly 255 in unit 6 gets this extra attribute.
		if (row && key.Dimension.GetValue(6) == 255d)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092548), StringTable.GetLabel(-535675937));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096125),
			key.HasPageBreak ? StringTable.GetLabel(-535800716) : StringTable.GetLabel(-535804490));
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the worksheets and defined names.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	private void WriteSheets(XmlTextWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095521));
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095505));
		xmlWriter.WriteRaw(StringTable.GetLabel(-535092513));

		if (this.GetWorkbook().Protected)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095656), StringTable.GetLabel(-535675937));

		ExcelWorksheetCollection worksheets = this.GetWorkbook().Worksheets;

		// The number of sheets written can be capped at 5 when an arithmetic check on the
		// workbook's criu and criv fields matches, there are more than 5 sheets, and the session
		// state does not allow the trial. With 8 sheets, only the first 5 are then written.
		// WriteBookViews applies a similar cap to sheet views.
		int countOfWorksheetsToProcess = worksheets.Count;
		if (this.GetWorkbook().criu - this.GetWorkbook().criv + 7 == 157 && countOfWorksheetsToProcess > 5 && !this.GetSessionState().IsTrialAllowed())
			countOfWorksheetsToProcess = 5;

		for (int i = 0; i < countOfWorksheetsToProcess; i++)
			this.WriteSheet(xmlWriter, worksheets[i], i);

		// Defined names follow the sheets inside the same container.
		this.WriteDefinedNames(xmlWriter);

		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a worksheet.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="worksheet">The worksheet.</param>
	/// <param name="sheetIndex">Index of the worksheet.</param>
	private void WriteSheet(XmlTextWriter xmlWriter, ExcelWorksheet worksheet, int sheetIndex)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095480));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095624), worksheet.Name);

		// Rebuilt exactly as in RegisterWorksheet, including the header/footer ID, so GetFormatId
		// finds the registered record.
		CellFormatRecord record = new CellFormatRecord(worksheet);
		record.byoe.bhtv = this.registry.headerFooterIds[this.CreatePrintKey(worksheet)];
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095391), this.GetFormatId(record));

		if (worksheet.Protected)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095642), StringTable.GetLabel(-535675937));

		List<ExcelPicture> anchoredPictures, floatingPictures;
		// Free-floating pictures go into one drawing block ahead of the columns and rows. Anchored
		// pictures are written later, inside the cell at their From position.
		SplitPictures(worksheet.Pictures, out anchoredPictures, out floatingPictures);
		if (floatingPictures.Count > 0)
			this.WriteDrawingPictures(xmlWriter, floatingPictures);

		// Each anchored picture's From cell receives blank cell data before WriteCells walks the
		// allocated cells. PrepareWorksheets makes the same call for cell [0,0].
		foreach (ExcelPicture picture in anchoredPictures)
		{
			AnchorCell from = picture.Position.From;
			worksheet.Cells[from.Row.Index, from.Column.Index].cqxq().aymm(CellDataFactory.BlankCellData, true);
		}

		// A sheet-level named range with the table's label is written as one attribute, but only
		// when it resolves to a range. The value is the quoted sheet, a separator and the start
		// position, a range separator, then the quoted sheet, the separator and the end position.
		NamedRange namedRange = worksheet.NamedRanges[StringTable.GetLabel(-535508763)];
		if (namedRange != null && namedRange.Range != null)
		{
			string sheetName = CellReferenceFormatter.Quote(worksheet.Name);
			string reference = string.Concat(new string[]
			{
				sheetName, StringTable.GetLabel(-535607933), namedRange.Range.StartPosition,
				StringTable.GetLabel(-535622782), sheetName, StringTable.GetLabel(-535607933), namedRange.Range.EndPosition
			});
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095604), reference);
		}

		int[] rowRange = null;
		int[] columnRange = null;
		int[][] ranges;
		// A sheet without print titles passes null ranges, so WriteDimensions opens no print-title
		// element for it.
		if (this.printTitleRanges.TryGetValue(worksheet.Name, out ranges))
		{
			rowRange = ranges[0];
			columnRange = ranges[1];
		}

		// The column count is the larger of the used range's last column plus one and the
		// allocated column count. A used range ending at index 7 with 5 allocated columns gives 8,
		// with 12 allocated it gives 12, and with no used range it is the allocated count.
		int columnCount = 0;
		CellRange usedRange = worksheet.GetUsedCellRange(false);
		if (usedRange != null)
			columnCount = usedRange.LastColumnIndex + 1;
		if (columnCount < worksheet.Columns.Count)
			columnCount = worksheet.Columns.Count;

		// Columns come before rows and get no pictures. Rows get the anchored list, which
		// WriteCells consumes as it goes.
		this.WriteDimensions(xmlWriter, worksheet.Columns, sheetIndex, columnCount, null, columnRange);
		this.WriteDimensions(xmlWriter, worksheet.Rows, sheetIndex, columnCount, anchoredPictures, rowRange);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Fills second from the first corner and first from the last corner, each as {column, row}. A
	/// corner whose column or row is -1, as the parser reports for a missing part, gives null for
	/// that array.
	/// </summary>
	private static void ParseCellReference(out string sheetName, out int[] first, out int[] second, string reference)
	{
		int firstColumn, firstRow, lastColumn, lastRow;
		CellReferenceParser.bgvo(reference, out sheetName, out firstColumn, out firstRow, out lastColumn, out lastRow);

		if (firstColumn != -1 && firstRow != -1)
			second = new int[] { firstColumn, firstRow };
		else
			second = null;

		if (lastColumn != -1 && lastRow != -1)
			first = new int[] { lastColumn, lastRow };
		else
			first = null;
	}

	/// <summary>
	/// Sorts anchored pictures with PictureComparer because IsPictureAnchor only ever checks the
	/// head of the list. Each picture is found only if this order matches the order in which rows
	/// and cells are written.
	/// </summary>
	private static void SplitPictures(ExcelPictureCollection pictures, out List<ExcelPicture> anchoredPictures,
		out List<ExcelPicture> floatingPictures)
	{
		anchoredPictures = new List<ExcelPicture>();
		floatingPictures = new List<ExcelPicture>();

		foreach (ExcelPicture picture in pictures)
		{
			if (picture.Position.Mode == PositioningMode.FreeFloating)
				floatingPictures.Add(picture);
			else
				anchoredPictures.Add(picture);
		}

		anchoredPictures.Sort(new PictureComparer());
	}

	/// <summary>
	/// All free-floating pictures are written with a null sheet name, since only anchored pictures
	/// write a To reference.
	/// </summary>
	private void WriteDrawingPictures(XmlTextWriter xmlWriter, List<ExcelPicture> pictures)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095563));
		foreach (ExcelPicture picture in pictures)
			this.WritePicture(xmlWriter, picture, null);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a picture with its position.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="picture">The picture.</param>
	/// <param name="sheetName">Name of the sheet.</param>
	private void WritePicture(XmlTextWriter xmlWriter, ExcelPicture picture, string sheetName)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095020));
		// The index attribute is the picture's 1-based position in its derh collection.
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092727),
			(picture.derh.IndexOf(picture) + 1).ToString(CultureInfo.InvariantCulture));

		CellLength left, top;
		FilterDefaults bounds = picture.Position.crhf();
		// Free-floating pictures take left and top from the bounds in unit 3. Anchored pictures
		// take them from the From cell offsets in unit 9 and also write the To cell reference,
		// qualified by sheetName, with its offsets.
		if (picture.Position.Mode == PositioningMode.FreeFloating)
		{
			left = new CellLength(bounds.pae(), 3);
			top = new CellLength(bounds.pag(), 3);
		}
		else
		{
			AnchorCell from = picture.Position.From;
			left = new CellLength(from.ColumnOffset, 9);
			top = new CellLength(from.RowOffset, 9);

			AnchorCell to = picture.Position.To;
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094521), CellReferenceFormatter.FormatAnchor(sheetName, to));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094492), new CellLength(to.ColumnOffset, 9).ToUnitString(this.decimalPlaces));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094442), new CellLength(to.RowOffset, 9).ToUnitString(this.decimalPlaces));
		}

		// pam() and pao() of the same bounds are written in both modes.
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094274), new CellLength(bounds.pam(), 3).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094290), new CellLength(bounds.pao(), 3).ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094497), left.ToUnitString(this.decimalPlaces));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094517), top.ToUnitString(this.decimalPlaces));

		this.WritePictureProperties(xmlWriter, picture);

		xmlWriter.WriteEndElement();
	}

	private void WritePictureProperties(XmlTextWriter xmlWriter, ExcelPicture picture)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094419));
		// The first time a picture's stream is seen, GetPictureFileName also requests its image
		// part.
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094317), this.GetPictureFileName(picture));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092676), StringTable.GetLabel(-535092691));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092646), StringTable.GetLabel(-535373046));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092661), StringTable.GetLabel(-535092609));
		xmlWriter.WriteEndElement();
	}

	private string GetFormatId(CellFormatRecord record)
	{
		// The indexer throws for a record that was never registered.
		return this.registry.formatIds[record];
	}

	/// <summary>
	/// Writes the rows or columns of a worksheet.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="items">The rows or columns.</param>
	/// <param name="sheetIndex">Index of the worksheet.</param>
	/// <param name="columnCount">The column count.</param>
	/// <param name="pictures">The anchored pictures.</param>
	/// <param name="range">The first and last index of the print titles.</param>
	private void WriteDimensions(XmlTextWriter xmlWriter, ExcelRowColumnCollectionBase items, int sheetIndex,
		int columnCount, List<ExcelPicture> pictures, int[] range)
	{
		int count = items.Count;
		int outlineLevel = 0;

		// When the arithmetic check on criu, criv and criw matches, limit is the smaller of the
		// item count and criu minus criv. Rows are cut to limit only when there are more than 150
		// of them and the session state does not allow the trial. columnCount is cut to limit for
		// both rows and columns.
		if (this.GetWorkbook().criu - this.GetWorkbook().criv - 15 == 135 ||
			this.GetWorkbook().criw != this.GetWorkbook().criu * 47 + this.GetWorkbook().criv * 59)
		{
			int limit = Math.Min(items.Count, this.GetWorkbook().criu - this.GetWorkbook().criv);
			count = items is ExcelRowCollection && count > 150 && !this.GetSessionState().IsTrialAllowed() ? limit : items.Count;
			columnCount = Math.Min(columnCount, limit);
		}

		for (int i = 0; i < count; i++)
		{
			ExcelColumnRowBase item = items.__ne071ac979366b27ae0ad0875(i);
			ExcelRow row = item as ExcelRow;

			// A print-title element opens before the item at range[0] and closes after the item at
			// range[1], so {2, 3} wraps items 2 and 3.
			if (range != null && range[0] == i)
				xmlWriter.WriteStartElement(row != null ? StringTable.GetLabel(-535094823) : StringTable.GetLabel(-535094856));

			// outlineLevel is passed by reference, so groups opened for one item stay open across
			// the items that follow.
			this.WriteRowOrColumn(xmlWriter, item, sheetIndex, 1, pictures, ref outlineLevel, columnCount);

			if (range != null && range[1] == i)
				xmlWriter.WriteEndElement();
		}

		// Groups still open after the last item are closed here, before the filler column.
		for (int i = 0; i < outlineLevel; i++)
			xmlWriter.WriteEndElement();

		// Columns missing up to columnCount are written as one element with a repeat count: with
		// columnCount 8 and 5 columns, one element repeats 3 times. Its null item skips the
		// outline changes and the format ID.
		if (items is ExcelColumnCollection && columnCount > items.Count)
			this.WriteRowOrColumn(xmlWriter, null, sheetIndex, columnCount - items.Count, pictures, ref outlineLevel, columnCount);
	}

	/// <summary>
	/// Writes a row or column with its outline groups.
	/// </summary>
	private void WriteRowOrColumn(XmlTextWriter xmlWriter, ExcelColumnRowBase item, int sheetIndex, int repeatCount,
		List<ExcelPicture> pictures, ref int outlineLevel, int columnCount)
	{
		ExcelRow row = item as ExcelRow;
		bool groupClosed = false;

		if (item != null && item.OutlineLevel != outlineLevel)
		{
			// Going deeper opens one group element per level, so moving from 0 to 2 opens two; a
			// hidden item puts the hidden attribute on the innermost group just opened. Going
			// shallower closes the difference and records that a group closed here.
			if (item.OutlineLevel > outlineLevel)
			{
				string groupName = row != null ? StringTable.GetLabel(-535094884) : StringTable.GetLabel(-535095683);
				for (int i = outlineLevel; i < item.OutlineLevel; i++)
					xmlWriter.WriteStartElement(groupName);

				if (item.Hidden)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535096177), StringTable.GetLabel(-535675963));
			}
			else
			{
				groupClosed = true;
				for (int i = item.OutlineLevel; i < outlineLevel; i++)
					xmlWriter.WriteEndElement();
			}
			outlineLevel = item.OutlineLevel;
		}

		xmlWriter.WriteStartElement(row != null ? StringTable.GetLabel(-535095807) : StringTable.GetLabel(-535095784));

		if (repeatCount > 1)
			xmlWriter.WriteAttributeString(row != null ? StringTable.GetLabel(-535095035) : StringTable.GetLabel(-535094841),
				repeatCount.ToString(CultureInfo.InvariantCulture));

		if (item != null)
		{
			// The row or column record must have been registered in RegisterWorksheet.
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095391),
				this.registry.formatIds[row != null ? new CellFormatRecord(row) : new CellFormatRecord((ExcelColumn)item)]);

			if (item.Hidden)
			{
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095002), StringTable.GetLabel(-535094963));
			}
			else if (item.Collapsed)
			{
				// A collapsed, visible item gets the collapsed attribute only if it did not just
				// close a group and its next sibling sits at the same outline level. The last item
				// has no sibling, so only the first condition applies to it.
				ExcelColumnRowBase next = GetNextSibling(item);
				if (next != null && next.OutlineLevel != item.OutlineLevel)
					groupClosed = true;

				if (!groupClosed)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095002), StringTable.GetLabel(-535794989));
			}

			// Only rows contain cells; column elements end here.
			if (row != null)
				this.WriteCells(xmlWriter, row, sheetIndex, columnCount, pictures);
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Returns the item at the next index of its own collection, or null after the last one.
	/// </summary>
	private static ExcelColumnRowBase GetNextSibling(ExcelColumnRowBase item)
	{
		if (item.Index + 1 < item.__nfc973c6611810485a411b4cd().Count)
			return item.__nfc973c6611810485a411b4cd().__ne071ac979366b27ae0ad0875(item.Index + 1);
		return null;
	}

	/// <summary>
	/// A cell is plain when it has no formula, no comment (cqxu, the test WriteCellContent uses
	/// before writing one), no hyperlink (cqxv, the test used before passing one), no merge and no
	/// value, and its cqxs() equals the given style.
	/// </summary>
	private static bool IsPlainCell(ExcelCell cell, StyleOverrides style)
	{
		return cell.Formula == null && !cell.cqxu() && !cell.cqxv() && cell.MergedRange == null &&
			cell.Value == null && cell.cqxs().Equals(style);
	}

	/// <summary>
	/// Writes the cells of a row, joining runs of plain cells.
	/// </summary>
	private void WriteCells(XmlTextWriter xmlWriter, ExcelRow row, int sheetIndex, int columnCount, List<ExcelPicture> pictures)
	{
		ExcelCellCollection cells = row.AllocatedCells;
		int plainCount = 0;
		ExcelCell plainCell = null;

		for (int i = 0; i < cells.Count; i++)
		{
			ExcelCell cell = cells[i];
			// A cell joins the open run only if it is plain against the run's style (null when no
			// run is open) and is not where the next anchored picture starts. Any other cell,
			// including a plain one with a different style, closes the run and is written alone.
			if (IsPlainCell(cell, plainCell == null ? null : plainCell.cqxs()) && !IsPictureAnchor(row.Index, i, pictures))
			{
				plainCount++;
				plainCell = cell;
			}
			else
			{
				if (plainCount > 0)
				{
					// A run is written once, with its last cell's format and a repeat count. The
					// column index -1 never matches a picture anchor, and anchor cells are kept
					// out of runs by the test above, so their pictures are written with single
					// cells.
					this.WriteCellRun(xmlWriter, plainCell, sheetIndex, row.Index, -1, plainCount, pictures);
					plainCount = 0;
					plainCell = null;
				}
				// A merged cell returns its width, so the loop skips the columns it covers. Width
				// 3 at i = 2 sets i to 4, and the loop step moves on to 5.
				i += this.WriteCellRun(xmlWriter, cell, sheetIndex, row.Index, i, 1, pictures) - 1;
			}
		}

		if (plainCount > 0)
			this.WriteCellRun(xmlWriter, plainCell, sheetIndex, row.Index, -1, plainCount, pictures);

		// Empty cells from the last allocated one up to columnCount are written as one repeated
		// element; a count of zero writes nothing.
		this.WriteCellRun(xmlWriter, null, sheetIndex, row.Index, -1, columnCount - cells.Count, pictures);
	}

	private static bool IsPictureAnchor(int rowIndex, int columnIndex, List<ExcelPicture> pictures)
	{
		// Only the head of the sorted list is checked. pictures must not be null, which holds
		// because only rows reach here, and they always carry the anchored list.
		AnchorCell from = pictures.Count > 0 ? pictures[0].Position.From : null;
		return from != null && from.Row.Index == rowIndex && from.Column.Index == columnIndex;
	}

	/// <summary>
	/// Writes a cell or a run of equal cells.
	/// </summary>
	/// <returns>The number of columns the cell spans.</returns>
	private int WriteCellRun(XmlTextWriter xmlWriter, ExcelCell cell, int sheetIndex, int rowIndex, int columnIndex,
		int count, List<ExcelPicture> pictures)
	{
		// A zero count writes nothing and reports zero columns.
		if (count == 0)
			return 0;

		bool isFirstRow = true;
		int width = 1;
		CellRange mergedRange = null;

		if (cell != null)
		{
			mergedRange = cell.MergedRange;
			// A merged cell takes the merge's width. Only the merge's first row writes the cell
			// element; later rows write only covered cells.
			if (mergedRange != null)
			{
				width = mergedRange.Width;
				isFirstRow = rowIndex == mergedRange.FirstRowIndex;
			}
		}

		if (isFirstRow)
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535095753));

			if (count > 1)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094841), count.ToString(CultureInfo.InvariantCulture));

			if (cell != null)
			{
				if (mergedRange != null)
				{
					int height = mergedRange.Height;
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094916), width.ToString(CultureInfo.InvariantCulture));
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095137), height.ToString(CultureInfo.InvariantCulture));
				}

				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095391), this.registry.formatIds[new CellFormatRecord(cell)]);

				// The formula is written with a fixed label prefix.
				if (cell.Formula != null)
					xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095043), string.Concat(StringTable.GetLabel(-535095071), cell.Formula));

				object value = cell.Value;
				// This step applies only when ctpc is false, the cell is on a sheet past index 4
				// or a row at index 150 or beyond, it has a value, and the session state allows
				// the trial. Each such value lowers the session's usage count by one. Once the
				// count drops below zero, it is reset to a random value from 15 to 25 and
				// TrialState.LicenseText is written in place of the cell's value.
				if (!SpreadsheetInfo.ctpc)
				{
					if (sheetIndex > 4 || rowIndex + 5 > 154)
					{
						if (cell.Value != null && this.GetSessionState().IsTrialAllowed())
						{
							TrialState state = this.GetSessionState();
							int remaining = state.GetUsageCount() - 1;
							state.SetUsageCount(remaining);
							if (remaining < 0)
							{
								this.GetSessionState().SetUsageCount(this.GetSessionState().GetRandom().Next(15, 26));
								value = TrialState.LicenseText;
							}
						}
					}
				}

				string text = null;
				if (value != null)
				{
					string typeName, attributeName;
					GetCellValueType(value, out typeName, out attributeName, out text);
					// The type and value attributes are written only for non-empty text. String
					// values have no value attribute name and appear only as text content.
					if (!string.IsNullOrEmpty(text))
					{
						xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095269), typeName);
						if (attributeName != null)
							xmlWriter.WriteAttributeString(attributeName, text);
					}
				}

				// Content is written even when there is no value text, because comments and
				// pictures are written there too.
				this.WriteCellContent(xmlWriter, cell, text, rowIndex, columnIndex, pictures);
			}

			xmlWriter.WriteEndElement();
		}

		// Covered cells follow the cell. A merge 3 wide writes the cell plus 2 covered cells on
		// its first row, and 3 covered cells on every later row.
		int coveredCount = width - (isFirstRow ? 1 : 0);
		if (coveredCount > 0)
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535095714));
			if (coveredCount > 1)
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094841), coveredCount.ToString(CultureInfo.InvariantCulture));
			xmlWriter.WriteEndElement();
		}

		return width;
	}

	/// <summary>
	/// Gets the value type and text of a cell value.
	/// </summary>
	private static void GetCellValueType(object value, out string typeName, out string attributeName, out string text)
	{
		// The value's type is recognised by comparing its full name with labels. The casts below
		// show which branches handle long, float, double, decimal, bool and DateTime, and the last
		// line shows which handles string.
		string fullName = value.GetType().FullName;

		if (fullName == StringTable.GetLabel(-535092628))
		{
			long number = (long)value;
			// A long within ±999999999999997 is written as a number. A larger one, such as 10^15,
			// falls through to the text case at the end.
			if (number >= -999999999999997L && number <= 999999999999997L)
			{
				attributeName = StringTable.GetLabel(-535094607);
				typeName = StringTable.GetLabel(-535368925);
				text = value.ToString();
				return;
			}
		}
		else if (fullName == StringTable.GetLabel(-535091809) || fullName == StringTable.GetLabel(-535091838) ||
			fullName == StringTable.GetLabel(-535091787) || fullName == StringTable.GetLabel(-535091766) ||
			fullName == StringTable.GetLabel(-535091714) || fullName == StringTable.GetLabel(-535091752))
		{
			// These six type names are written with plain ToString, which uses the current
			// culture, unlike the float, double and decimal branches, which use the invariant
			// culture.
			attributeName = StringTable.GetLabel(-535094607);
			typeName = StringTable.GetLabel(-535368925);
			text = value.ToString();
			return;
		}
		else if (fullName == StringTable.GetLabel(-535091742))
		{
			attributeName = StringTable.GetLabel(-535094607);
			typeName = StringTable.GetLabel(-535368925);
			text = ((float)value).ToString(CultureInfo.InvariantCulture);
			return;
		}
		else if (fullName == StringTable.GetLabel(-535091946))
		{
			attributeName = StringTable.GetLabel(-535094607);
			typeName = StringTable.GetLabel(-535368925);
			// Doubles use a fixed format string with the invariant culture.
			text = ((double)value).ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
			return;
		}
		else if (fullName == StringTable.GetLabel(-535091922))
		{
			attributeName = StringTable.GetLabel(-535094607);
			typeName = StringTable.GetLabel(-535368925);
			text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
			return;
		}
		else if (fullName == StringTable.GetLabel(-535091885))
		{
			attributeName = StringTable.GetLabel(-535094559);
			typeName = StringTable.GetLabel(-535718915);
			// Booleans use the same true and false labels as the other flags in this class.
			text = (bool)value ? StringTable.GetLabel(-535675937) : StringTable.GetLabel(-535675963);
			return;
		}
		else if (fullName == StringTable.GetLabel(-535091848))
		{
			attributeName = StringTable.GetLabel(-535094575);
			typeName = StringTable.GetLabel(-535514838);
			// Dates use a fixed format string with the invariant culture.
			text = ((DateTime)value).ToString(StringTable.GetLabel(-535092072), CultureInfo.InvariantCulture);
			return;
		}

		// Anything unrecognised becomes text with no value attribute: strings as they are, other
		// values through ToString.
		attributeName = null;
		typeName = StringTable.GetLabel(-535547739);
		text = fullName == StringTable.GetLabel(-535091910) ? (string)value : value.ToString();
	}

	/// <summary>
	/// Writes the comment, text and anchored pictures of a cell.
	/// </summary>
	private void WriteCellContent(XmlTextWriter xmlWriter, ExcelCell cell, string text, int rowIndex, int columnIndex,
		List<ExcelPicture> pictures)
	{
		// The comment is written first, then either the rich-text runs or the plain text, each
		// wrapped in the hyperlink when cqxv() holds.
		if (cell.cqxu())
			WriteComment(xmlWriter, cell.Comment);

		TextRuns runs = cell.denw as TextRuns;
		if (runs != null)
			this.WriteRichTextRuns(xmlWriter, runs, cell.cqxv() ? cell.Hyperlink : null);
		else if (!string.IsNullOrEmpty(text))
			WriteTextWithLinks(xmlWriter, text, cell.cqxv() ? cell.Hyperlink : null);

		// Several pictures can share one anchor cell, so the loop keeps writing until the head no
		// longer matches. RemoveAt(0) consumes each picture from the list SplitPictures built, so
		// none is written twice.
		while (IsPictureAnchor(rowIndex, columnIndex, pictures))
		{
			ExcelPicture picture = pictures[0];
			// The owning sheet's name qualifies the picture's To reference.
			this.WritePicture(xmlWriter, picture, cell.Parent.Name);
			pictures.RemoveAt(0);
		}
	}

	private static void WriteTextWithLinks(XmlTextWriter xmlWriter, string text, SpreadsheetHyperlink hyperlink)
	{
		// Lone surrogates are replaced before the text is split.
		text = EscapeInvalidChars(text);
		int start = 0;
		int index = 0;

		// Splits the text on a separator label, and each piece goes into its own paragraph
		// element, wrapped in its own hyperlink element when there is one. Text "a", separator,
		// "b" gives two paragraphs. A trailing separator gives a final empty paragraph, because
		// the last search starts at the end of the text and finds nothing.
		while (index != -1)
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));
			if (hyperlink != null)
			{
				xmlWriter.WriteStartElement(StringTable.GetLabel(-535094396));
				xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094317), GetHyperlinkTarget(hyperlink));
			}

			index = text.IndexOf(StringTable.GetLabel(-535736933), start, StringComparison.Ordinal);
			if (index == -1)
			{
				xmlWriter.WriteString(start == 0 ? text : text.Substring(start));
			}
			else
			{
				xmlWriter.WriteString(text.Substring(start, index - start));
				// Skips two characters past each match, the length the separator is treated as
				// having here and in the other splitting methods.
				start = index + 2;
			}

			if (hyperlink != null)
				xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteRichTextRuns(XmlTextWriter xmlWriter, TextRuns runs, SpreadsheetHyperlink hyperlink)
	{
		// One paragraph stays open across all runs. A separator inside a run closes that
		// paragraph, and its hyperlink, and opens a new one, so the rest of the run and the later
		// runs continue in the new paragraph.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));
		if (hyperlink != null)
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535094396));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094317), GetHyperlinkTarget(hyperlink));
		}

		foreach (FontSpec run in runs)
		{
			string text = run.GetName();
			// A run without its own font is written as a span with no format attribute.
			ExcelFont font = run.HasFont() ? run.GetFont() : null;
			int start = 0;
			int index = 0;

			while (index != -1)
			{
				index = text.IndexOf(StringTable.GetLabel(-535736933), start, StringComparison.Ordinal);
				if (index == -1)
				{
					this.WriteRichTextRun(xmlWriter, start == 0 ? text : text.Substring(start), font);
				}
				else
				{
					this.WriteRichTextRun(xmlWriter, text.Substring(start, index - start), font);
					start = index + 2;

					if (hyperlink != null)
						xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();

					xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));
					if (hyperlink != null)
					{
						xmlWriter.WriteStartElement(StringTable.GetLabel(-535094396));
						xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094317), GetHyperlinkTarget(hyperlink));
					}
				}
			}
		}

		if (hyperlink != null)
			xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteRichTextRun(XmlTextWriter xmlWriter, string text, ExcelFont font)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094380));
		// This lookup relies on RegisterRichText having registered the same font record.
		if (font != null)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094351), this.registry.formatIds[new CellFormatRecord(font)]);
		xmlWriter.WriteString(text);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// The visible attribute is written only when the comment is visible; the author and the text
	/// follow as separate elements.
	/// </summary>
	private static void WriteComment(XmlTextWriter xmlWriter, ExcelComment comment)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095251));
		if (comment.IsVisible)
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094772), StringTable.GetLabel(-535675937));

		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094735));
		xmlWriter.WriteString(comment.Author);
		xmlWriter.WriteEndElement();

		WriteCommentText(xmlWriter, comment.Text);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the header footer text with its field codes.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="headerFooterPart">The header footer part.</param>
	private static void WriteHeaderFooterText(XmlTextWriter xmlWriter, string headerFooterPart)
	{
		bool hasFileNameTag = false;

		// All output goes into paragraph elements, starting with this one; separators inside text
		// tokens open further ones.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));

		FieldCodeParser hfp = new FieldCodeParser(headerFooterPart);
		while (hfp.MoveNext())
		{
			switch (hfp.GetCurrentKind())
			{
				case FieldCodeParser.FieldCode.TabName:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098237));
					xmlWriter.WriteEndElement();
					break;
				case FieldCodeParser.FieldCode.FileName:
					// FilePath sets hasFileNameTag, so a FileName code that comes after a FilePath
					// code writes nothing.
					if (!hasFileNameTag)
					{
						xmlWriter.WriteStartElement(StringTable.GetLabel(-535098145));
						xmlWriter.WriteEndElement();
						hasFileNameTag = false;
					}
					break;
				case FieldCodeParser.FieldCode.CurrentPage:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098176));
					xmlWriter.WriteEndElement();
					break;
				case FieldCodeParser.FieldCode.TotalPages:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098199));
					xmlWriter.WriteEndElement();
					break;
				case FieldCodeParser.FieldCode.Date:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098121));
					xmlWriter.WriteEndElement();
					break;
				case FieldCodeParser.FieldCode.Time:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098137));
					xmlWriter.WriteEndElement();
					break;
				case FieldCodeParser.FieldCode.FilePath:
					xmlWriter.WriteStartElement(StringTable.GetLabel(-535098345));
					xmlWriter.WriteEndElement();
					hasFileNameTag = true;
					break;
				case FieldCodeParser.FieldCode.None:
				case FieldCodeParser.FieldCode.Ampersand:
					// Plain and ampersand tokens are written as text, and each separator inside
					// them closes the current paragraph and opens another.
					string textValue = hfp.CurrentToken();
					while (true)
					{
						int close = textValue.IndexOf(StringTable.GetLabel(-535736933), StringComparison.Ordinal);
						if (close == -1)
							break;
						xmlWriter.WriteString(textValue.Substring(0, close));
						textValue = textValue.Substring(close + 2);
						xmlWriter.WriteEndElement();
						xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));
					}
					if (!string.IsNullOrEmpty(textValue))
						xmlWriter.WriteString(textValue);
					break;
				// Picture, underline, double-underline and right codes write nothing.
				case FieldCodeParser.FieldCode.Picture:
					break;
				case FieldCodeParser.FieldCode.Underline:
					break;
				case FieldCodeParser.FieldCode.DoubleUnderline:
					break;
				case FieldCodeParser.FieldCode.Right:
					break;
			}
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Splits on the same separator as cell text, but WriteTextRun drops empty pieces, so
	/// consecutive separators produce no empty paragraphs.
	/// </summary>
	private static void WriteCommentText(XmlTextWriter xmlWriter, string text)
	{
		while (true)
		{
			int index = text.IndexOf(StringTable.GetLabel(-535736933), StringComparison.Ordinal);
			if (index == -1)
				break;
			WriteTextRun(xmlWriter, text.Substring(0, index));
			text = text.Substring(index + 2);
		}
		WriteTextRun(xmlWriter, text);
	}

	private static void WriteTextRun(XmlTextWriter xmlWriter, string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535097740));
			xmlWriter.WriteString(text);
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// An external location gets a prefix label unless it already contains either of two labels. An
	/// internal location with '!' becomes the prefix, the quoted text before the first '!', a
	/// separator and the second piece of the split. An internal location without '!' gets only the
	/// prefix.
	/// </summary>
	private static string GetHyperlinkTarget(SpreadsheetHyperlink hyperlink)
	{
		string location = hyperlink.Location;
		if (hyperlink.IsExternal)
		{
			if (!location.Contains(StringTable.GetLabel(-535365298)) && !location.Contains(StringTable.GetLabel(-535717722)))
				location = StringTable.GetLabel(-535094332) + location;
		}
		else if (StringHelper.cuzv(location, '!'))
		{
			string[] parts = location.Split(new char[] { '!' });
			location = StringTable.GetLabel(-535671930) + CellReferenceFormatter.Quote(parts[0]) + StringTable.GetLabel(-535607933) + parts[1];
		}
		else
		{
			location = StringTable.GetLabel(-535671930) + location;
		}
		return location;
	}

	/// <summary>
	/// Writes the defined names.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	private void WriteDefinedNames(XmlTextWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535095430));

		// Each defined name is resolved through NamedRange and skipped when it has no Range.
		foreach (DefinedName definedName in this.GetWorkbook().DefinedNames)
		{
			NamedRange namedRange = new NamedRange(definedName);

			if (namedRange.Range != null)
				WriteDefinedName(xmlWriter, namedRange);
		}

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes a defined name.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="definedName">The defined name.</param>
	private static void WriteDefinedName(XmlTextWriter xmlWriter, NamedRange definedName)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094750));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535095624), definedName.Name);

		// FormatRange returns two strings, which become the two attributes below.
		string[] values = CellReferenceFormatter.FormatRange(definedName.Range);

		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535092036), values[0]);
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535094710), values[1]);

		xmlWriter.WriteEndElement();
	}

	private void QueueAppProperties()
	{
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535094679), StringTable.GetLabel(-535491222));
		this.QueuePart(entry, this.WriteAppProperties);
	}

	/// <summary>
	/// Writes a root with template attributes and one container, then a workbook property set, then
	/// a second set holding the active sheet's view flags.
	/// </summary>
	private void WriteAppProperties(Stream stream)
	{
		using (XmlTextWriter xmlWriter = CreateXmlWriter(stream))
		{
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535093771));
			this.CopyTemplateAttributes(xmlWriter, StringTable.GetLabel(-535092006));
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535092028));

			this.WriteWorkbookProperties(xmlWriter);

			xmlWriter.WriteStartElement(StringTable.GetLabel(-535093859));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), StringTable.GetLabel(-535093804));
			this.WriteViewFlags(xmlWriter);
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// StreamWriter defaults to UTF-8 without a byte-order mark, and XmlTextWriter writes without
	/// indentation by default. Disposing the writer closes the stream.
	/// </summary>
	private static XmlTextWriter CreateXmlWriter(Stream stream)
	{
		return new XmlTextWriter(new StreamWriter(stream));
	}

	private void WriteWorkbookProperties(XmlTextWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535093859));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), StringTable.GetLabel(-535093844));

		// Four fixed integer properties, written the same way for every workbook.
		WriteProperty(xmlWriter, StringTable.GetLabel(-535091990), typeof(int), 0);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535092193), typeof(int), 0);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535092219), typeof(int), 2258);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535092180), typeof(int), 451);

		this.WriteBookViews(xmlWriter);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the worksheet views.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	private void WriteBookViews(XmlTextWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535092140));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), StringTable.GetLabel(-535092119));
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094140));

		WriteProperty(xmlWriter, StringTable.GetLabel(-535092123), typeof(string), StringTable.GetLabel(-535091310));

		xmlWriter.WriteStartElement(StringTable.GetLabel(-535093996));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), StringTable.GetLabel(-535093961));

		ExcelWorksheetCollection worksheets = this.GetWorkbook().Worksheets;

		int countOfWorksheetsToProcess = worksheets.Count;
		// Sheet views are capped at 5 under a condition similar to the one in WriteSheets.
		if (this.GetWorkbook().criu - this.GetWorkbook().criv - 5 == 145 && countOfWorksheetsToProcess > 5 && !this.GetSessionState().IsTrialAllowed())
			countOfWorksheetsToProcess = 5;

		for (int i = 0; i < countOfWorksheetsToProcess; i++)
			WriteSheetView(xmlWriter, worksheets[i]);

		xmlWriter.WriteEndElement();

		// The active sheet's name and its ShowOutlineSymbols flag are written, followed by a fixed
		// template block.
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093912), typeof(string), this.GetWorkbook().Worksheets.ActiveWorksheet.Name);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094118), typeof(bool),
			this.GetWorkbook().Worksheets.ActiveWorksheet.ViewOptions.ShowOutlineSymbols);

		CopyTemplateNodes(xmlWriter, this.SelectTemplateNode(StringTable.GetLabel(-535091314)));

		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the view of a worksheet.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="worksheet">The worksheet.</param>
	private static void WriteSheetView(XmlTextWriter xmlWriter, ExcelWorksheet worksheet)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535094140));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), worksheet.Name);

		ExcelViewOptions options = worksheet.ViewOptions;

		WorksheetPanes panes = worksheet.Panes;

		int panesStateNumber = GetPaneState(panes);
		PanePosition activePanePosition = PanePosition.BottomLeft;

		int xSplitPosition = 0,
			ySplitPosition = 0,
			firstVisibleColumn = worksheet.ViewOptions.FirstVisibleColumn,
			firstRectCol = 0,
			firstVisibleRow = 0,
			firstRectRow = 0;

		// Without panes, FirstVisibleRow goes into firstRectRow and firstVisibleRow stays 0. With
		// panes it goes into firstVisibleRow instead, and TopLeftCell, when set, supplies the
		// rectangle's row and column.
		if (panesStateNumber == 0)
		{
			firstRectRow = worksheet.ViewOptions.FirstVisibleRow;
		}
		else
		{
			firstVisibleRow = worksheet.ViewOptions.FirstVisibleRow;

			if (panes.TopLeftCell != null)
				CellRange.PositionToRowColumn(panes.TopLeftCell, out firstRectRow, out firstRectCol);

			// For split panes, XSplit and YSplit are divided by 20, converted from unit 4 to unit
			// 3 and truncated to int. For any other pane state they are added to the first visible
			// column or row, so XSplit 2 with first visible column 3 gives 5.
			xSplitPosition = panes.State == PanesState.Split ? (int)new CellLength(panes.XSplit / 20f, 4).GetValue(3) : (int)(panes.XSplit + firstVisibleColumn);
			ySplitPosition = panes.State == PanesState.Split ? (int)new CellLength(panes.YSplit / 20f, 4).GetValue(3) : (int)(panes.YSplit + firstVisibleRow);
		}

		WriteProperty(xmlWriter, StringTable.GetLabel(-535091279), typeof(int), 0);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535091289), typeof(int), 0);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094041), typeof(short), panesStateNumber);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094017), typeof(short), panesStateNumber);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094271), typeof(int), xSplitPosition);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094225), typeof(int), ySplitPosition);
		// activePanePosition is never changed from BottomLeft, so this property is always 2.
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094197), typeof(short), GetPanePositionIndex(activePanePosition));
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094158), typeof(int), firstVisibleColumn);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094171), typeof(int), firstRectCol);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093367), typeof(int), firstVisibleRow);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093317), typeof(int), firstRectRow);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535091251), typeof(short), 0);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094105), typeof(int), options.Zoom);
		WriteProperty(xmlWriter, StringTable.GetLabel(-535094057), typeof(int), options.PageBreakViewZoom);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Gets the type of the panes state.
	/// </summary>
	/// <param name="panes">The panes.</param>
	/// <returns></returns>
	private static int GetPaneState(WorksheetPanes panes)
	{
		// No panes gives 0, Split gives 1 and any other state gives 2; WriteSheetView writes this
		// number under two property names.
		if (panes == null)
			return 0;
		else
		{
			if (panes.State == PanesState.Split)
				return 1;
			else
				return 2;
		}
	}

	/// <summary>
	/// Gets the index of the pane position.
	/// </summary>
	/// <param name="panePosition">The pane position.</param>
	/// <returns></returns>
	private static int GetPanePositionIndex(PanePosition panePosition)
	{
		// BottomRight and any other value map to 3.
		switch (panePosition)
		{
			case PanePosition.TopLeft: return 0;
			case PanePosition.TopRight: return 1;
			case PanePosition.BottomLeft: return 2;
			default: return 3;
		}
	}

	/// <summary>
	/// Writes the display options of the active worksheet.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	private void WriteViewFlags(XmlTextWriter xmlWriter)
	{
		ExcelViewOptions options = this.GetWorkbook().Worksheets.ActiveWorksheet.ViewOptions;

		// The flags are passed as the true and false label strings with type bool, and
		// WriteProperty lowercases them.
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093344), typeof(bool),
			options.ShowZeroValues
				? StringTable.GetLabel(-535675937)
				: StringTable.GetLabel(-535675963));
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093291), typeof(bool),
			options.ShowSheetHeaders
				? StringTable.GetLabel(-535675937)
				: StringTable.GetLabel(-535675963));
		WriteProperty(xmlWriter, StringTable.GetLabel(-535093249), typeof(bool),
			options.ShowGridLines
				? StringTable.GetLabel(-535675937)
				: StringTable.GetLabel(-535675963));

		CopyTemplateNodes(xmlWriter, this.SelectTemplateNode(StringTable.GetLabel(-535091204)));
	}

	/// <summary>
	/// Writes a typed property.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="name">The name.</param>
	/// <param name="type">The type.</param>
	/// <param name="value">The value.</param>
	private static void WriteProperty(XmlTextWriter xmlWriter, string name, Type type,
		object value)
	{
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535093980));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535093830), name);
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535091432), GetXmlTypeName(type));

		// Boolean values are lowercased, so true is written as "true" and not "True". Other values
		// use ToString with the current culture.
		var representation = type == typeof(bool) ? value.ToString().ToLowerInvariant() : value.ToString();
		xmlWriter.WriteString(representation);

		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Gets the XML type name of a type.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <returns></returns>
	private static string GetXmlTypeName(Type type)
	{
		// Callers pass int, short, string and bool. Each recognised type name maps to a label, and
		// any other name throws a SpreadsheetException that includes the type's name.
		string name = type.Name;
		if (name == StringTable.GetLabel(-535091446))
			return StringTable.GetLabel(-535694927);
		if (name == StringTable.GetLabel(-535091450))
			return StringTable.GetLabel(-535097279);
		if (name == StringTable.GetLabel(-535400555))
			return StringTable.GetLabel(-535547739);
		if (name == StringTable.GetLabel(-535091406))
			return StringTable.GetLabel(-535718915);
		throw new SpreadsheetException(StringTable.GetLabel(-535509527) + type.Name + StringTable.GetLabel(-535091424));
	}

	private void QueueDocumentProperties()
	{
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535093266), StringTable.GetLabel(-535491222));
		this.QueuePart(entry, this.WriteDocumentPropertiesPart);
	}

	/// <summary>
	/// Writes the document properties part.
	/// </summary>
	/// <param name="stream">The stream.</param>
	private void WriteDocumentPropertiesPart(Stream stream)
	{
		// With an XmlPackage, its bdad document is edited and saved. Otherwise a new document is
		// loaded from an embedded resource for this write.
		XmlPackage package = this.GetWorkbook().deqx as XmlPackage;

		XmlDocument document;
		if (package == null)
		{
			document = new XmlDocument();
			document.Load(typeof(PictureSorter).Assembly.GetManifestResourceStream(StringTable.GetLabel(-535091381)));
		}
		else
			document = package.bdad;

		this.WriteDocumentProperties(document);

		// Saved as UTF-16 (Encoding.Unicode) without indentation; CloseOutput closes the part
		// stream when the writer is disposed.
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.CloseOutput = true;
		settings.Encoding = Encoding.Unicode;
		settings.Indent = false;
		using (XmlWriter writer = XmlWriter.Create(stream, settings))
		{
			document.Save(writer);
		}
	}

	/// <summary>
	/// Replaces the built-in properties and adds the custom properties.
	/// </summary>
	/// <param name="xml">The XML.</param>
	private void WriteDocumentProperties(XmlDocument xml)
	{
		XmlNode root = null;

		// The last child whose name matches the label becomes root, and its property elements are
		// rebuilt below.
		foreach (XmlNode node in xml.DocumentElement.ChildNodes)
		{
			if (node.Name == StringTable.GetLabel(-535093474))
				root = node;
		}

		XmlNodeList list = root.ChildNodes;
		// Walks backwards so RemoveChild does not shift the indices still to be visited. Ten
		// element names are removed before the built-in properties are written again.
		for (int h = list.Count - 1; h >= 0; h--)
		{
			XmlNode n = list[h];
			string e = n.Name;
			if (e == StringTable.GetLabel(-535094735) ||
				e == StringTable.GetLabel(-535093461) ||
				e == StringTable.GetLabel(-535093504) ||
				e == StringTable.GetLabel(-535093412) ||
				e == StringTable.GetLabel(-535093429) ||
				e == StringTable.GetLabel(-535093378) ||
				e == StringTable.GetLabel(-535093405) ||
				e == StringTable.GetLabel(-535093621) ||
				e == StringTable.GetLabel(-535093580) ||
				e == StringTable.GetLabel(-535093598))
				root.RemoveChild(n);
		}

		// Only the nine built-in properties in the switch are written; any other key writes
		// nothing.
		foreach (KeyValuePair<BuiltInDocumentProperties, string> item in this.GetWorkbook().DocumentProperties.BuiltIn)
		{
			BuiltInDocumentProperties key = item.Key;
			switch (key)
			{
				case BuiltInDocumentProperties.Author:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535819487), StringTable.GetLabel(-535091564), item.Value);
					break;
				case BuiltInDocumentProperties.LastSavedBy:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535462675), StringTable.GetLabel(-535462780),
						item.Value);
					break;
				case BuiltInDocumentProperties.Title:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535462675), StringTable.GetLabel(-535819669),
						item.Value);
					break;
				case BuiltInDocumentProperties.Subject:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535462675),
						StringTable.GetLabel(-535462702), item.Value);
					break;
				case BuiltInDocumentProperties.Keywords:
					string keywords = item.Value;
					if (!String.IsNullOrEmpty(keywords))
					{
						// Keywords are split on Delimiters.CommaChars with empty entries dropped,
						// one element per keyword, so "a,,b" gives two elements.
						foreach (string keywordValue in keywords.Split(Delimiters.CommaChars,
							StringSplitOptions.RemoveEmptyEntries))
							WriteCoreProperty(xml, root, StringTable.GetLabel(-535819487), StringTable.GetLabel(-535587785),
								keywordValue);
					}
					break;
				case BuiltInDocumentProperties.Comments:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535462675), StringTable.GetLabel(-535819590), item.Value);
					break;
				case BuiltInDocumentProperties.DateContentCreated:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535819487), StringTable.GetLabel(-535091526), item.Value);
					break;
				case BuiltInDocumentProperties.DateLastSaved:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535462675), StringTable.GetLabel(-535514838), item.Value);
					break;
				case BuiltInDocumentProperties.DateLastPrinted:
					WriteCoreProperty(xml, root, StringTable.GetLabel(-535819487), StringTable.GetLabel(-535091538), item.Value);
					break;
			}
		}

		foreach (KeyValuePair<string, object> item in this.GetWorkbook().DocumentProperties.Custom)
		{
			// Only string custom values are written; values of other types are skipped.
			if (item.Value is string)
			{
				XmlElement property = xml.CreateElement(StringTable.GetLabel(-535819487), StringTable.GetLabel(-535726086), StringTable.GetLabel(-535091489));

				XmlAttribute name = xml.CreateAttribute(StringTable.GetLabel(-535819487), StringTable.GetLabel(-535606557), StringTable.GetLabel(-535091489));
				name.Value = item.Key;
				property.Attributes.Append(name);

				property.AppendChild(xml.CreateTextNode((string)item.Value));
				root.AppendChild(property);
			}
		}
	}

	/// <summary>
	/// Adds a property element when the value is set.
	/// </summary>
	/// <param name="xml">The XML.</param>
	/// <param name="root">The root.</param>
	/// <param name="prefix">The prefix.</param>
	/// <param name="name">The name.</param>
	/// <param name="value">The value.</param>
	private static void WriteCoreProperty(XmlDocument xml, XmlNode root, string prefix, string name, string value)
	{
		// Null or empty values add nothing. One prefix label selects one namespace URI, and every
		// other prefix gets the other.
		if (!String.IsNullOrEmpty(value))
		{
			string ns = prefix == StringTable.GetLabel(-535819487)
								? StringTable.GetLabel(-535091489)
								: StringTable.GetLabel(-535462428);
			XmlElement s = xml.CreateElement(prefix, name, ns);
			s.AppendChild(xml.CreateTextNode(value));
			root.AppendChild(s);
		}
	}

	private void QueueRelationships()
	{
		// The relationship list's entry is requested with a null second argument.
		PackageEntry entry = this.GetResource().agrm().chgj(StringTable.GetLabel(-535091484), null);
		this.QueuePart(entry, this.WriteRelationships);
	}

	/// <summary>
	/// Writes the list of package parts.
	/// </summary>
	/// <param name="stream">The stream.</param>
	private void WriteRelationships(Stream stream)
	{
		using (XmlTextWriter xmlWriter = CreateXmlWriter(stream))
		{
			// The XML declaration is written with standalone set to true.
			xmlWriter.WriteStartDocument(true);
			xmlWriter.WriteStartElement(StringTable.GetLabel(-535091711));
			xmlWriter.WriteAttributeString(StringTable.GetLabel(-535091671), StringTable.GetLabel(-535091618));

			// The first relationship is written from fixed labels. The loop then lists every other
			// entry by amse() and the path resolved from amsd(), skipping the entry named with the
			// first part's label.
			this.WriteRelationship(xmlWriter, StringTable.GetLabel(-535491905), StringTable.GetLabel(-535622774));

			foreach (PackageEntry item in this.GetResource().agrm())
			{
				if (item.amsd() != StringTable.GetLabel(-535469510))
					this.WriteRelationship(xmlWriter, item.amse(), ContentTypeResolver.aogu(item.amsd()));
			}
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes a package part entry.
	/// </summary>
	/// <param name="xmlWriter">The XML writer.</param>
	/// <param name="name">The name.</param>
	/// <param name="path">The path.</param>
	private void WriteRelationship(XmlTextWriter xmlWriter, string name, string path)
	{
		// Each entry is one element with a name attribute and a path attribute.
		xmlWriter.WriteStartElement(StringTable.GetLabel(-535091609));
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535090815), name);
		xmlWriter.WriteAttributeString(StringTable.GetLabel(-535090773), path);
		xmlWriter.WriteEndElement();
	}

	private static void GetPaperDimensions(int paperSize, bool portrait, out CellLength width, out CellLength height)
	{
		// Each table row is {width, height, code}, and the first row whose code matches wins.
		// Landscape swaps the pair, so a row with width w and height h gives w as the height. No
		// match returns two nulls, which WritePageSetup treats as an unknown size.
		int[,] sizes = ColumnPairTable.cawl;
		for (int i = 0; i < sizes.GetLength(0); i++)
		{
			if (sizes[i, 2] == paperSize)
			{
				int paperWidth = sizes[i, 0];
				int paperHeight = sizes[i, 1];
				if (!portrait)
					Utilities.Swap(ref paperWidth, ref paperHeight);

				width = new CellLength(paperWidth, 1);
				height = new CellLength(paperHeight, 1);
				return;
			}
		}
		width = null;
		height = null;
	}

	/// <summary>
	/// A prefix label followed by ctng(6) of the color.
	/// </summary>
	private static string FormatColor(SpreadsheetColor color)
	{
		return StringTable.GetLabel(-535671930) + color.ctng(6);
	}

	/// <summary>
	/// The XPath is a label prefix plus the name, evaluated without the namespace manager; a
	/// missing node yields null.
	/// </summary>
	private XmlNode SelectTemplateNode(string name)
	{
		return this.templateDocument.SelectSingleNode(StringTable.GetLabel(-535090732) + name);
	}

	/// <summary>
	/// Copies every attribute of the selected node's first child onto the element currently open in
	/// the writer.
	/// </summary>
	private void CopyTemplateAttributes(XmlTextWriter xmlWriter, string name)
	{
		foreach (XmlNode attribute in this.SelectTemplateNode(name).FirstChild.Attributes)
			xmlWriter.WriteAttributeString(attribute.Name, attribute.Value);
	}

	/// <summary>
	/// Each child is copied through WriteNode; passing true also copies default attributes.
	/// </summary>
	private static void CopyTemplateNodes(XmlWriter xmlWriter, XmlNode node)
	{
		XmlNodeList children = node.ChildNodes;
		for (int i = 0; i < children.Count; i++)
			xmlWriter.WriteNode(new XmlNodeReader(children[i]), true);
	}

	/// <summary>
	/// Gets the file name of a picture and queues the picture part once per stream.
	/// </summary>
	/// <param name="picture">The picture.</param>
	/// <returns></returns>
	private string GetPictureFileName(ExcelPicture picture)
	{
		MemoryStream pictureStream = picture.PictureStream;
		string fileName;
		if (!this.pictureNames.TryGetValue(pictureStream, out fileName))
		{
			// A file name is a label, a NextUniqueId value, a separator and the PictureFormat, so
			// each distinct stream gets a distinct name.
			fileName = string.Concat(StringTable.GetLabel(-535090695), this.nameGenerator.NextUniqueId(),
				StringTable.GetLabel(-535607933), picture.PictureFormat.ToString());
			this.pictureNames[pictureStream] = fileName;

			string partName = string.Concat(StringTable.GetLabel(-535622774), fileName);
			// The content type is a label followed by the extension. Path.GetExtension includes
			// the leading period, which Substring(1) drops.
			PackageEntry entry = this.GetResource().agrm().chgj(partName,
				string.Concat(StringTable.GetLabel(-535792173), Path.GetExtension(partName).Substring(1)));
			// The picture's own crso method writes the part's bytes.
			this.QueuePart(entry, new Action<Stream>(picture.crso));
		}
		return fileName;
	}

	/// <summary>
	/// Replaces unpaired surrogate characters.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns></returns>
	private static string EscapeInvalidChars(string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		// The builder comes from StringBuilderPool, and clfm turns it back into the result string.
		StringBuilder builder = StringBuilderPool.clfk(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
			{
				builder.Append(c);
				builder.Append(text[++i]);
			}
			else if (char.IsHighSurrogate(c) || char.IsLowSurrogate(c))
			{
				builder.Append('\uFFFD');
			}
			else
			{
				builder.Append(c);
			}
		}
		return StringBuilderPool.clfm(builder);
	}

	/// <summary>
	/// Five maps from records and settings to generated IDs. The registration pass is their only
	/// writer and the part writers their only readers.
	/// </summary>
	private sealed class ExportRegistry
	{
		public Dictionary<CellFormatRecord, string> formatIds = new Dictionary<CellFormatRecord, string>();
		public Dictionary<string, string> fontNames = new Dictionary<string, string>();
		public Dictionary<ExcelPrintOptions, string> printOptionIds = new Dictionary<ExcelPrintOptions, string>();
		public Dictionary<HeaderFooterKey, string> headerFooterIds = new Dictionary<HeaderFooterKey, string>();
		public Dictionary<string, string> numberFormatIds = new Dictionary<string, string>();
	}

	private sealed class NameGenerator
	{
		/// <summary>
		/// One counter shared by NextUniqueId, so IDs from every caller come from a single
		/// sequence.
		/// </summary>
		private int counter;
		/// <summary>
		/// One counter and prefix per kind, five slots, so the ElementKind2 values passed to
		/// NextName must fall in 0 to 4.
		/// </summary>
		private int[] counters = new int[5];
		private string[] prefixes = new string[]
		{
			StringTable.GetLabel(-535810733), StringTable.GetLabel(-535775094), StringTable.GetLabel(-535811364),
			StringTable.GetLabel(-535775700), StringTable.GetLabel(-535600638)
		};
		private Random random = new Random();

		public string NextName(ElementKind2 kind)
		{
			int index = (int)kind;
			// Counters run per kind: two records of one kind followed by one of another get the
			// first kind's prefix plus 1 and 2, then the second kind's prefix plus 1.
			this.counters[index]++;
			return this.prefixes[index] + this.counters[index].ToString(CultureInfo.InvariantCulture);
		}

		public string NextUniqueId()
		{
			// The pre-increment makes the first ID end in 1.
			int value = ++this.counter;
			return StringTable.GetLabel(-535093512) + value.ToString(CultureInfo.InvariantCulture);
		}

		public string NextName()
		{
			// Random.Next excludes its upper bound, so the number lies between 1000 and 99999.
			return StringTable.GetLabel(-535600406) + this.random.Next(1000, 100000).ToString();
		}
	}
}
