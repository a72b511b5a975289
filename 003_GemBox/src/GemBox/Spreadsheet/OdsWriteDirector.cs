/*
 * Writes a workbook as an OpenDocument spreadsheet package, creating the mimetype, styles,
 * content, settings and meta parts through the package builder. Construct first adjusts the model
 * by allocating rows, columns and cells that must be present. It then collects every distinct
 * automatic style, font, page layout and master page into dictionaries with generated names, and
 * only after that writes the parts, which look those names up again. Content writing walks sheets,
 * columns, rows and cells, folding runs of empty cells and trailing columns into repeated
 * elements, nesting outline groups and header rows, and emitting merged-cell coverage, comments,
 * hyperlinks and pictures. Writers and streams opened for parts are kept in lists and are flushed
 * and closed only by Dispose, so Dispose must run after Construct for the parts to be complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Builds XML part of OpenDocument spreadsheet.
	/// </summary>
	internal class OdsWriteDirector : OdsDirector, IDisposable
	{
		#region Private constants

		/// <summary>
		/// Path of xml resource containing settings of the XmlWriter for certain parts of ODS file.
		/// </summary>
		const string OdsWriteDirectorConfiguration = ".OpenDocument.Template.OdsWriteDirectorConfiguration.xml";
		/// <summary>
		/// Path of xml resource containing the meta.xml template for the ODS file.
		/// </summary>
		const string MetaXmlPath = ".OpenDocument.Template.meta.xml";
		/// <summary>
		/// Limit which determines large page numbers, such that they are allocated for the page breaks.
		/// </summary>
		const int allocateRowsForPageBreaksTill = 100;
		/// <summary>
		/// Maximum integer which is written as a number without losing precision.
		/// </summary>
		const long MaxValueWithoutLoss = 999999999999997L;
		/// <summary>
		/// Minimum integer which is written as a number without losing precision.
		/// </summary>
		const long MinValueWithoutLoss = -MaxValueWithoutLoss;

		#endregion

		#region Private fields

		/// <summary>
		/// Holds every name generated during collection; the write phase reads it with dictionary
		/// indexers, which throw KeyNotFoundException for any style that was not collected first.
		/// </summary>
		OdsStyleStorage styleStorage = new OdsStyleStorage();
		/// <summary>
		/// Maps an image stream instance to the package path it was written to, so the same stream
		/// is stored only once. MemoryStream does not override equality, so keys match by
		/// reference, not by content.
		/// </summary>
		Dictionary<MemoryStream, string> pictureStreamStorage = new Dictionary<MemoryStream, string>();
		/// <summary>
		/// In-memory copy of the embedded configuration resource. WriteCommonStyles edits nodes of
		/// it before copying them out, so each director keeps its own copy.
		/// </summary>
		XmlDocument xmlConfig;
		/// <summary>
		/// Resolves the prefixes declared on the configuration root, so XPath queries such as the
		/// one in WriteCommonStyles can use "style:" names.
		/// </summary>
		XmlNamespaceManager xmlNmsManager;
		/// <summary>
		/// Sheet name to a two-element array: index 0 holds the first and last title row, index 1
		/// the first and last title column; either entry is null when that kind of title is absent.
		/// </summary>
		Dictionary<string, int[][]> printTitles = new Dictionary<string, int[][]>();
		/// <summary>
		/// Default border width.
		/// </summary>
		OdsSize defaultBorderWidth = new OdsSize(0.0008, 0);
		/// <summary>
		/// Identifier representing default unit of OpenDocument format.
		/// </summary>
		int defaultUnit;
		/// <summary>
		/// One generator serves the whole save, so per-family style names and the shared "GemName"
		/// counter never repeat within a package.
		/// </summary>
		UniqueStyleNameGenerator styleNameGenerator = new UniqueStyleNameGenerator();
		/// <summary>
		/// Writers created by CreateTextWriter; they are not closed where they are used, only in
		/// Dispose.
		/// </summary>
		List<XmlTextWriter> writersToDispose = new List<XmlTextWriter>();
		/// <summary>
		/// Raw part streams (mimetype, meta and image parts) that Dispose closes after the builder
		/// has been disposed.
		/// </summary>
		List<Stream> streamsToDispose = new List<Stream>();
		/// <summary>
		/// Makes Dispose a no-op after its first run, including when the finalizer calls it again.
		/// </summary>
		bool disposed;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="OdsWriteDirector"/> class.
		/// </summary>
		/// <param name="builder">Package builder.</param>
		/// <param name="excelFile">An <see cref="ExcelFile"/> instance to save.</param>
		public OdsWriteDirector(PackageBuilderBase builder, ExcelFile excelFile)
			: base(builder, excelFile)
		{
			// The configuration is loaded here so that every later write step can query it; a
			// missing resource fails construction rather than a half-written save.
			InitializeXmlConfigurator();
		}

		#region Public methods

		/// <summary>
		/// Constructs ODS spreadsheet file on the route directory.
		/// </summary>
		public override void Construct()
		{
			// Drains the cell style cache's pending additions before any style is read from cells.
			excelFile.CellStyleCache.EmptyAddQueue();

			// Must run before CollectStyles: it allocates rows and columns whose styles then have
			// to be collected, and it fills printTitles, which the content writer reads.
			PrepareModelAndDirector();

			// Collection must finish before any part is written, because styles.xml and
			// content.xml only look up names that were stored here.
			CollectStyles();
			// The remaining calls each create one part; styles are written before content, but
			// both read only the storage filled by CollectStyles.
			WriteMimeType();
			WriteStylesXml();
			WriteContentXml();
			WriteSettings();
			WriteMetaXml();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Writes the media-type string as the whole body of the mimetype part, with no XML around
		/// it.
		/// </summary>
		void WriteMimeType()
		{
			// The stream is registered for closing in Dispose rather than closed here.
			Stream stream = builder.CreatePart(MimeType, string.Empty);
			streamsToDispose.Add(stream);
			// StreamWriter(Stream) encodes UTF-8 without a byte order mark, so the part holds only
			// the media-type bytes; the writer is flushed and left open so the underlying stream
			// stays usable until Dispose.
			StreamWriter sw = new StreamWriter(stream);
			sw.Write(MainMediaType);
			sw.Flush();
		}

		/// <summary>
		/// Loads the embedded configuration document and registers the namespace prefixes declared
		/// on its root element.
		/// </summary>
		void InitializeXmlConfigurator()
		{
			// The resource name is the assembly namespace followed by the constant's path.
			Stream xmlTemplate = Assembly.GetExecutingAssembly().GetManifestResourceStream("GemBox.Spreadsheet" + OdsWriteDirectorConfiguration);

			xmlConfig = new XmlDocument();
			xmlConfig.Load(xmlTemplate);

			xmlNmsManager = new XmlNamespaceManager(xmlConfig.NameTable);
			// Each attribute named "xmlns:prefix" is split on ':' and its URI is registered under
			// that prefix; other root attributes are ignored.
			foreach (XmlNode attribute in xmlConfig.DocumentElement.Attributes)
			{
				var tokens = attribute.Name.Split(':');
				if (tokens[0] == "xmlns")
					xmlNmsManager.AddNamespace(tokens[1], attribute.Value);
			}
		}

		/// <summary>
		/// This methods modify model. Columns and rows are materialized. Some values in model are also corrected
		/// due to OpenDocument specification.
		/// </summary>
		void PrepareModelAndDirector()
		{
            // Rejects an empty workbook up front, because settings writing reads the active
            // worksheet and the content part needs at least one table.
            if (excelFile.Worksheets.Count == 0)
                throw new Exception("Workbook must contain at least one worksheet. Use ExcelFile.Worksheets.Add() method to create a new worksheet.");

			// Materialize all physical rows and columns (by simple allocating the first cells in all rows and columns).
			foreach (ExcelWorksheet worksheet in excelFile.Worksheets)
			{
				// Reading the indexer allocates the cell; the variable itself is never used.
				var cell00 = worksheet.Cells[0, 0];
			}

			// Collect information about Print_Titles.
			foreach (DefinedName definedName in excelFile.DefinedNames)
			{
				// Workbook-level print titles are parsed from their formula text, which also
				// yields the sheet the entry belongs to.
				if (definedName.Name == "_xlnm.Print_Titles")
				{
					string key;
					// For "Sheet1!$1:$2" this stores key "Sheet1" with rows {0, 1} and columns
					// null.
					int[][] printTitle = GetPrintTitles(definedName.Value, out key);
					printTitles[key] = printTitle;
				}
			}
			// Sheet-level named ranges are read after the workbook entries, so for the same sheet
			// a sheet-level print title replaces the workbook one; only the first matching range
			// per sheet is taken.
			foreach (ExcelWorksheet worksheet in excelFile.Worksheets)
			{
				foreach (NamedRange namedRange in worksheet.NamedRanges)
				{
					if (namedRange.Name == "_xlnm.Print_Titles")
					{
						printTitles[worksheet.Name] = GetPrintTitles(namedRange);
						break;
					}
				}
			}

			// Materialize rows and columns with print titles.
			foreach (KeyValuePair<string, int[][]> entry in printTitles)
			{
				// Only the last title row and column are allocated: WriteTableRowsOrColumns closes
				// the header element when its loop reaches that index, so the index must exist in
				// the collection.
				int[] rows = entry.Value[0];
				int[] columns = entry.Value[1];

				ExcelWorksheet workSheet = excelFile.Worksheets[entry.Key];
				if (rows != null)
				{
					// Indexer access allocates the row; the local is not used.
					var row = workSheet.Rows[rows[1]];
				}
				if (columns != null)
				{
					var column = workSheet.Columns[columns[1]];
				}
			}

			// Materialize all rows on page breaks with number less then allocateRowsForPageBreaksTill.
			foreach (ExcelWorksheet worksheet in excelFile.Worksheets)
			{
				// GetMaximalPageBreakIndex returns -1 when there are no breaks, which the first
				// check skips.
				int rowIndex = GetMaximalPageBreakIndex(worksheet.HorizontalPageBreaks);
				// Rows are only allocated when the break lies at most 100 rows past the current
				// row count; for 50 rows a break at 140 is allocated, one at 151 is not.
				if (rowIndex > -1 && rowIndex <= worksheet.Rows.Count + allocateRowsForPageBreaksTill)
				{
					ExcelRow row = worksheet.Rows[rowIndex];
				}
				int columnIndex = GetMaximalPageBreakIndex(worksheet.VerticalPageBreaks);
				// A column break is allocated only when it lies at or beyond the current column
				// count, with no upper limit.
				if (columnIndex >= worksheet.Columns.Count)
				{
					ExcelColumn column = worksheet.Columns[columnIndex];
				}
			}
		}

		/// <summary>
		/// Returns the largest break index in the collection, or -1 for an empty collection.
		/// </summary>
		static int GetMaximalPageBreakIndex(PageBreakCollection pageBreaks)
		{
			int maxIndex = -1;
			foreach (PageBreak pageBreak in pageBreaks)
			{
				if (pageBreak.breakIndex > maxIndex)
				{
					maxIndex = pageBreak.breakIndex;
				}
			}
			return maxIndex;
		}

		/// <summary>
		/// Parses print-title formula text into the two-slot layout used by printTitles and reports
		/// the sheet name found in it.
		/// </summary>
		static int[][] GetPrintTitles(string printTitles, out string sheetName)
		{
			int[][] printTitle = new int[2][];

			ParsePrintTitles(out sheetName, out printTitle[0], out printTitle[1], printTitles);

			return printTitle;
		}

		/// <summary>
		/// Derives print titles from a range: a range wider than it is tall counts as title rows,
		/// otherwise as title columns. For rows 0 to 1 across all columns, LastColumnIndex exceeds
		/// LastRowIndex 1, so slot 0 becomes {0, 1} and slot 1 stays null.
		/// </summary>
		static int[][] GetPrintTitles(NamedRange namedRange)
		{
			int[][] printTitle = new int[2][];
			CellRange printTitleRange = namedRange.Range;

			if (printTitleRange.LastColumnIndex > printTitleRange.LastRowIndex)
				printTitle[0] = new int[2] { printTitleRange.FirstRowIndex, printTitleRange.LastRowIndex };
			else
				printTitle[1] = new int[2] { printTitleRange.FirstColumnIndex, printTitleRange.LastColumnIndex };

			return printTitle;
		}

		/// <summary>
		/// Fills the style storage for the whole workbook, sheet by sheet in collection order.
		/// </summary>
		void CollectStyles()
		{
			string defaultFontName = excelFile.DefaultFontName;

			// Put default font in the first place of font collection.
			styleStorage.FontFace[defaultFontName] = defaultFontName;
			
			// Because the default font was added first, PutDefaultFontToXml and
			// WriteStyleTextProperties can always find it in FontFace.
			ExcelWorksheetCollection worksheets = excelFile.Worksheets;
			for (int i = 0; i < worksheets.Count; ++i)
				CollectStylesUnderWorksheet(worksheets[i]);
		}

		/// <summary>
		/// Collects, for one sheet, its page layout and master page, its table style, one style per
		/// column and per row, each row's own cell style, and the styles of its allocated cells.
		/// </summary>
		void CollectStylesUnderWorksheet(ExcelWorksheet ws)
		{
			string masterName;
			CollectMasterStylesAndPageLayouts(ws, out masterName);

			// The master page name is part of the table style, so WriteWorksheetAndWorksheetData
			// must rebuild the same master name to find this key again.
			var tableStyle = new OdsStyle(ws);
			tableStyle.TableStyle.MasterStyleName = masterName;
			SaveOdsStyle(tableStyle);

			foreach (ExcelColumn column in ws.Columns)
			{
				SaveOdsStyle(new OdsStyle(column));
			}

			foreach (ExcelRow row in ws.Rows)
			{
				SaveOdsStyle(new OdsStyle(row));
				// The row's cell style is stored as a table-cell style because
				// WriteTableRowContent uses it for the empty cells that pad a row up to the sheet
				// width.
				SaveOdsStyle(new OdsStyle(row.Style));
				CollectStylesUnderRow(row);
			}
		}

		/// <summary>
		/// Saves the style of every allocated cell in the row, skipping a cell whose style equals
		/// the one just saved.
		/// </summary>
		void CollectStylesUnderRow(ExcelRow row)
		{
			// Storing previous style is performance boost.
			OdsStyle previousStyle = null;
			OdsStyle odsStyle;
			
			foreach (ExcelCell cell in row.AllocatedCells)
			{
				// SaveOdsStyle removes duplicates on its own, so skipping equal neighbours only
				// avoids repeated dictionary lookups and does not change the result.
				odsStyle = new OdsStyle(cell);
				if (previousStyle == null || !odsStyle.Equals(previousStyle))
				{
					previousStyle = odsStyle;
					SaveOdsStyle(odsStyle);
				}
			}
		}

		/// <summary>
		/// Registers a style once under a new per-family name and records the font of a cell style
		/// in FontFace.
		/// </summary>
		void SaveOdsStyle(OdsStyle odsStyle)
		{
			if (odsStyle.CellStyle != null)
			{
				ExcelFont font = odsStyle.CellStyle.Font;
				// Font faces map a font name to itself; the value is the name that style:font-name
				// refers to.
				styleStorage.FontFace[font.Name] = font.Name;
			}
			// Later lookups build new OdsStyle instances from the same model objects and rely on
			// them matching the keys stored here.
			if (!styleStorage.AutomaticStyles.ContainsKey(odsStyle))
				styleStorage.AutomaticStyles.Add(odsStyle, styleNameGenerator.GenerateUniqueStyleName(odsStyle.StyleFamily));
		}

		/// <summary>
		/// Assigns a page layout name per distinct print options object and a master page name per
		/// distinct combination of headers/footers and page layout, returning the sheet's master
		/// name.
		/// </summary>
		void CollectMasterStylesAndPageLayouts(ExcelWorksheet ws, out string masterName)
		{
			var pageLayouts = styleStorage.PageLayoutStyles;
			ExcelPrintOptions printOpts = ws.PrintOptions;
			if (!pageLayouts.ContainsKey(printOpts))
			{
				// The page layout must be stored before CreateOdsMasterStyle runs, because that
				// method reads the layout name with the indexer.
				pageLayouts.Add(printOpts, styleNameGenerator.GenerateUniqueName());
			}

			var masterStyles = styleStorage.MasterStyles;
			var masterStyle = CreateOdsMasterStyle(ws);
			// Sheets with equal master styles share one master page name instead of getting a new
			// one each.
			if (!masterStyles.TryGetValue(masterStyle, out masterName))
			{
				masterName = styleNameGenerator.GenerateUniqueName();
				masterStyles.Add(masterStyle, masterName);
			}
		}

		/// <summary>
		/// Builds the master-page key for a sheet: headers and footers only when the sheet reports
		/// it has any, plus the name of its page layout.
		/// </summary>
		OdsMasterStyle CreateOdsMasterStyle(ExcelWorksheet sheet)
		{
			return new OdsMasterStyle
			{
				HeaderFooter = sheet.HasHeadersFooters ? sheet.HeadersFooters : null,
				PageLayoutName = styleStorage.PageLayoutStyles[sheet.PrintOptions]
			};
		}

		/// <summary>
		/// Writes the styles part: font declarations, common styles from the configuration, page
		/// layouts as automatic styles, and master pages. The writer is left open for Dispose to
		/// flush and close.
		/// </summary>
		void WriteStylesXml()
		{
			XmlTextWriter writer = CreateTextWriter(StylesXml, "text/xml");
			writer.WriteStartDocument();

			// Start of document root element.
			writer.WriteStartElement("office:document-styles");
			WriteDocumentRootElementAtributes(writer);

			// Write font faces.
			WriteFontFace(writer);

			// Write <office:styles/> section.
			WriteCommonStyles(writer);

			// Write <office:automatic-styles/>
			WriteAutomaticStylesForStylesXml(writer);

			// Write <office:master-styles/>.
			WriteMasterStyles(writer);

			// End of document root element.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Copies the configured office:styles content after setting its table-cell default text
		/// properties to the workbook's default font.
		/// </summary>
		void WriteCommonStyles(XmlTextWriter writer)
		{
			writer.WriteStartElement("office:styles");

			XmlNode officeStylesIsle = GetXmlIsle("officeStyles");
			// The XPath uses the namespace manager built in InitializeXmlConfigurator; a
			// configuration without this node would pass null into PutDefaultFontToXml.
			PutDefaultFontToXml(officeStylesIsle.SelectSingleNode("style:default-style[@style:family='table-cell']/style:text-properties", xmlNmsManager));
			WriteXmlIsle(writer, officeStylesIsle);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Replaces whatever the configured text-properties node held with exactly two attributes,
		/// the default font name and the default font size.
		/// </summary>
		void PutDefaultFontToXml(XmlNode textPropertiesNode)
		{
			// RemoveAll drops both attributes and child nodes, so nothing from the template
			// remains beside the two new attributes.
			textPropertiesNode.RemoveAll();

			XmlAttribute fontNameAttr = xmlConfig.CreateAttribute("style:font-name", xmlNmsManager.LookupNamespace("style"));
			fontNameAttr.Value = styleStorage.FontFace[excelFile.DefaultFontName];
			textPropertiesNode.Attributes.Append(fontNameAttr);

			XmlAttribute fontSizeAttr = xmlConfig.CreateAttribute("fo:font-size", xmlNmsManager.LookupNamespace("fo"));
			// The size is built in unit 6 and printed in unit 4, the same conversion
			// WriteStyleTextProperties uses for cell fonts.
			fontSizeAttr.Value = new OdsSize(excelFile.DefaultFontSize, 6).ToString(4);
			textPropertiesNode.Attributes.Append(fontSizeAttr);
		}

		/// <summary>
		/// Only page layouts go into the automatic styles of the styles part; cell, row, column and
		/// table styles are written in the content part.
		/// </summary>
		void WriteAutomaticStylesForStylesXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("office:automatic-styles");

			WritePageLayoutStyles(writer);
			
			writer.WriteEndElement();
		}

		void WritePageLayoutStyles(XmlTextWriter writer)
		{
			foreach (KeyValuePair<ExcelPrintOptions, string> pair in styleStorage.PageLayoutStyles)
			{
				WritePageLayoutStyle(writer, pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Emits one page layout with its page properties, followed by a header style and a footer
		/// style built from the same print options.
		/// </summary>
		void WritePageLayoutStyle(XmlTextWriter writer, ExcelPrintOptions printOptions, string styleName)
		{
			writer.WriteStartElement("style:page-layout");

			writer.WriteAttributeString("style:name", styleName);
			WritePageLayoutProperties(writer, printOptions);
			WriteHeaderFooterProperties(writer, printOptions, true);	// header
			WriteHeaderFooterProperties(writer, printOptions, false);   // footer

			writer.WriteEndElement();
		}

		/// <summary>
		/// Maps print options to page properties: orientation, paper size when known, margins,
		/// first page number, page order, printed items and fit-to-pages scaling.
		/// </summary>
		void WritePageLayoutProperties(XmlTextWriter writer, ExcelPrintOptions printOptions)
		{
			writer.WriteStartElement("style:page-layout-properties");

			writer.WriteAttributeString("style:writing-mode", "lr-tb");

			if(!printOptions.Portrait)
				writer.WriteAttributeString("style:print-orientation", "landscape");

			OdsSize paperWidth, paperHeight;
			// GetPaperSize returns nulls for a paper type missing from its table; page width and
			// height are then left out.
			GetPaperSize(printOptions.PaperSize, printOptions.Portrait, out paperWidth, out paperHeight);
			if(paperWidth != null && paperHeight != null)
			{
				writer.WriteAttributeString("fo:page-width", paperWidth.ToString(defaultUnit));
				writer.WriteAttributeString("fo:page-height", paperHeight.ToString(defaultUnit));
			}
			// The page's top and bottom margins take the header and footer distances; the space
			// between them and the body margins goes to the header and footer areas written in
			// WriteHeaderFooterProperties.
			writer.WriteAttributeString("fo:margin-top", new OdsSize(printOptions.HeaderMargin, 0).ToString(defaultUnit));
			writer.WriteAttributeString("fo:margin-bottom", new OdsSize(printOptions.FooterMargin, 0).ToString(defaultUnit));
			writer.WriteAttributeString("fo:margin-left", new OdsSize(printOptions.LeftMargin, 0).ToString(defaultUnit));
			writer.WriteAttributeString("fo:margin-right", new OdsSize(printOptions.RightMargin, 0).ToString(defaultUnit));

			// The start page number is written only when it is enabled.
			if (printOptions.UseStartPageNumber)
				writer.WriteAttributeString("style:first-page-number", printOptions.StartPageNumber.ToString(CultureInfo.InvariantCulture));

			// Configure ordering.
			if (printOptions.PrintPagesInRows)
				writer.WriteAttributeString("style:print-page-order", "ltr");

			WriteStylePrintAttribute(writer, printOptions);

			// Configure the fit to pages settings.
			if (printOptions.FitWorksheetHeightToPages > 0 && printOptions.FitWorksheetWidthToPages > 0)
			{
				writer.WriteAttributeString("style:scale-to-X", printOptions.FitWorksheetWidthToPages.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("style:scale-to-Y", printOptions.FitWorksheetHeightToPages.ToString(CultureInfo.InvariantCulture));
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Builds the style:print list from a fixed base of charts, drawings, objects and zero
		/// values. For gridlines alone the value is "charts drawings objects zero-values grid";
		/// when no option adds an item the attribute is not written.
		/// </summary>
		static void WriteStylePrintAttribute(XmlTextWriter writer, ExcelPrintOptions printOptions)
		{
			string printValues = "charts drawings objects zero-values";
			bool printValuesSet = false;
			if (printOptions.PrintCellNotes || printOptions.PrintNotesSheetEnd)
			{
				printValuesSet = true;
				printValues += " annotations";
			}
			if (printOptions.PrintHeadings)
			{
				printValuesSet = true;
				printValues += " headers";
			}
			if (printOptions.PrintGridlines)
			{
				printValuesSet = true;
				printValues += " grid";
			}
			if (printValuesSet)
				writer.WriteAttributeString("style:print", printValues);
		}

		/// <summary>
		/// Writes a header or footer style whose minimum height fills the gap between the page
		/// margin and the header or footer distance, with zero side margins and a zero margin
		/// toward the body.
		/// </summary>
		void WriteHeaderFooterProperties(XmlTextWriter writer, ExcelPrintOptions printOptions, bool isHeader)
		{
			string elementName = isHeader ? "style:header-style" : "style:footer-style";
			writer.WriteStartElement(elementName);

			writer.WriteStartElement("style:header-footer-properties");

			// For a header with TopMargin 1.0 and HeaderMargin 0.3 the minimum height is 0.7 in
			// the same units; footers use BottomMargin and FooterMargin.
			double height = isHeader ? printOptions.TopMargin - printOptions.HeaderMargin : printOptions.BottomMargin - printOptions.FooterMargin;
			writer.WriteAttributeString("fo:min-height", new OdsSize(height, 0).ToString(defaultUnit));
			writer.WriteAttributeString("fo:margin-left", new OdsSize().ToString(defaultUnit));
			writer.WriteAttributeString("fo:margin-right", new OdsSize().ToString(defaultUnit));
			// The zero margin sits on the side facing the body: below a header, above a footer.
			writer.WriteAttributeString(isHeader ? "fo:margin-bottom" : "fo:margin-top", new OdsSize().ToString(defaultUnit));

			writer.WriteEndElement(); // header-footer-properties

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one master page per distinct master style collected by
		/// CollectMasterStylesAndPageLayouts.
		/// </summary>
		void WriteMasterStyles(XmlTextWriter writer)
		{
			writer.WriteStartElement("office:master-styles");

			foreach (KeyValuePair<OdsMasterStyle, string> pair in styleStorage.MasterStyles)
			{
				WriteMasterStyle(writer, pair.Key, pair.Value);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a master page linked to its page layout; the header and footer regions are
		/// written only when the master has header/footer data.
		/// </summary>
		void WriteMasterStyle(XmlTextWriter writer, OdsMasterStyle masterStyle, string styleName)
		{
			writer.WriteStartElement("style:master-page");

			writer.WriteAttributeString("style:name", styleName);
			writer.WriteAttributeString("style:page-layout-name", masterStyle.PageLayoutName);

			var headerFooter = masterStyle.HeaderFooter;
			if (headerFooter != null)
			{
				// Write headers.
				WriteHeaderFooterRegion(writer, "style:header", headerFooter.Header,
											headerFooter.Header != null);
				// Even-page headers and footers go to the left-page elements and are shown only
				// when odd and even pages differ.
				WriteHeaderFooterRegion(writer, "style:header-left", headerFooter.EvenHeader,
											headerFooter.DifferentOddEven);

				// Write footers.
				WriteHeaderFooterRegion(writer, "style:footer", headerFooter.Footer,
											headerFooter.Footer != null);
				WriteHeaderFooterRegion(writer, "style:footer-left", headerFooter.EvenFooter,
											headerFooter.DifferentOddEven);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one header or footer element: hidden with style:display "false" when not visible
		/// or when there is no text, otherwise split into left, center and right regions or written
		/// as plain paragraphs.
		/// </summary>
		void WriteHeaderFooterRegion(XmlTextWriter writer, string elementName,
										string paragraphText, bool visibility)
		{
			writer.WriteStartElement(elementName);

			if (visibility && paragraphText != null)
			{
				// Extract header/footer parts for left, center and right regions.
				string leftRegion = ExtractPart(paragraphText, "&L", "&C", "&R");
				string centerRegion = ExtractPart(paragraphText, "&C", "&R");
				string rightRegion = ExtractPart(paragraphText, "&R");

				// Text without any region code is written as paragraphs directly inside the header
				// or footer element.
				if (leftRegion == null && centerRegion == null && rightRegion == null)
					WriteAsParagraphs(writer, paragraphText);
				else
				{
					WriteParagraphXml(writer, "style:region-left", leftRegion);
					WriteParagraphXml(writer, "style:region-center", centerRegion);
					WriteParagraphXml(writer, "style:region-right", rightRegion);
				}
			}
			else
				writer.WriteAttributeString("style:display", false.ToString().ToLower());

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns the text after the first occurrence of startWith, cut at the first of the end
		/// markers, or null when startWith does not occur. With no end markers the rest of the text
		/// is returned.
		/// </summary>
		static string ExtractPart(string text, string startWith, params string[] endWidth)
		{
			int indexOfStart = text.IndexOf(startWith);

			if (indexOfStart < 0)
				return null;

			// Only the part after the start marker is searched, so an end marker appearing earlier
			// in the text does not shorten the region.
			text = text.Substring(indexOfStart + startWith.Length);

			if (endWidth.Length > 0)
				return text.Split(endWidth, StringSplitOptions.None)[0];
			else
				return text;
		}

		/// <summary>
		/// Writes a region element only for non-empty text, so a region code with nothing after it
		/// produces no element.
		/// </summary>
		void WriteParagraphXml(XmlTextWriter writer, string elementName, string paragraphText)
		{
			if (String.IsNullOrEmpty(paragraphText))
				return;

			writer.WriteStartElement(elementName);
			WriteAsParagraphs(writer, paragraphText);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the content part: font declarations, all automatic styles, then the spreadsheet
		/// body. As with the styles part, the writer is closed in Dispose.
		/// </summary>
		void WriteContentXml()
		{
			XmlTextWriter writer = CreateTextWriter(ContentXml, "text/xml");
			writer.WriteStartDocument();

			// Start of document root element.
			writer.WriteStartElement("office:document-content");
			WriteDocumentRootElementAtributes(writer);

			// Write font faces.
			WriteFontFace(writer);

			// Write <office:automatic-styles/> section.
			WriteAutomaticStyles(writer);

			// Write <office:body>.
			WriteOfficeBody(writer);

			// End of document root element.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Root attributes, including namespace declarations, come from the configuration's
		/// documentDeclaration entry and must be written before any child element.
		/// </summary>
		void WriteDocumentRootElementAtributes(XmlTextWriter writer)
		{
			WriteXmlElementAttributesFromConfig(writer, "documentDeclaration");
		}

		/// <summary>
		/// Writes one font-face declaration per collected font; both the styles and content parts
		/// call this, so each part declares every font.
		/// </summary>
		void WriteFontFace(XmlTextWriter writer)
		{
			writer.WriteStartElement("office:font-face-decls");

			foreach (var font in styleStorage.FontFace)
			{
				writer.WriteStartElement("style:font-face");
				writer.WriteAttributeString("style:name", font.Value);
				writer.WriteAttributeString("svg:font-family", font.Key);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes every collected automatic style in the dictionary's enumeration order, each under
		/// the name generated during collection.
		/// </summary>
		void WriteAutomaticStyles(XmlTextWriter writer)
		{
			writer.WriteStartElement("office:automatic-styles");
			
			foreach (var odsStyle in styleStorage.AutomaticStyles)
			{
				WriteStyleElement(writer, odsStyle.Key, odsStyle.Value);
			}
		
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one style element; the family decides which property elements follow, and table
		/// styles also name their master page.
		/// </summary>
		void WriteStyleElement(XmlTextWriter writer, OdsStyle odsStyle, string styleName)
		{
			writer.WriteStartElement("style:style");
			
			// Core style attributes.
			writer.WriteAttributeString("style:name", styleName);
			writer.WriteAttributeString("style:family",
				ConvertStyleFamilyEnumToString(odsStyle.StyleFamily));
			if (odsStyle.StyleFamily == StyleFamily.Table)
				writer.WriteAttributeString("style:master-page-name", odsStyle.TableStyle.MasterStyleName);

			switch (odsStyle.StyleFamily)
			{
				case StyleFamily.TableCell:
					// Cell styles without a CellStyle get no text properties; the cell and
					// paragraph writers also return early on null.
					if(odsStyle.CellStyle != null)
						WriteStyleTextProperties(writer, odsStyle.CellStyle.Font);
					WriteStyleCellProperties(writer, odsStyle.CellStyle);
					WriteStyleParagraphProperties(writer, odsStyle.CellStyle);
					break;
				case StyleFamily.TableColumn:
				case StyleFamily.TableRow:
					WriteStyleRowOrColumnProperties(writer, odsStyle.RowColumnStyle, odsStyle.StyleFamily == StyleFamily.TableRow);
					break;
				case StyleFamily.Table:
					WriteStyleTableProperties(writer, odsStyle.TableStyle);
					break;
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes text properties only when the font differs from the defaults (black, weight 400,
		/// not italic, no underline, no strikeout, default size and name), and then only the
		/// attributes that differ.
		/// </summary>
		void WriteStyleTextProperties(XmlTextWriter writer, ExcelFont font)
		{
			if (font != null && (font.Color != Color.Black || font.Weight != 400 || font.Italic
								 || font.UnderlineStyle != UnderlineStyle.None || font.Strikeout
								 || font.Size != excelFile.DefaultFontSize || font.Name != excelFile.DefaultFontName))
			{
				writer.WriteStartElement("style:text-properties");

				if (font.Color != Color.Black)
					writer.WriteAttributeString("fo:color", GetArgbStringFromColor(font.Color));
				if (font.Weight != 400)
				{
					string fontWeight = null;
					// Weight 700 is written as "bold"; any other non-default weight is written as
					// its number, so 600 becomes "600".
					if (font.Weight == 700)
						fontWeight = "bold";
					else
						fontWeight = font.Weight.ToString(CultureInfo.InvariantCulture);
					writer.WriteAttributeString("fo:font-weight", fontWeight);
				}
				if (font.Italic)
					writer.WriteAttributeString("fo:font-style", "italic");
				if (font.UnderlineStyle != UnderlineStyle.None)
				{
					// Double and double-accounting underlines set the type to double; every
					// underline is written as solid, with automatic width, in the font color.
					if (font.UnderlineStyle == UnderlineStyle.Double ||
						font.UnderlineStyle == UnderlineStyle.DoubleAccounting)
						writer.WriteAttributeString("style:text-underline-type", "double");

					writer.WriteAttributeString("style:text-underline-style", "solid");
					writer.WriteAttributeString("style:text-underline-width", "auto");
					writer.WriteAttributeString("style:text-underline-color", "font-color");
				}
				if (font.Strikeout)
					writer.WriteAttributeString("style:text-line-through-style", "solid");
				if (font.Size != excelFile.DefaultFontSize)
					writer.WriteAttributeString("fo:font-size", new OdsSize(font.Size, 6).ToString(4));
				// The name is resolved through FontFace, which SaveOdsStyle filled for this font
				// during collection.
				if (font.Name != excelFile.DefaultFontName)
					writer.WriteAttributeString("style:font-name", styleStorage.FontFace[font.Name]);

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Maps a cell style to table cell properties: vertical alignment, text direction,
		/// background, borders, wrapping, rotation, protection and shrink-to-fit.
		/// </summary>
		void WriteStyleCellProperties(XmlTextWriter writer, CellStyle cellStyle)
		{
			if (cellStyle != null)
			{
				writer.WriteStartElement("style:table-cell-properties");

				// Center maps to "middle", Top to "top", and every other value to "bottom".
				writer.WriteAttributeString("style:vertical-align", cellStyle.VerticalAlignment == VerticalAlignmentStyle.Center ? "middle"
																	: cellStyle.VerticalAlignment == VerticalAlignmentStyle.Top ? "top"
																	: "bottom");
				if (cellStyle.IsTextVertical)
					writer.WriteAttributeString("style:direction", "ttb");
				
				ExcelFillPattern pattern = cellStyle.FillPattern;
				// Any fill pattern other than None is written as a solid background in the
				// pattern's foreground color.
				if (pattern.PatternStyle != FillPatternStyle.None)
					writer.WriteAttributeString("fo:background-color", GetArgbStringFromColor(pattern.PatternForegroundColor));

				WriteBorders(writer, cellStyle.Borders);
				if (cellStyle.WrapText)
					writer.WriteAttributeString("fo:wrap-option", "wrap");
				if (cellStyle.Rotation != 0)
				{
					// Negative angles are shifted into the positive range: -45 becomes 315, while
					// 90 stays 90.
					int rotationAngle = (cellStyle.Rotation < 0) ? cellStyle.Rotation + 360 : cellStyle.Rotation;
					writer.WriteAttributeString("style:rotation-angle", rotationAngle.ToString(CultureInfo.InvariantCulture));
				}
				// The default combination, locked and not hidden, writes no protection attribute.
				// Unlocked and not hidden gives "none", hidden and locked gives
				// "hidden-and-protected", and hidden but unlocked gives "formula-hidden".
				if(cellStyle.FormulaHidden || !cellStyle.Locked)
				{
					string cellProtectAttribute = null;
					if(!cellStyle.FormulaHidden && !cellStyle.Locked)
						cellProtectAttribute = "none";
					else if(cellStyle.FormulaHidden && cellStyle.Locked)
						cellProtectAttribute = "hidden-and-protected";
					else
					{
						if (cellStyle.Locked)
							cellProtectAttribute = "protected";
						if (cellStyle.FormulaHidden)
							cellProtectAttribute = "formula-hidden";
					}
					if(cellProtectAttribute != null)
						writer.WriteAttributeString("style:cell-protect", cellProtectAttribute);
				}
				if (cellStyle.ShrinkToFit)
					writer.WriteAttributeString("style:shrink-to-fit", true.ToString().ToLower());
			
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a single fo:border when the four sides are equal and separate side attributes
		/// otherwise; the diagonals are always written separately.
		/// </summary>
		void WriteBorders(XmlTextWriter writer, CellBorders borders)
		{
			if (borders != null)
			{
				CellBorder left = borders[IndividualBorder.Left];
				CellBorder right = borders[IndividualBorder.Right];
				CellBorder top = borders[IndividualBorder.Top];
				CellBorder bottom = borders[IndividualBorder.Bottom];

				// Equality uses the reduced line styles from GetOdsLineStyle, so thin, medium and
				// thick sides of the same color count as equal and are all written from the left
				// border.
				if (AreBordersEqual(left, right) &&
					AreBordersEqual(left, top) &&
					AreBordersEqual(left, bottom))
				{
					// Use only one attribute for fo:border.
					WriteBorder(writer, "fo:border", left);
				}
				else
				{
					// Use separate attributes for individual borders.
					WriteBorder(writer, "fo:border-left", left);
					WriteBorder(writer, "fo:border-right", right);
					WriteBorder(writer, "fo:border-top", top);
					WriteBorder(writer, "fo:border-bottom", bottom);
				}
				// Write diagonal borders.
				WriteBorder(writer, "style:diagonal-bl-tr", borders[IndividualBorder.DiagonalUp]);
				WriteBorder(writer, "style:diagonal-tl-br", borders[IndividualBorder.DiagonalDown]);
			}
		}
        
		/// <summary>
		/// Two borders are equal when their colors match and their line styles reduce to the same
		/// style.
		/// </summary>
		bool AreBordersEqual(CellBorder x, CellBorder y)
		{
			return x.LineColor == y.LineColor && GetOdsLineStyle(x.LineStyle) == GetOdsLineStyle(y.LineStyle);
		}

		/// <summary>
		/// Reduces a line style to the three kinds that are written: None, double, or thin for
		/// every other style.
		/// </summary>
		static LineStyle GetOdsLineStyle(LineStyle lineStyle)
		{
			switch(lineStyle)
			{
				case LineStyle.None:
					return LineStyle.None;
				case LineStyle.DoubleLine:
					return LineStyle.DoubleLine;
				default:
					return LineStyle.Thin;
			}
		}

		/// <summary>
		/// Writes nothing for a border with no line; otherwise the value is the fixed default
		/// width, then "double" for double lines or "solid" for all others, then the color.
		/// </summary>
		void WriteBorder(XmlTextWriter writer, string attributeName, CellBorder border)
		{
			if (border.LineStyle != LineStyle.None)
			{
				string borderValue = defaultBorderWidth.ToString(defaultUnit) + (border.LineStyle == LineStyle.DoubleLine ? " double " : " solid ")
					+ GetArgbStringFromColor(border.LineColor);
				writer.WriteAttributeString(attributeName, borderValue);
			}
		}

		/// <summary>
		/// Writes paragraph properties for horizontal alignment and indent; General, Distributed
		/// and Fill alone produce no element.
		/// </summary>
		void WriteStyleParagraphProperties(XmlTextWriter writer, CellStyle cellStyle)
		{
			if (cellStyle != null)
			{
				if (cellStyle.Indent != 0 || (cellStyle.HorizontalAlignment != HorizontalAlignmentStyle.General &&
					cellStyle.HorizontalAlignment != HorizontalAlignmentStyle.Distributed &&
					cellStyle.HorizontalAlignment != HorizontalAlignmentStyle.Fill)) // This confition is for performance.
				{
					writer.WriteStartElement("style:paragraph-properties");
					// Left maps to "start", Right to "end", Center and CenterAcross to "center",
					// Justify to "justify"; Distributed and Fill reach here only with an indent
					// and get no text-align.
					if (cellStyle.HorizontalAlignment != HorizontalAlignmentStyle.General)
					{
						string horAlign = null;
						switch (cellStyle.HorizontalAlignment)
						{
							case HorizontalAlignmentStyle.Left:
								horAlign = "start";
								break;
							case HorizontalAlignmentStyle.CenterAcross:
							case HorizontalAlignmentStyle.Center:
								horAlign = "center";
								break;
							case HorizontalAlignmentStyle.Right:
								horAlign = "end";
								break;
							case HorizontalAlignmentStyle.Justify:
								horAlign = "justify";
								break;
						}
						if (horAlign != null)
							writer.WriteAttributeString("fo:text-align", horAlign);
					}
					// The indent is converted from unit 7 into the default unit and written as a
					// left margin.
					if (cellStyle.Indent != 0)
						writer.WriteAttributeString("fo:margin-left", new OdsSize(cellStyle.Indent, 7).ToString(defaultUnit));

					writer.WriteEndElement();
				}
			}
		}

		/// <summary>
		/// Writes the table display flag and a fixed left-to-right, top-to-bottom writing mode.
		/// </summary>
		void WriteStyleTableProperties(XmlTextWriter writer, OdsTableStyle tableStyle)
		{
			if (tableStyle != null)
			{
				writer.WriteStartElement("style:table-properties");

				writer.WriteAttributeString("table:display", tableStyle.Display ? "true" : "false");
				writer.WriteAttributeString("style:writing-mode", "lr-tb");

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a row height or column width, the optimal-height flag for rows, and whether a
		/// page break comes before the row or column.
		/// </summary>
		void WriteStyleRowOrColumnProperties(XmlTextWriter writer, OdsRowColumnStyle rowColumnStyle, bool isRow)
		{
			if (rowColumnStyle != null)
			{
				string mainElementName = isRow ? "style:table-row-properties" : "style:table-column-properties";
				string sizeElementName = isRow ? "style:row-height" : "style:column-width";
				writer.WriteStartElement(mainElementName);

				writer.WriteAttributeString(sizeElementName, rowColumnStyle.Size.ToString(defaultUnit));
				// The optimal-height flag is written only when the row size, read in unit 6, is
				// exactly 255.
				if(isRow && rowColumnStyle.Size.ToUnit(6) == 255d)
					writer.WriteAttributeString("style:use-optimal-row-height", true.ToString().ToLower());
				writer.WriteAttributeString("fo:break-before", rowColumnStyle.PageBreak ? "page" : "auto");

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the spreadsheet body: the structure-protection flag, one table per worksheet in
		/// collection order, then the named expressions.
		/// </summary>
		void WriteOfficeBody(XmlTextWriter writer)
		{
			// <office:body>
			writer.WriteStartElement("office:body");

			// <office:spreadsheet>
			writer.WriteStartElement("office:spreadsheet");
			if (excelFile.Protected)
				writer.WriteAttributeString("table:structure-protected", true.ToString().ToLower());

			// Write sheets.
			ExcelWorksheetCollection workSheets = excelFile.Worksheets;
			for (int i = 0, count = workSheets.Count; i < count; ++i)
			{
				WriteWorksheetAndWorksheetData(writer, workSheets[i]);
			}

			WriteNamedExpressions(writer);

			// </office:spreadsheet>
			writer.WriteEndElement();

			// </office:body>
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one worksheet as a table: its name, style, protection and print ranges,
		/// page-anchored pictures, then columns and rows padded to a common width.
		/// </summary>
		void WriteWorksheetAndWorksheetData(XmlTextWriter writer, ExcelWorksheet ws)
		{
			// <table:table>
			writer.WriteStartElement("table:table");

			writer.WriteAttributeString("table:name", ws.Name);
			var tableStyle = new OdsStyle(ws);
			// The master name must be set before GetStyleName, because it is part of the key
			// stored in CollectStylesUnderWorksheet.
			tableStyle.TableStyle.MasterStyleName = styleStorage.MasterStyles[CreateOdsMasterStyle(ws)];
			writer.WriteAttributeString("table:style-name", GetStyleName(tableStyle));
			if (ws.Protected)
				writer.WriteAttributeString("table:protected", true.ToString().ToLower());

			// Write <table:print-ranges>
			ExcelNamedRangeCollection namedRanges = ws.NamedRanges;
			NamedRange printArea = namedRanges["_xlnm.Print_Area"];
			if (printArea != null) {
				// Write content of table:print-ranges
				string sheetRef = TableCellAddressComposer.ComposeSheetName(ws.Name);
				// The result has the form "Sheet.A1:Sheet.D10", with the sheet reference repeated
				// on both ends.
				var printRanges = sheetRef + "." + printArea.Range.StartPosition + ":" + sheetRef + "." + printArea.Range.EndPosition;
				writer.WriteAttributeString("table:print-ranges", printRanges);
			}
			
			List<ExcelPicture> anchoredToCell;
			List<ExcelPicture> anchoredToPage;
			OrganizePictureCollection(ws.Pictures, out anchoredToCell, out anchoredToPage);
			// Page-anchored pictures are written once in a table:shapes block before the columns.
			if(anchoredToPage.Count > 0)
				WriteTableShapes(writer, anchoredToPage);
			// Reading the indexer allocates each anchor cell, so WriteTableRowContent reaches the
			// cell where the picture must be written.
			foreach (ExcelPicture picture in anchoredToCell)
			{
				AnchorCell anchorCell = picture.TopLeftCell;
				ExcelCell exceCell = ws.Cells[anchorCell.Row.Index, anchorCell.Column.Index];
			}

			int[] rowPrintTitle = null;
			int[] colPrintTitle = null;
			// A sheet missing from printTitles gets no header rows or columns.
			if (printTitles.ContainsKey(ws.Name))
			{
				var tmp = printTitles[ws.Name];
				rowPrintTitle = tmp[0];
				colPrintTitle = tmp[1];
			}

			// Write columns.
			int maxUsedColNumber = ws.GetUsedCellRange(false).LastColumnIndex + 1;
			if (maxUsedColNumber < ws.Columns.Count)
				maxUsedColNumber = ws.Columns.Count;

			// Columns are written before rows; only rows receive the list of cell-anchored
			// pictures, and WriteTableCellContent removes each picture from it once written.
			WriteTableRowsOrColumns(writer, ws.Columns, maxUsedColNumber, null, colPrintTitle);
			WriteTableRowsOrColumns(writer, ws.Rows, maxUsedColNumber, anchoredToCell, rowPrintTitle);

			// </table:table>
			writer.WriteEndElement();
		}

		/// <summary>
		/// Turns the parser's -1 markers into null: a start and end column of -1 leave
		/// columnPrintTitles null, and likewise for rows.
		/// </summary>
		static void ParsePrintTitles(out string sheetName, out int[] rowPrintTitles, out int[] columnPrintTitles, string printTitle)
		{
			int startCol, endCol, startRow, endRow;
			SimpleXlsxAddressParser.ParsePrintTitles(printTitle, out sheetName, out startCol, out endCol, out startRow, out endRow);
			if (startCol != -1 && endCol != -1)
				columnPrintTitles = new int[2] { startCol, endCol };
			else
				columnPrintTitles = null;
			if(startRow != -1 && endRow != -1)
				rowPrintTitles = new int[2] { startRow, endRow };
			else
				rowPrintTitles = null;
		}

		/// <summary>
		/// Splits pictures into absolutely positioned ones and cell-anchored ones, and sorts the
		/// cell-anchored list by row, then column.
		/// </summary>
		static void OrganizePictureCollection(ExcelPictureCollection pictures, out List<ExcelPicture> anchoredToCell, out List<ExcelPicture> anchoredToPage)
		{
			anchoredToCell = new List<ExcelPicture>();
			anchoredToPage = new List<ExcelPicture>();
			foreach (ExcelPicture picture in pictures)
			{
				if(picture.Positioning == ExcelPicturePositioning.Absolute)
					anchoredToPage.Add(picture);
				else
					anchoredToCell.Add(picture);
			}
			// The sort lets HasCellPicture and WriteTableCellContent look only at the head of the
			// list while cells are written in row and column order.
			anchoredToCell.Sort(new PictureComparer());
		}

		/// <summary>
		/// Page-anchored frames are written with a null sheet name because they carry no end-cell
		/// address.
		/// </summary>
		void WriteTableShapes(XmlTextWriter writer, List<ExcelPicture> pictures)
		{
			writer.WriteStartElement("table:shapes");
			foreach (ExcelPicture picture in pictures)
				WriteDrawFrame(writer, picture, null);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a picture frame. Absolute pictures use their bounding rectangle position;
		/// cell-anchored ones use offsets inside the top-left cell and add the bottom-right cell
		/// address and offsets.
		/// </summary>
		void WriteDrawFrame(XmlTextWriter writer, ExcelPicture picture, string sheetName)
		{
			writer.WriteStartElement("draw:frame");

			// The z-index is the picture's zero-based index plus one, so the first picture gets 1.
			writer.WriteAttributeString("draw:z-index", (picture.Index + 1).ToString(CultureInfo.InvariantCulture));
			
			Rectangle boundingRectangle = picture.BoundingRectangle;
			
			OdsSize x, y;
			if(picture.Positioning == ExcelPicturePositioning.Absolute)
			{
				// Absolute positions are converted from unit 3 and cell offsets from unit 9; both
				// are written in the default unit.
				x = new OdsSize(boundingRectangle.X, 3);
				y = new OdsSize(boundingRectangle.Y, 3);
			}
			else
			{
				AnchorCell topLeftCell = picture.TopLeftCell;
				x = new OdsSize(topLeftCell.ColumnOffset, 9);
				y = new OdsSize(topLeftCell.RowOffset, 9);

				AnchorCell bottomRightCell = picture.BottomRightCell;
				writer.WriteAttributeString("table:end-cell-address", TableCellAddressComposer.ComposeAddress(sheetName, bottomRightCell));
				writer.WriteAttributeString("table:end-x", new OdsSize(bottomRightCell.ColumnOffset, 9).ToString(defaultUnit));
				writer.WriteAttributeString("table:end-y", new OdsSize(bottomRightCell.RowOffset, 9).ToString(defaultUnit));
			}

			writer.WriteAttributeString("svg:width", new OdsSize(boundingRectangle.Width, 3).ToString(defaultUnit));
			writer.WriteAttributeString("svg:height", new OdsSize(boundingRectangle.Height, 3).ToString(defaultUnit));
			writer.WriteAttributeString("svg:x", x.ToString(defaultUnit));
			writer.WriteAttributeString("svg:y", y.ToString(defaultUnit));
			
			WriteDrawImage(writer, picture);
			
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the embedded image reference; WriteImage stores the image part first and returns
		/// its path.
		/// </summary>
		void WriteDrawImage(XmlTextWriter writer, ExcelPicture picture)
		{
			writer.WriteStartElement("draw:image");
			writer.WriteAttributeString("xlink:href", WriteImage(picture));
			writer.WriteAttributeString("xlink:type", "simple");
			writer.WriteAttributeString("xlink:show", "embed");
			writer.WriteAttributeString("xlink:actuate", "onLoad");

			writer.WriteEndElement();
		}

		/// <summary>
		/// Indexer lookup: the style must have been collected, otherwise KeyNotFoundException is
		/// thrown.
		/// </summary>
		string GetStyleName(OdsStyle style)
		{
			return styleStorage.AutomaticStyles[style];
		}

		/// <summary>
		/// Writes rows or columns inside worksheet element.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="numberOfAllocatedColumns">Number of all allocated columns within the worksheet.</param>
		/// <param name="rowColls">A collection of rows or columns.</param>
		/// <param name="printTitles"></param>
		void WriteTableRowsOrColumns(XmlTextWriter writer, ExcelRowColumnCollectionBase rowColls, int numberOfAllocatedColumns,
										List<ExcelPicture> pictures, int[] printTitles)
		{
			// This method could be optimized if we know that all rows are written before columns. Now it simulates the grouping of columns.
			int rowColCollCount = rowColls.Count;
			// Tracks the outline depth of the last written element; WriteRowColumnElement opens
			// and closes group elements to follow it.
			int outlineLevel = 0;
			for (int i = 0; i < rowColCollCount; ++i)
			{
				ExcelColumnRowBase rowColumn = rowColls.GetItem(i);
				ExcelRow row = rowColumn as ExcelRow;
				// Row or column headers are specified by a range. First and last index of the range are specified using stack approach.
				if (printTitles != null && printTitles[0] == i)
				{
					// Write start tag.
					writer.WriteStartElement(row != null ? "table:table-header-rows" : "table:table-header-columns");
				}
				// Every item is written with a repeat count of 1; the header element opens before
				// the item at the title's first index and closes after the one at its last index.
				WriteRowColumnElement(writer, rowColumn, 1, pictures, ref outlineLevel, numberOfAllocatedColumns);
				if (printTitles != null && printTitles[1] == i)
				{
					// Indirectly write end tag.
					writer.WriteEndElement();
				}
			}
			// Write ending tags for groups.
			for (int i = 0; i < outlineLevel; ++i)
			{
				// Groups still open after the last item are closed here, so trailing padding
				// columns sit outside any group.
				writer.WriteEndElement();
			}

			// Use number-columns-repeated to write empty columns/rows at the end of worksheet.
			if (rowColls is ExcelColumnCollection && numberOfAllocatedColumns > rowColls.Count)
			{
				// With 3 allocated columns and a width of 8, one unstyled column element with
				// number-columns-repeated 5 is written. Rows get no such padding.
				WriteRowColumnElement(writer, null, numberOfAllocatedColumns - rowColls.Count,
										pictures, ref outlineLevel, numberOfAllocatedColumns);
			}
		}

		/// <summary>
		/// Writes one column or row element with solved style name and repeating count.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="rowColumn">A row or column for writing, if <c>null</c> only empty row or column is written.</param>
		/// <param name="rowColumnsRepeated">Number of times this column or row is repeated.</param>
		/// <param name="outlineLevel"></param>
		/// <param name="numberOfAllocatedItems">Number of allocated columns or rows.</param>
		void WriteRowColumnElement(XmlTextWriter writer, ExcelColumnRowBase rowColumn, int rowColumnsRepeated,
										List<ExcelPicture> pictures, ref int outlineLevel, int numberOfAllocatedItems)
		{
			// Adjusts the open outline groups to this item's level, then writes the row or column
			// element with its repeat count, style, visibility and, for rows, the cells.
			ExcelRow row = rowColumn as ExcelRow;
			bool currIsNotLast = false;
			if (rowColumn != null && rowColumn.OutlineLevel != outlineLevel)
			{
				if (rowColumn.OutlineLevel > outlineLevel)
				{
					string mainElementName = row != null ? "table:table-row-group" : "table:table-column-group";
					// Going from level 0 to level 2 opens two group elements; a hidden item marks
					// the innermost new group as not displayed.
					for (int i = outlineLevel; i < rowColumn.OutlineLevel; ++i)
					{
						writer.WriteStartElement(mainElementName);
					}
					if (rowColumn.Hidden)
						writer.WriteAttributeString("table:display", false.ToString().ToLower());
				}
				else
				{
					// Falling to a lower level closes the extra groups and marks this item as the
					// first after a group, which stops a collapsed item from being written as
					// filtered.
					currIsNotLast = true;
					for (int i = rowColumn.OutlineLevel; i < outlineLevel; ++i)
					{
						writer.WriteEndElement();
					}
				}
				// A null item (trailing padding) leaves outlineLevel unchanged and opens or closes
				// nothing.
				outlineLevel = rowColumn.OutlineLevel;
			}
			
			string mainElementName1 = row != null ? "table:table-row" : "table:table-column";
			writer.WriteStartElement(mainElementName1);
			
			if (rowColumnsRepeated > 1)
			{
				writer.WriteAttributeString(row != null ? "table:number-rows-repeated" : "table:number-columns-repeated",
											rowColumnsRepeated.ToString(CultureInfo.InvariantCulture));
			}
			if(rowColumn != null)
			{
				writer.WriteAttributeString("table:style-name", styleStorage.AutomaticStyles[new OdsStyle(rowColumn)]);
				if (rowColumn.Hidden)
					writer.WriteAttributeString("table:visibility", "collapse");
				else if (rowColumn.Collapsed)
				{
					// A collapsed item whose next neighbour has a different outline level is not
					// filtered either; only collapsed items inside an unchanged level get
					// visibility "filter".
					if (GetNextColumnRow(rowColumn) is ExcelColumnRowBase collapsedRowColumn && collapsedRowColumn.OutlineLevel != rowColumn.OutlineLevel)
					{
						currIsNotLast = true;
					}
					if (!currIsNotLast)
					{
						writer.WriteAttributeString("table:visibility", "filter");
					}
				}

				if (row != null)
					WriteTableRowContent(writer, row, numberOfAllocatedItems, pictures);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns the item after the given one in its parent collection, or null for the last
		/// item.
		/// </summary>
		ExcelColumnRowBase GetNextColumnRow(ExcelColumnRowBase currentColumnRow)
		{
			// Check if current ColumnRow has a right neighbour (not last or single).
			if (currentColumnRow.Index + 1 < currentColumnRow.Parent.Count)
				return ((ExcelRowColumnCollectionBase)currentColumnRow.Parent).GetItem(currentColumnRow.Index + 1);
			else
				return null;
		}

		/// <summary>
		/// Checks if the cell has no content (not attached style).
		/// </summary>
		/// <param name="cell">Cell to check.</param>
		/// <param name="cellStyle">Cell style to compare with the cell's style. If <c>null</c>, check if the cell is empty.</param>
		/// <returns><c>true</c> if the cell has no content; otherwise, <c>false</c>.</returns>
		static bool IsCellEmptyAndWithStyle(ExcelCell cell, CellStyle cellStyle)
		{
			// A cell counts as empty only with no formula, comment, hyperlink, merge or value;
			// merged cells are never folded into runs of empty cells.
			return cell.Formula == null &&
				!cell.HasComment &&
				!cell.HasHyperlink &&
				cell.MergedRange == null &&
				cell.Value == null &&
				(cellStyle == null || cell.Style.Element.Equals(cellStyle.Element));
		}

		/// <summary>
		/// Writes content of one table row.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="row">Row, content of which will be written.</param>
		/// <param name="numberOfAllocatedColumns">Number of all allocated columns within the table.</param>
		void WriteTableRowContent(XmlTextWriter writer, ExcelRow row, int numberOfAllocatedColumns,
									List<ExcelPicture> pictures)
		{
			// Use number-columns-repeated to write empty cells.
			ExcelCellCollection cells = row.AllocatedCells;

			// Number of columns, which are empty. These empty cells will be repeated using the same empty cell element (number-columns-repeated).
			int numberOfEmptyContiguousCells = 0;
			// The last cell of the current empty run; its style is written for the whole run and
			// is what the next empty cell must match.
			ExcelCell previousEmptyCell = null;

			// Write cells.
			for (int i = 0; i < cells.Count; ++i)
			{
				ExcelCell cell = cells[i];
				
				// If current cell is empty and has the same style as previous empty cell, postpone writing
				// and mark that current and previous cells are equal enough for joining.
				if (IsCellEmptyAndWithStyle(cell, previousEmptyCell == null ? null : previousEmptyCell.Style) &&
					!HasCellPicture(row.Index, i, pictures))
				{
					++numberOfEmptyContiguousCells;
					previousEmptyCell = cell;
				}
				else
				{
					if (numberOfEmptyContiguousCells > 0)
					{
						// A run is written with column index -1, which never matches a picture
						// anchor; runs exclude picture cells anyway.
						WriteTableCell(writer, previousEmptyCell, row.Index, -1,
										numberOfEmptyContiguousCells, pictures, null);
						numberOfEmptyContiguousCells = 0;
						previousEmptyCell = null;
					}
					// The returned span skips cells covered by a merge: for a merge 3 columns
					// wide, i moves ahead by 2.
					i += WriteTableCell(writer, cell, row.Index, i, 1, pictures, null) - 1;
				}
			}
			if (numberOfEmptyContiguousCells > 0)
			{
				// Flushes a run that reaches the end of the allocated cells.
				WriteTableCell(writer, previousEmptyCell, row.Index, -1, numberOfEmptyContiguousCells, pictures, null);
			}

			// Write rest of empty cells.
			WriteTableCell(writer, null, row.Index, -1, numberOfAllocatedColumns - cells.Count, pictures, row.Style);
		}

		/// <summary>
		/// Checks only the first pending picture, relying on the row-then-column order from
		/// OrganizePictureCollection.
		/// </summary>
		static bool HasCellPicture(int rowIndex, int columnIndex, List<ExcelPicture> pictures)
		{
			// Test if the current column index is equal to the picture's top left cell column index.
			AnchorCell topLeftCell = pictures.Count > 0 ? pictures[0].TopLeftCell : null;
			bool hasPicture = topLeftCell != null && topLeftCell.Row.Index == rowIndex && topLeftCell.Column.Index == columnIndex;
	
			return hasPicture;
		}

		/// <summary>
		/// Writes table cell with repeating number of cells.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="cell">Excel cell.</param>
		/// <param name="rowIndex">Excel cell's row index.</param>
		/// <param name="columnIndex">Excel cell's col index.</param>
		/// <param name="numberOfRepeating">The number-columns-repeated to write.</param>
		/// <param name="pictures">List of pictures.</param>
		/// <param name="style">Excel style.</param>
		/// <returns>
		/// If <paramref name="numberOfRepeating"/> is <c>0</c>, method returns <c>0</c>;
		/// otherwise returns horizontal range of merged area or <c>1</c>.
		/// </returns>
		int WriteTableCell(XmlTextWriter writer, ExcelCell cell, int rowIndex, int columnIndex,
							int numberOfRepeating, List<ExcelPicture> pictures, CellStyle style)
		{
			// A zero count writes nothing and returns 0, which padding with no missing columns
			// relies on.
			if (numberOfRepeating == 0)
				return 0;

			// Determine if cell is writable.
			bool cellIsWritable = true;
			// Default writable horizontal range.
			int spanned = 1;

			CellRange mergedRange = null;
			if (cell != null)
			{
				mergedRange = cell.MergedRange;
				if (mergedRange != null)
				{
					spanned = mergedRange.Width;
					// Only the first row of a merged range writes the real cell; lower rows write
					// covered cells for the whole width.
					cellIsWritable = rowIndex == mergedRange.FirstRowIndex;
				}
			}

			// Cell is writable
			if (cellIsWritable)
			{
				writer.WriteStartElement("table:table-cell");

				if (numberOfRepeating > 1)
				{
					writer.WriteAttributeString("table:number-columns-repeated",
												numberOfRepeating.ToString(CultureInfo.InvariantCulture));
				}
				if (cell != null)
				{
					if (mergedRange != null)
					{
						// For a merge 3 wide and 2 tall, the first row writes a cell spanning 3 by
						// 2 followed by two covered cells; the second row writes three covered
						// cells. Both return 3.
						int vertSpanned = mergedRange.Height;

						// Write spanned attribute.
						writer.WriteAttributeString("table:number-columns-spanned",
													spanned.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("table:number-rows-spanned",
													vertSpanned.ToString(CultureInfo.InvariantCulture));
					}

					// The cell's style must have been collected in CollectStylesUnderRow.
					writer.WriteAttributeString("table:style-name", styleStorage.AutomaticStyles[new OdsStyle(cell)]);

					if (cell.Formula != null)
						writer.WriteAttributeString("table:formula", "of:" + cell.Formula);
					string valueStr = null;
					if (cell.Value != null)
					{
						string conditionalValueType, conditionalAttribute;
						string attributeValue;
						CreateCellArgumentsForValue(cell.Value, out conditionalValueType, out conditionalAttribute, out attributeValue);
						// An empty string value writes neither a value type nor any text, leaving
						// only the style.
						if (!String.IsNullOrEmpty(attributeValue))
						{
							writer.WriteAttributeString("office:value-type", conditionalValueType);
							// Strings have no value attribute; their text is carried only by the
							// text:p element written in WriteTableCellContent.
							if (conditionalAttribute != null)
								writer.WriteAttributeString(conditionalAttribute, attributeValue);
							valueStr = attributeValue;
						}
					}

					WriteTableCellContent(writer, cell, valueStr, rowIndex, columnIndex, pictures);
				}
				else if(style != null)
				{
					// Padding cells use the row's own cell style, collected in
					// CollectStylesUnderWorksheet.
					writer.WriteAttributeString("table:style-name", styleStorage.AutomaticStyles[new OdsStyle(style)]);
				}


				writer.WriteEndElement();
			}

			// Write spanned cells.
			int spannedCells = (int)(spanned - (cellIsWritable ? 1 : 0));
			if (spannedCells > 0)
			{
				writer.WriteStartElement("table:covered-table-cell");

				if (spannedCells > 1)
				{
					writer.WriteAttributeString("table:number-columns-repeated",
												spannedCells.ToString(CultureInfo.InvariantCulture));
				}
				writer.WriteEndElement();
			}
			// Return horizontal range of merged area.
			return spanned;
		}

		/// <summary>
		/// Maps a cell value's runtime type to an OpenDocument value type, value attribute and
		/// text. Integer types fit into float, booleans use a boolean value, DateTime a date value,
		/// strings only text, and anything else becomes its ToString text as a string.
		/// </summary>
		static void CreateCellArgumentsForValue(object val, out string valueType, out string attributeName, out string attributeValue)
		{
			switch(val.GetType().FullName)
			{
				case "System.Int64":
					// A long is written as a number only within ±999999999999997; 1000000000000000
					// falls to the default case and is stored as the string "1000000000000000".
					// UInt64 and other unlisted types also go there.
					if((long)val >= MinValueWithoutLoss && (long)val <= MaxValueWithoutLoss)
						goto case "System.Byte";
					goto default;
				case "System.Byte":
				case "System.SByte":
				case "System.Int16":
				case "System.UInt16":
				case "System.UInt32":
				case "System.Int32":
					attributeName = "office:value";
					valueType = "float";
					attributeValue = val.ToString();
					break;

				case "System.Single":
					attributeName = "office:value";
					valueType = "float";
					attributeValue = ((float)val).ToString(CultureInfo.InvariantCulture);
					break;
				case "System.Double":
					attributeName = "office:value";
					valueType = "float";
					// G17 writes enough digits for the double to read back as the same value.
					attributeValue = ((double)val).ToString("G17", CultureInfo.InvariantCulture);
					break;
				case "System.Decimal":
					attributeName = "office:value";
					valueType = "float";
					attributeValue = ((decimal)val).ToString(CultureInfo.InvariantCulture);
					break;

				case "System.Boolean":
					attributeName = "office:boolean-value";
					valueType = "boolean";
					attributeValue = (bool)val ? "true" : "false";
					break;

				case "System.String":
					attributeName = null;
					valueType = "string";
					attributeValue = (string)val;
					break;

				case "System.DateTime":
					attributeName = "office:date-value";
					valueType = "date";
					// Dates are written to the second with fixed separators and no fractional part
					// or time zone.
					attributeValue = ((DateTime)val).ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss", CultureInfo.InvariantCulture);
					break;

				default: // This handles all invalid types.
					val = val.ToString();
					goto case "System.String";
			}
		}

		/// <summary>
		/// Writes a cell's comment, its text (inside a link when it has a hyperlink), and every
		/// picture anchored to this cell.
		/// </summary>
		void WriteTableCellContent(XmlTextWriter writer, ExcelCell cell, string valueStr,
									int rowIndex, int columnIndex, List<ExcelPicture> pictures)
		{
			// The annotation is written before the text paragraph.
			if (cell.HasComment)
				WriteAnnotation(writer, cell.Comment);

			if (!String.IsNullOrEmpty(valueStr))
			{
				// Write text.
				writer.WriteStartElement("text:p");
				bool hasHyperlink = cell.HasHyperlink;
				if (hasHyperlink)
				{
					writer.WriteStartElement("text:a");
					writer.WriteAttributeString("xlink:href", GetHyperlinkString(cell.Hyperlink));
				}
				writer.WriteString(valueStr);
				if (hasHyperlink)
					writer.WriteEndElement();
				writer.WriteEndElement();
			}

			// Write picture content, if there is some waiting for current cell.
			while (HasCellPicture(rowIndex, columnIndex, pictures))
			{
				ExcelPicture picture = pictures[0];
				WriteDrawFrame(writer, picture, cell.Parent.Name);

				pictures.RemoveAt(0);
			}
		}

		/// <summary>
		/// Writes a comment as an annotation with its author and its text split into paragraphs; it
		/// is marked for display only when visible.
		/// </summary>
		void WriteAnnotation(XmlTextWriter writer, ExcelComment comment)
		{
			writer.WriteStartElement("office:annotation");

			if (comment.IsVisible)
				writer.WriteAttributeString("office:display", true.ToString().ToLower());

			writer.WriteStartElement("dc:creator");
			writer.WriteString(comment.Author);
			writer.WriteEndElement();

			WriteAsParagraphs(writer, comment.Text);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Write text into <c>text:p</c> elements.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="text">The text to write into <c>text:p</c> elements.</param>
		void WriteAsParagraphs(XmlTextWriter writer, string text)
		{
			// Splits only at CRLF pairs; a lone LF stays inside a paragraph.
			int cutIndex;
			while ((cutIndex = text.IndexOf("\r\n")) != -1)
			{
				WriteParagraph(writer, text.Substring(0, cutIndex));
				text = text.Substring(cutIndex + 2);
			}
			// Empty pieces are skipped by WriteParagraph, so "a\r\n\r\nb" gives two paragraphs,
			// "a" and "b".
			WriteParagraph(writer, text);
		}

		/// <summary>
		/// Write one child <c>text:p</c> element with given text.
		/// </summary>
		/// <param name="writer">The writer for XML writing.</param>
		/// <param name="text">The text to write into a child paragraph element.</param>
		void WriteParagraph(XmlTextWriter writer, string text)
		{
			if (!String.IsNullOrEmpty(text))
			{
				writer.WriteStartElement("text:p");
				writer.WriteString(text);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Converts a hyperlink into an href. External links without "//" or "mailto:" get a "../"
		/// prefix, so "doc.ods" becomes "../doc.ods". Internal "Sheet1!A1" becomes "#" plus the
		/// composed sheet name, ".A1"; any other internal location becomes "#" plus the text.
		/// </summary>
		static string GetHyperlinkString(SpreadsheetHyperlink hyperlink)
		{
			string hyperString = hyperlink.Location;

			if (hyperlink.IsExternal)
			{
				// Additional handling for external hyperlinks. Links containing // or mailto: get no relative prefix.
				if (!hyperString.Contains("//") && !hyperString.Contains("mailto:"))
					hyperString = "../" + hyperString;
			}
			else if (hyperString.Contains("!"))
			{
				// Format as sheet.cellReference.
				var tokens = hyperString.Split('!');
				hyperString = "#" + TableCellAddressComposer.ComposeSheetName(tokens[0]) + "." + tokens[1];
			}
			else // If link is a defined name.
			{
				hyperString = "#" + hyperString;
			}

			return hyperString;
		}

		/// <summary>
		/// Only named ranges from each worksheet's collection are written, including print areas
		/// and titles stored there.
		/// </summary>
		void WriteNamedExpressions(XmlTextWriter writer)
		{
			writer.WriteStartElement("table:named-expressions");
			
			foreach (ExcelWorksheet ws in excelFile.Worksheets)
			{
				foreach (NamedRange namedRange in ws.NamedRanges)
					WriteNamedRange(writer, namedRange);
			}
			
			writer.WriteEndElement();
		}

		void WriteNamedRange(XmlTextWriter writer, NamedRange namedRange)
		{
			writer.WriteStartElement("table:named-range");

			writer.WriteAttributeString("table:name", namedRange.Name);
			// ComposeAddress returns the base cell address at index 0 and the full range address
			// at index 1.
			string[] positions = TableCellAddressComposer.ComposeAddress(namedRange.Range);
			writer.WriteAttributeString("table:base-cell-address", positions[0]);
			writer.WriteAttributeString("table:cell-range-address", positions[1]);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the settings part: view settings first, then the configuration item set, each
		/// closed in nesting order.
		/// </summary>
		void WriteSettings()
		{
			XmlTextWriter writer = CreateTextWriter(SettingsXml, "text/xml");
			writer.WriteStartDocument();

			writer.WriteStartElement("office:document-settings");
			WriteXmlElementAttributesFromConfig(writer, "settingsDeclaration");

			writer.WriteStartElement("office:settings");

			WriteViewSettings(writer);

			writer.WriteStartElement("config:config-item-set");
			writer.WriteAttributeString("config:name", "ooo:configuration-settings");
			WriteSettingsConfiguration(writer);
			writer.WriteEndElement(); // settings/config-item-set/

			writer.WriteEndElement(); // settings/
			writer.WriteEndElement(); // document-settings/
		}

		/// <summary>
		/// Create new <see cref="XmlTextWriter"/> for required part of ODS file.
		/// </summary>
		/// <param name="path">Path of part for which new <see cref="XmlTextWriter"/> is created.</param>
		/// <param name="contentType">Content type of part for which new <see cref="XmlTextWriter"/> is created.</param>
		/// <returns>Created <see cref="XmlTextWriter"/>.</returns>
		XmlTextWriter CreateTextWriter(string path, string contentType)
		{
			// UTF8Encoding(false) writes no byte order mark. The writer is registered so Dispose
			// can flush and close it.
			Stream stream = builder.CreatePart(path, contentType);
			XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
			writersToDispose.Add(writer);
			return writer;
		}

		void WriteViewSettings(XmlTextWriter writer)
		{
			writer.WriteStartElement("config:config-item-set");
			writer.WriteAttributeString("config:name", "ooo:view-settings");
			
			// The visible area uses fixed values rather than anything from the workbook.
			WriteConfigItem(writer, "VisibleAreaTop", typeof(Int32), 0);
			WriteConfigItem(writer, "VisibleAreaLeft", typeof(Int32), 0);
			WriteConfigItem(writer, "VisibleAreaWidth", typeof(Int32), 2258);
			WriteConfigItem(writer, "VisibleAreaHeight", typeof(Int32), 451);

			WriteView(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a single view holding per-sheet entries, the active sheet name, its
		/// outline-symbol flag and the extra view settings from the configuration.
		/// </summary>
		void WriteView(XmlTextWriter writer)
		{
			writer.WriteStartElement("config:config-item-map-indexed");
			writer.WriteAttributeString("config:name", "Views");

			writer.WriteStartElement("config:config-item-map-entry");

			WriteConfigItem(writer, "ViewId", typeof(string), "View1");

			writer.WriteStartElement("config:config-item-map-named");
			writer.WriteAttributeString("config:name", "Tables");

			ExcelWorksheetCollection worksheets = excelFile.Worksheets;
			for (int i = 0, count = worksheets.Count; i < count; ++i)
			{
				WriteViewSettingsForTable(writer, worksheets[i]);
			}

			writer.WriteEndElement(); // close config:config-item-map-named

			WriteConfigItem(writer, "ActiveTable", typeof(string), excelFile.Worksheets.ActiveWorksheet.Name);
			// The outline-symbol flag of the active sheet is written once for the whole view.
			WriteConfigItem(writer, "IsOutlineSymbolsSet", typeof(bool), excelFile.Worksheets.ActiveWorksheet.ViewOptions.ShowOutlineSymbols);

			// Write additional configuration for active view.
			WriteXmlIsle(writer, GetXmlIsle("settingsView"));

			writer.WriteEndElement();

			writer.WriteEndElement(); // close config:config-item-map-indexed
		}

		/// <summary>
		/// Writes one sheet's view entry: split mode and position, top-left positions, and zoom
		/// levels.
		/// </summary>
		void WriteViewSettingsForTable(XmlTextWriter writer, ExcelWorksheet ws)
		{
			writer.WriteStartElement("config:config-item-map-entry");
			writer.WriteAttributeString("config:name", ws.Name);
			ExcelViewOptions viewOptions = ws.ViewOptions;
			WorksheetPanes wsPanes = ws.Panes;
			int panesState = GetPanesState(wsPanes);
			PanePosition activePane = PanePosition.BottomLeft;
			
			int horzSplitPos = 0;
			int vertSplitPos = 0;
			// The first visible column always goes to PositionLeft, with or without panes.
			int fixedColumnsCount = ws.firstVisibleColumn;
			int lowCol = 0;
			int fixedRowsCount = 0;
			int lowRow = 0;

			// Without panes the first visible row goes to PositionBottom; with panes it goes to
			// PositionTop, and the pane's top-left cell supplies the positions of the lower pane.
			if (panesState == 0)
			{
				// No panes.
				lowRow = ws.firstVisibleRow;
			}
			else
			{
				fixedRowsCount = ws.firstVisibleRow;
				
				// Split or normal panes.
				CellRange.PositionToRowColumn(wsPanes.TopLeftCell, out lowRow, out lowCol);
				if (wsPanes.State == PanesState.Split)
				{
					// Convert to Inch(1/1000)
					horzSplitPos = (int)new OdsSize(wsPanes.XSplit / 20f, 4).ToUnit(3);
					vertSplitPos = (int)new OdsSize(wsPanes.YSplit / 20f, 4).ToUnit(3);
				}
				else
				{
					// Frozen panes store positions in rows and columns: a split of 2 columns with
					// 1 leading column gives 3.
					horzSplitPos = wsPanes.XSplit + fixedColumnsCount;
					vertSplitPos = wsPanes.YSplit + fixedRowsCount;
				}
			}

			WriteConfigItem(writer, "CursorPositionX", typeof(int), 0);
			WriteConfigItem(writer, "CursorPositionY", typeof(int), 0);
			WriteConfigItem(writer, "HorizontalSplitMode", typeof(short), panesState);
			WriteConfigItem(writer, "VerticalSplitMode", typeof(short), panesState);
			WriteConfigItem(writer, "HorizontalSplitPosition", typeof(int), horzSplitPos);
			WriteConfigItem(writer, "VerticalSplitPosition", typeof(int), vertSplitPos);
			// The active pane is always bottom-left here, so ActiveSplitRange is always 2.
			WriteConfigItem(writer, "ActiveSplitRange", typeof(short), GetActiveSplitRange(activePane));
			WriteConfigItem(writer, "PositionLeft", typeof(int), fixedColumnsCount);
			WriteConfigItem(writer, "PositionRight", typeof(int), lowCol);
			WriteConfigItem(writer, "PositionTop", typeof(int), fixedRowsCount);
			WriteConfigItem(writer, "PositionBottom", typeof(int), lowRow);
			WriteConfigItem(writer, "ZoomType", typeof(short), 0);
			WriteConfigItem(writer, "ZoomValue", typeof(int), viewOptions.Zoom);
			WriteConfigItem(writer, "PageViewZoomValue", typeof(int), viewOptions.PageBreakViewZoom);
			
			writer.WriteEndElement(); // close config:config-item-map-entry
		}

		/// <summary>
		/// Returns 0 with no panes, 1 for split panes and 2 for any other pane state.
		/// </summary>
		static int GetPanesState(WorksheetPanes panes)
		{
			if (panes == null)
				return 0;
			else
				return panes.State == PanesState.Split ? 1 : 2;
		}

		/// <summary>
		/// Maps pane positions to 0 to 3; any value other than the three named positions gives 3.
		/// </summary>
		static int GetActiveSplitRange(PanePosition position)
		{
			switch (position)
			{
				case PanePosition.TopLeft:
					return 0;
				case PanePosition.TopRight:
					return 1;
				case PanePosition.BottomLeft:
					return 2;
				default:
					return 3;
			}
		}

		/// <summary>
		/// The active worksheet's zero values, headers and grid options are written as
		/// document-wide settings, followed by the configured settings.
		/// </summary>
		void WriteSettingsConfiguration(XmlTextWriter writer)
		{
			// Get options of active view.
			ExcelViewOptions viewOptions = excelFile.Worksheets.ActiveWorksheet.ViewOptions;
			// The values are passed as "true" or "false" text; WriteConfigItem lowercases boolean
			// values, which leaves them unchanged.
			WriteConfigItem(writer, "ShowZeroValues", typeof(bool), viewOptions.ShowZeroValues ? "true" : "false");
			WriteConfigItem(writer, "HasColumnRowHeaders", typeof(bool), viewOptions.ShowSheetHeaders ? "true" : "false");
			WriteConfigItem(writer, "ShowGrid", typeof(bool), viewOptions.ShowGridLines ? "true" : "false");

			WriteXmlIsle(writer, GetXmlIsle("configurationSettings"));
		}
		
		/// <summary>
		/// Writes one typed configuration item; boolean values are lowercased, so True becomes
		/// "true".
		/// </summary>
		void WriteConfigItem(XmlTextWriter writer, string configName, Type configType, object value)
		{
			writer.WriteStartElement("config:config-item");
			writer.WriteAttributeString("config:name", configName);
			
			writer.WriteAttributeString("config:type", GetOdsTypeString(configType));

			string valueString = configType == typeof(bool) ? value.ToString().ToLower() : value.ToString();
			writer.WriteString(valueString);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Maps the four supported types to their configuration type names; any other type, such as
		/// long, throws SpreadsheetException.
		/// </summary>
		static string GetOdsTypeString(Type configType)
		{
			switch(configType.Name)
			{
				case "Int32":
					return "int";
				case "Int16":
					return "short";
				case "String":
					return "string";
				case "Boolean":
					return "boolean";
			}
			throw new SpreadsheetException("Type " + configType.Name + " has no proper name.");
		}

		/// <summary>
		/// Writes the meta part from the metadata document preserved in the workbook's tag, or from
		/// the embedded template when there is none, after replacing its document properties.
		/// </summary>
		void WriteMetaXml()
		{
			XmlDocument metaDoc;
			OdsExcelFilePreservationData tag = excelFile.Tag as OdsExcelFilePreservationData;
			if (tag == null)
			{
				metaDoc = new XmlDocument();
				metaDoc.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("GemBox.Spreadsheet" + MetaXmlPath));
			}
			else
				metaDoc = tag.MetaDocument;
			
			Stream metaXmlStream = builder.CreatePart(MetaXml, "text/xml");
			streamsToDispose.Add(metaXmlStream);
			WriteBuiltInProperties(metaDoc);

			// CloseOutput is false so closing the XmlWriter keeps the part stream open for
			// Dispose; Encoding.Unicode writes the part as UTF-16.
			XmlWriter writer = XmlWriter.Create(metaXmlStream,
				new XmlWriterSettings { CloseOutput = false, Encoding = Encoding.Unicode, Indent = false });

			metaDoc.Save(writer);
			writer.Close();
		}

		/// <summary>
		/// Removes every metadata element this writer owns and re-creates them from the built-in
		/// and custom document properties, leaving the other metadata untouched.
		/// </summary>
		void WriteBuiltInProperties(XmlDocument doc)
		{
			XmlNode officeMetaNode = null;

			// If several office:meta children exist, the last one is used; without one, the next
			// statement fails on null.
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.Name == "office:meta")
					officeMetaNode = node;
			}

			XmlNodeList nodeCollection = officeMetaNode.ChildNodes;

			// Remove nodes which are rewritten from document properties.
			for (int i = nodeCollection.Count - 1; i >= 0; --i)
			{
				XmlNode node = nodeCollection[i];
				switch(node.Name)
				{
					case "meta:initial-creator":
					case "dc:creator":
					case "dc:title":
					case "dc:subject":
					case "meta:keyword":
					case "dc:description":
					case "meta:user-defined":
						officeMetaNode.RemoveChild(node);
						break;
				}
			}

			DocumentProperties documentProperties = excelFile.DocumentProperties;
			foreach (var pair in documentProperties.BuiltIn)
			{
				switch (pair.Key)
				{
					case BuiltInDocumentProperties.Author:
						AppendChild(doc, officeMetaNode, "meta", "initial-creator", pair.Value);
						break;
					case BuiltInDocumentProperties.LastSavedBy:
						AppendChild(doc, officeMetaNode, "dc", "creator", pair.Value);
						break;
					case BuiltInDocumentProperties.Title:
						AppendChild(doc, officeMetaNode, "dc", "title", pair.Value);
						break;
					case BuiltInDocumentProperties.Subject:
						AppendChild(doc, officeMetaNode, "dc", "subject", pair.Value);
						break;
					case BuiltInDocumentProperties.Keywords:
					{
						string keywords = pair.Value;
						if (!String.IsNullOrEmpty(keywords))
						{
							// Keywords are split on commas with empty entries dropped: "a,,b"
							// gives two keyword elements, and "a, b" gives "a" and " b" with the
							// space kept.
							foreach (string keyword in keywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
							{
								AppendChild(doc, officeMetaNode, "meta", "keyword", keyword);
							}
						}
					}
						break;
					case BuiltInDocumentProperties.Comments:
						AppendChild(doc, officeMetaNode, "dc", "description", pair.Value);
						break;
				}
			}
			
			// Only custom properties holding strings are written, each as a named user-defined
			// element; other value types are left out.
			foreach (var pair in documentProperties.Custom)
			{
				if (pair.Value is string)
				{
					// Add custom names.
					XmlElement element = (XmlElement)doc.CreateElement("meta", "user-defined", MetaNamespace);
					XmlAttribute attribute = doc.CreateAttribute("meta", "name", MetaNamespace);
					attribute.Value = pair.Key;
					element.Attributes.Append(attribute);
					
					element.AppendChild(doc.CreateTextNode((string)pair.Value));
					officeMetaNode.AppendChild(element);
				}
			}
		}

		/// <summary>
		/// Appends a text element under office:meta, using the meta namespace for the "meta" prefix
		/// and the Dublin Core namespace for any other; null or empty values add nothing.
		/// </summary>
		void AppendChild(XmlDocument doc, XmlNode officeMetaNode, string prefix, string elementName, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				string namespaceUri = prefix == "meta" ? MetaNamespace : "http://purl.org/dc/elements/1.1/";
				XmlElement element = doc.CreateElement(prefix, elementName, namespaceUri);
				element.AppendChild(doc.CreateTextNode(value));
				officeMetaNode.AppendChild(element);
			}
		}

		#endregion

		#region IDisposable members

		/// <summary>
		/// Flushes the part writers before disposing the builder so their buffered XML has reached
		/// the part streams; writers and raw streams are closed only afterwards.
		/// </summary>
		public void Dispose()
		{
			if(!disposed)
			{
				for (int i = 0; i < writersToDispose.Count; i++)
					writersToDispose[i].Flush();
				builder.Dispose(false);
				for (int i = 0; i < writersToDispose.Count; i++)
					writersToDispose[i].Close();
				for (int i = 0; i < streamsToDispose.Count; i++)
					streamsToDispose[i].Close();
				disposed = true;
			}
		}

		/// <summary>
		/// The finalizer runs the same Dispose logic; the disposed flag keeps it from repeating
		/// work already done.
		/// </summary>
		~OdsWriteDirector()
		{
			Dispose();
		}

		#endregion

		#region Methods for obtaining file preservation data

		/// <summary>
		/// Gets paper dimension including orientation.
		/// </summary>
		/// <param name="paperType">Type of paper.</param>
		/// <param name="portrait">Orientation of paper.</param>
		/// <param name="odsWidth">Width of paper.</param>
		/// <param name="odsHeight">Height of paper.</param>
		static void GetPaperSize(int paperType, bool portrait, out OdsSize odsWidth, out OdsSize odsHeight)
		{
			// Each row of the paper table holds width, height and paper type code; the first row
			// whose code matches is used.
			int[,] paperSizes = PaperSizes;
			int paperSizesLength = paperSizes.GetLength(0);
			for (int i = 0; i < paperSizesLength; i++)
			{
				if (paperSizes[i, 2] == paperType)
				{
					// Paper found.
					int width = paperSizes[i, 0];
					int height = paperSizes[i, 1];
 
					// Landscape swaps width and height, so the wider side becomes the page width.
					if (!portrait)
						Utilities.Swap(ref width, ref height);

					odsWidth = new OdsSize(width, 1);
					odsHeight = new OdsSize(height, 1);
					return;
				}
			}

			odsWidth = null;
			odsHeight = null;
		}

		/// <summary>
		/// Keeps everything after the first two characters of the ARGB hex string and prefixes "#".
		/// </summary>
		static string GetArgbStringFromColor(Color color)
		{
			return "#" + Utilities.ColorToArgbString(color).Substring(2);
		}
		#endregion

		#region XML isle manipulation

		/// <summary>
		/// Returns the child of the configuration root with the given name, or null if there is
		/// none.
		/// </summary>
		XmlNode GetXmlIsle(string isleName)
		{
			return xmlConfig.SelectSingleNode("configuration/" + isleName);
		}

		/// <summary>
		/// Copies the attributes of the named entry's first child onto the element just started, so
		/// it must be called before that element gets any content.
		/// </summary>
		void WriteXmlElementAttributesFromConfig(XmlTextWriter writer, string isleName)
		{
			XmlNode xmlElement = GetXmlIsle(isleName).FirstChild; // First child is element. FirstChild is there just for the text node within the isle.
			var attributes = xmlElement.Attributes;
			foreach (XmlNode attribute in attributes)
			{
				writer.WriteAttributeString(attribute.Name, attribute.Value);
			}
		}
		
		/// <summary>
		/// Copies each child of the configuration entry, with its whole subtree, into the output in
		/// document order.
		/// </summary>
		static void WriteXmlIsle(XmlWriter writer, XmlNode xmlIsle)
		{
			XmlNodeList nodes = xmlIsle.ChildNodes;
			for (int i = 0; i < nodes.Count; ++i)
			{
				writer.WriteNode(new XmlNodeReader(nodes[i]), true);
			}
		}

		#endregion

		/// <summary>
		/// Writes image and returns its href attribute's value.
		/// </summary>
		/// <param name="ePic">A picture to write.</param>
		/// <returns>href attribute's value.</returns>
		string WriteImage(ExcelPicture ePic)
		{
			// Pictures sharing one stream instance get the same path and the image is stored once.
			MemoryStream stream = ePic.ImageStream;

			// It is possible that uploaded image file is the same.
			string filePath;
			if (pictureStreamStorage.ContainsKey(stream))
			{
				filePath = pictureStreamStorage[stream];
			}
			else
			{
				// Set out relative filePath.
				filePath = "Pictures/" + styleNameGenerator.GenerateUniqueName() + "." + ePic.PictureFormat.ToString().ToLower();
				pictureStreamStorage[stream] = filePath;

				// Create part and copy data.
				string extension = Path.GetExtension(filePath);
				// The stream is rewound because earlier reads may have left its position at the
				// end.
				stream.Seek(0, SeekOrigin.Begin);
				Stream part = builder.CreatePart('/' + filePath, "image/" + extension.Substring(1));
				try
				{
					Utilities.CopyStream(stream, part);
				}
				finally
				{
					// The part is registered for closing even when copying throws.
					streamsToDispose.Add(part);
				}
			}
			return filePath;
		}

		#region Private classes

		/// <summary>
		/// Name tables filled during collection and read during writing; each maps a style key to
		/// the name written in the package.
		/// </summary>
		class OdsStyleStorage
		{
			/// <summary>
			/// Automatic styles: OdsStyle --> stylename.
			/// </summary>
			public Dictionary<OdsStyle, string> AutomaticStyles = new Dictionary<OdsStyle, string>();
			/// <summary>
			/// Font faces: font name --> font's unique name.
			/// </summary>
			public Dictionary<string, string> FontFace = new Dictionary<string, string>();
			/// <summary>
			/// Page layout styles: printOptions --> stylename.
			/// </summary>
			public Dictionary<ExcelPrintOptions, string> PageLayoutStyles = new Dictionary<ExcelPrintOptions, string>();
			/// <summary>
			/// Master styles: masterStyle --> stylename.
			/// </summary>
			public Dictionary<OdsMasterStyle, string> MasterStyles = new Dictionary<OdsMasterStyle, string>();
		}

		/// <summary>
		/// Orders pictures by the row of their top-left anchor, then by column, so the earliest
		/// cell in writing order comes first.
		/// </summary>
		class PictureComparer : IComparer<ExcelPicture>
		{
			public int Compare(ExcelPicture pictureA, ExcelPicture pictureB)
			{
				AnchorCell aTopLeft = pictureA.TopLeftCell;
				AnchorCell bTopLeft = pictureB.TopLeftCell;
				if (aTopLeft.Row.Index > bTopLeft.Row.Index)
					return 1;
				if (aTopLeft.Row.Index < bTopLeft.Row.Index)
					return -1;
				return aTopLeft.Column.Index - bTopLeft.Column.Index;
			}
		}

		/// <summary>
		/// Generates per-family style names from a prefix and a counter, and general names from one
		/// shared counter.
		/// </summary>
		class UniqueStyleNameGenerator
		{
			// Style name prefixes.
			readonly string[] prefixCollection = { "ta", "co", "ro", "ce" };
			readonly int[] indexCollection = new int[4];
			int uniqueCounter;

			/// <summary>
			/// Generates unique style name for specified family.
			/// </summary>
			/// <param name="styleFamily">Family of style.</param>
			/// <returns>Generated name.</returns>
			public string GenerateUniqueStyleName(StyleFamily styleFamily)
			{
				// The family's numeric value picks both the prefix and its own counter; three
				// names in the family with value 1 become "co1", "co2", "co3".
				int familyId = (int)styleFamily;
				indexCollection[familyId]++;
				return prefixCollection[familyId] + indexCollection[familyId];
			}

			/// <summary>
			/// Generates unique name.
			/// </summary>
			/// <returns>Generated name.</returns>
			public string GenerateUniqueName()
			{
				// General names share one counter, so page layouts, master pages and image files
				// never reuse a number.
				return "GemName" + ++uniqueCounter;
			}
		}

		/// <summary>
		/// Parser which selects sheet name and groups of columns/rows from simple Excel formula.
		/// As simple expression is considered sep. by comma collection of groups of columns/rows.
		/// Group of columns/rows is sep. by sheet reference by character ':'. Cells are referenced without $. 
		/// Example: "sheet1'!$A:$B,'sheet1 2'!$2:$3,"
		/// </summary>
		class SimpleXlsxAddressParser
		{
			/// <summary>
			/// The sheet name parsed from the start of the input; later titles' sheet names are
			/// parsed and discarded.
			/// </summary>
			string sheetName;
			/// <summary>
			/// Current read position in input, moved forward by every parsing step.
			/// </summary>
			int index;
			string input;

			/// <summary>
			/// Constructing the parser reads the sheet name at once, leaving index where the
			/// sheet-name parse stopped.
			/// </summary>
			SimpleXlsxAddressParser(string input)
			{
				this.input = input;
				this.sheetName = ParseSheetName();
			}

			/// <summary>
			/// Input must be in format [sheetName'][SimpleAddressCol/RowReference][:SimpleAddressCol/RowReference];
			/// </summary>
			public static void ParsePrintTitles(string input, out string sheetName,
													out int startColumn, out int endColumn,
													out int startRow, out int endRow)
			{
				// For "Sheet1!$A:$B,Sheet1!$1:$1" this gives columns 0 to 1 and rows 0 to 0; a
				// second title of the same kind overwrites the first.
				SimpleXlsxAddressParser parser = new SimpleXlsxAddressParser(input);
				sheetName = parser.sheetName;
				// Steps past one separator character after the sheet name before reading the
				// range.
				++parser.index;
				startColumn = -1;
				endColumn = -1;
				startRow = -1;
				endRow = -1;

				GetRange(parser, ref startColumn, ref endColumn, ref startRow, ref endRow);

				// Examine second title.
				if (parser.index < parser.input.Length && parser.input[parser.index] == ',')
				{
					++parser.index;
					parser.ParseSheetName();
					++parser.index;
					GetRange(parser, ref startColumn, ref endColumn, ref startRow, ref endRow);
				}
			}

			/// <summary>
			/// Reads one start:end pair and stores it as rows or columns, depending on the kind of
			/// its end part.
			/// </summary>
			static void GetRange(SimpleXlsxAddressParser parser, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow)
			{
				int startIndex, endIndex;
				bool isRow;
				GetStartEndIndexes(parser, out startIndex, out endIndex, out isRow);
				if (isRow)
				{
					startRow = startIndex;
					endRow = endIndex;
				}
				else
				{
					startColumn = startIndex;
					endColumn = endIndex;
				}
			}

			/// <summary>
			/// Retrieves start and end index for either rows or columns.
			/// </summary>
			static void GetStartEndIndexes(SimpleXlsxAddressParser parser, out int startIndex, out int endIndex, out bool isRow)
			{
				// Reads the start part, steps over one separator, then reads the end part; the end
				// part decides whether the pair is rows or columns.
				string realInputPart = parser.GetNextComponent();
				startIndex = GetColumnRowIndex(realInputPart, out isRow);
				++parser.index;
				realInputPart = parser.GetNextComponent();
				endIndex = GetColumnRowIndex(realInputPart, out isRow);
			}
			
			/// <summary>
			/// Parts starting with a digit are one-based row numbers, so "3" gives row index 2;
			/// otherwise the letters are turned into a column index by appending "1" and parsing
			/// the result as a cell position.
			/// </summary>
			static int GetColumnRowIndex(string input, out bool isRow)
			{
				if (System.Char.IsDigit(input[0]))
				{
					isRow = true;
					return Convert.ToInt32(input, CultureInfo.InvariantCulture) - 1;
				}
				else
				{
					isRow = false;
					int row, column;
					CellRange.PositionToRowColumn(input + "1", out row, out column);
					return column;
				}
			}

			/// <summary>
			/// Delegates to the shared sheet-name parser, which advances index.
			/// </summary>
			string ParseSheetName()
			{
				return OdsDirector.ParseSheetName(input, '!', ref index);
			}

			/// <summary>
			/// Skips one leading '$', then collects letters and digits up to the first other
			/// character, such as ':' or ',', or the end of input.
			/// </summary>
			string GetNextComponent()
			{
				StringBuilder output = new StringBuilder();
				if(index < input.Length && input[index] == '$')
					++index;
				while(index < input.Length && char.IsLetterOrDigit(input[index]))
				{
					output.Append(input[index]);
					++index;
				}
				return output.ToString();
			}
		}

		#endregion
	}
}
