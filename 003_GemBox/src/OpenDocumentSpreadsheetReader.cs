/*
 * Loads a spreadsheet stored as XML parts inside a package into an ExcelFile, reading the parts in
 * a fixed order. The entry method reads the styles part, then the content part, then the optional
 * settings and meta parts. Last, it fixes up in-document hyperlinks against the final sheet names.
 * Style readers fill a private ImportRegistry with formats, font aliases, page layouts, master
 * pages and number formats, each keyed by name. The content reader resolves style names through
 * that registry, so every style must be registered before the cells that use it. Pictures without
 * a two-cell anchor are collected while a table is walked and added once the table is finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using GemBox.Spreadsheet;

/// <summary>
/// One instance serves one document. Nothing clears the registry, the hyperlink list or the image
/// cache, so state left by one call of the entry method carries into any later call.
/// </summary>
internal sealed class OpenDocumentSpreadsheetReader : ResourceHandleBase {

	#region Fields

	#region preserveDocumentXml

	/// <summary>
	/// When true, the entry method attaches an XmlPackage to the workbook. Named table-cell styles
	/// are then recorded into it, and the loaded meta document is kept on it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool preserveDocumentXml;

	#endregion

	#region useDisplayText

	/// <summary>
	/// When true, every cell takes its value from its paragraph text, and typed value attributes
	/// are ignored.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool useDisplayText;

	#endregion

	#region trialState

	/// <summary>
	/// Created on first use by GetTrialState and shared by every trial check for the rest of the
	/// read.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TrialState trialState;

	#endregion

	#region excelFile

	/// <summary>
	/// The workbook that receives every sheet, style, name and property read from the package.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExcelFile excelFile;

	#endregion

	#region registry

	/// <summary>
	/// Lookup tables filled while styles are read and queried while content is read. Keys must
	/// match exactly, including the family prefix used for cell formats.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ImportRegistry registry = new ImportRegistry();

	#endregion

	#region hyperlinks

	/// <summary>
	/// Collects in-document hyperlinks whose target was neither qualified nor a cell reference, so
	/// they can be compared with sheet names once every sheet exists.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private HyperlinkCollector hyperlinks = new HyperlinkCollector();

	#endregion

	#region imageCache

	/// <summary>
	/// Image parts keyed by their href. A picture referenced by several frames is opened and copied
	/// only once, and the same MemoryStream is reused for each frame.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, MemoryStream> imageCache = new Dictionary<string, MemoryStream>();

	#endregion

	#endregion

	#region Constructors

	/// <summary>
	/// Only stores its arguments; no part is opened until the entry method runs.
	/// </summary>
	public OpenDocumentSpreadsheetReader(Disposable owner, ExcelFile excelFile, bool preserveDocumentXml, bool useDisplayText) : base(owner) {
		this.excelFile = excelFile;
		this.preserveDocumentXml = preserveDocumentXml;
		this.useDisplayText = useDisplayText;
	}

	#endregion

	#region Instance methods

	#region GetWorkbook

	private ExcelFile GetWorkbook()
	 => excelFile;

	#endregion

	#region GetTrialState

	/// <summary>
	/// Binds the trial state to the workbook the first time a trial check needs it.
	/// </summary>
	private TrialState GetTrialState()
	 => trialState ??= new TrialState(GetWorkbook());

	#endregion

	#region Read

	/// <summary>
	/// The order of steps matters. The package must exist before styles are read so ReadStyle can
	/// add parts to it. Styles must be read before content because FindFormat indexes the registry
	/// and throws on an unknown name. Settings must come after content because sheet settings are
	/// skipped for sheets not yet created. Hyperlinks are resolved last, against the complete sheet
	/// list.
	/// </summary>
	public override void __n0901b397232aadef4b66a7a3() {
		if (preserveDocumentXml) {
			var package = new XmlPackage();
			// ReadStyle and ReadMetaDocument test or cast this property, so it must be set before
			// either runs.
			GetWorkbook().deqx = package;
			InitializePackage(package);
		}
		ReadStyles();
		ReadContent();
		ReadSettings();
		ReadMeta();
		hyperlinks.ResolveLinkTargets(GetWorkbook().Worksheets);
	}

	#endregion

	#region OpenPart

	/// <summary>
	/// Used for the required parts and for images. A missing entry raises SpreadsheetException with
	/// the part name between two table strings. The settings and meta readers query the package
	/// directly, so a missing optional part does not throw.
	/// </summary>
	private Stream OpenPart(string partName)
	 {
		PackageEntry entry;
		if (GetInner().agrm().tnf(partName, out entry))
			return entry.amsf();
		else
			throw new SpreadsheetException(StringTable.GetLabel(-535098314) + partName + StringTable.GetLabel(-535098333));
	}
	#endregion

	#region ReadStyles

	private void ReadStyles() {
		// Each ReadUntilElement loop in this class walks the nodes inside the named element until
		// that element ends, and dispatches on the current element name. Children with other names
		// are read past without effect.
		using var reader = new XmlReaderWrapper2(OpenPart(StringTable.GetLabel(-535098293)));
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097385))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535098243))
				ReadFontFaces(reader);
			else if (name == StringTable.GetLabel(-535097446))
				ReadOfficeStyles(reader);
			else if (name == StringTable.GetLabel(-535097458))
				ReadAutomaticStyles(reader);
			else if (name == StringTable.GetLabel(-535097428))
				ReadMasterStyles(reader);
		}
	}
	#endregion

	#region ReadOfficeStyles

	/// <summary>
	/// Styles found here go to ReadStyle with isAutomatic false. Only such named table-cell styles
	/// can be recorded into the preserved package.
	/// </summary>
	private void ReadOfficeStyles(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097446))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535097356))
				ReadDefaultStyle(reader);
			else if (name == StringTable.GetLabel(-535097570))
				ReadStyle(reader, false);
			else if (name == StringTable.GetLabel(-535097943) || name == StringTable.GetLabel(-535097983))
				ReadNumberStyle(reader, reader.Name);
		}
	}
	#endregion

	#region ReadDefaultStyle

	/// <summary>
	/// Only a default style of one particular family is used. Its font is parsed into a throwaway
	/// CellStyle and assigned to the workbook's Normal style, and the language attributes on the
	/// same element are applied to Normal too.
	/// </summary>
	private void ReadDefaultStyle(XmlReaderWrapper2 reader) {
		var family = reader.GetAttribute(StringTable.GetLabel(-535097600));
		if (family != null && family == StringTable.GetLabel(-535365833)) {
			while (reader.ReadUntilElement(StringTable.GetLabel(-535097356)))
				if (reader.Name == StringTable.GetLabel(-535097549)) {
					var style = new CellStyle(GetWorkbook());
					ReadFont(reader, style.Font);
					ReadLanguage(reader);
					GetWorkbook().Styles.Normal.Font = style.Font;
				}
		}
	}
	#endregion

	#region ReadLanguage

	/// <summary>
	/// Concatenation treats a missing language or country as an empty string, so the lookup still
	/// runs.
	/// </summary>
	private void ReadLanguage(XmlReaderWrapper2 reader)
	 {
		var language = reader.GetAttribute(StringTable.GetLabel(-535097505));
		var country = reader.GetAttribute(StringTable.GetLabel(-535097535));

		// If CultureCatalog.dbyx throws for any reason, the raw language and country strings are
		// stored on the Normal style instead of a culture.
		try {
			var culture = CultureCatalog.dbyx(language + StringTable.GetLabel(-535577421) + country);
			GetWorkbook().Styles.Normal.Language = culture;
		} catch {
			GetWorkbook().Styles.Normal.ctpl = language;
			GetWorkbook().Styles.Normal.ctpm = country;
		}
	}
	#endregion

	#region ReadAutomaticStyles

	/// <summary>
	/// The same reader is called from both the styles part and the content part. Automatic styles
	/// from both parts therefore share one registry, and a later one with the same key replaces the
	/// earlier.
	/// </summary>
	private void ReadAutomaticStyles(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097458))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535097570))
				ReadStyle(reader, true);
			else if (name == StringTable.GetLabel(-535097486))
				ReadPageLayout(reader);
			else if (name == StringTable.GetLabel(-535097943) || name == StringTable.GetLabel(-535097983))
				ReadNumberStyle(reader, reader.Name);
		}
	}
	#endregion

	#region ReadMasterStyles

	private void ReadMasterStyles(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097428)))
			if (reader.Name == StringTable.GetLabel(-535097702))
				ReadMasterPage(reader);
	}
	#endregion

	#region ReadMasterPage

	/// <summary>
	/// Builds a PageSetupEntry holding headers, footers and a reference to a page layout, and
	/// stores it under the master page's required name. Dictionary.Add throws if two master pages
	/// share a name.
	/// </summary>
	private void ReadMasterPage(XmlReaderWrapper2 reader) {
		var name = GemBox.Spreadsheet.Utilities.GetReqAttrString(reader, StringTable.GetLabel(-535098392));
		var entry = new PageSetupEntry(name, registry);
		// This second name links the entry to a page layout in registry.PrintOptions. The layout
		// must have been read already for GetPrintOptions to find it.
		entry.name = reader.GetAttribute(StringTable.GetLabel(-535097726));
		var headersFooters = new SheetHeaderFooter();
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097702))) {
			var elementName = reader.Name;
			if (elementName == StringTable.GetLabel(-535097681)) {
				// When the header element's attribute equals this string, no header is read. The
				// top margin is reset to the header margin, which removes the header height that
				// SetMargins added. For example, top 1.0 and header height 0.5 give TopMargin 1.5;
				// this resets it to 1.0.
				if (reader.GetAttribute(StringTable.GetLabel(-535097835)) == StringTable.GetLabel(-535675963)) {
					if (entry.GetPrintOptions() != null) {
						var options = entry.GetPrintOptions();
						options.TopMargin = options.HeaderMargin;
					}
				} else
					ReadHeaderFooter(reader, StringTable.GetLabel(-535097681), headersFooters.DefaultPage.Header);
			} else if (elementName == StringTable.GetLabel(-535097646)) {
				// The even-page header is read unless its attribute equals the same string that
				// disables the default header.
				if (reader.GetAttribute(StringTable.GetLabel(-535097835)) != StringTable.GetLabel(-535675963))
					ReadHeaderFooter(reader, StringTable.GetLabel(-535097646), headersFooters.EvenPage.Header);
			} else if (elementName == StringTable.GetLabel(-535097606)) {
				// This branch handles the footer the same way the header branch does: a disabled
				// footer resets BottomMargin to FooterMargin, removing the footer height.
				if (reader.GetAttribute(StringTable.GetLabel(-535097835)) == StringTable.GetLabel(-535675963)) {
					if (entry.GetPrintOptions() != null) {
						var options = entry.GetPrintOptions();
						options.BottomMargin = options.FooterMargin;
					}
				} else
					ReadHeaderFooter(reader, StringTable.GetLabel(-535097606), headersFooters.DefaultPage.Footer);

				// If even pages already exist, the even footer starts as a copy of the default
				// footer. A later even-footer element replaces that copy.
				if (headersFooters.HasEvenPage)
					headersFooters.EvenPage.Footer = new HeaderFooter(headersFooters.DefaultPage.Footer);
			} else if (elementName == StringTable.GetLabel(-535097619)) {
				// An even footer creates the even page when none exists yet. The even header is
				// first seeded with a copy of the default header, so it is not left empty.
				if (reader.GetAttribute(StringTable.GetLabel(-535097835)) != StringTable.GetLabel(-535675963)) {
					if (!headersFooters.HasEvenPage)
						headersFooters.EvenPage.Header = new HeaderFooter(headersFooters.DefaultPage.Header);
					// A fresh HeaderFooter is assigned before reading, so the copy made when the
					// default footer was read is discarded.
					ReadHeaderFooter(reader, StringTable.GetLabel(-535097619), headersFooters.EvenPage.Footer = new HeaderFooter());
				}
			}
		}
		entry.headerFooter = headersFooters;
		registry.PageSetups.Add(name, entry);
	}
	#endregion

	#region ReadHeaderFooter

	/// <summary>
	/// Child elements naming the left, center or right region are read into that section. Any other
	/// child is passed to ReadSection with advance false, so the current node is examined before
	/// the reader moves on. Its content is read up to the end of the whole header or footer element
	/// and goes into the center section.
	/// </summary>
	private static void ReadHeaderFooter(XmlReaderWrapper2 reader, string elementName, HeaderFooter headerFooter) {
		while (reader.ReadUntilElement(elementName)) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535097799))
				ReadSection(reader, StringTable.GetLabel(-535097799), headerFooter.LeftSection, true);
			else if (name == StringTable.GetLabel(-535097823))
				ReadSection(reader, StringTable.GetLabel(-535097823), headerFooter.CenterSection, true);
			else if (name == StringTable.GetLabel(-535097781))
				ReadSection(reader, StringTable.GetLabel(-535097781), headerFooter.RightSection, true);
			else
				ReadSection(reader, elementName, headerFooter.CenterSection, false);
		}
	}
	#endregion

	#region ReadSection

	/// <summary>
	/// With advance false, the first pass of the loop handles the node the reader is already on.
	/// After that, each pass reads forward. An empty paragraph still counts toward the separator,
	/// so two paragraphs where the first is empty still yield a separator.
	/// </summary>
	private static void ReadSection(XmlReaderWrapper2 reader, string elementName, HeaderFooterSection section, bool advance) {
		var hasParagraph = false;
		while (!advance || reader.ReadUntilElement(elementName)) {
			advance = true;
			if (reader.Name == StringTable.GetLabel(-535097740)) {
				// The separator is added before every paragraph except the first, so three
				// paragraphs give two separators.
				if (hasParagraph)
					section.Append(StringTable.GetLabel(-535736933));
				else
					hasParagraph = true;

				if (!reader.IsEmptyElement)
					ReadParagraph(reader, section);
			}
		}
	}
	#endregion

	#region ReadParagraph

	/// <summary>
	/// Appends text nodes directly. Elements that map to field types append those fields, and their
	/// subtree is skipped so any placeholder text inside them is not appended as well. Elements
	/// with no mapping are descended into, so their text still appears.
	/// </summary>
	private static void ReadParagraph(XmlReaderWrapper2 reader, HeaderFooterSection section) {
		bool skipped = false;
		// After Skip the reader already sits on the next node. The skipped flag makes the next
		// pass examine that node instead of calling Read, which would drop it.
		while ((skipped || reader.Read()) && !reader.IsElementEnd(StringTable.GetLabel(-535097740))) {
			skipped = false;
			if (reader.NodeType == XmlNodeType.Text)
				section.Append(reader.Value);
			else if (reader.NodeType == XmlNodeType.Element) {
				foreach (var fieldType in GetFieldTypes(reader.Name)) {
					skipped = true;
					section.Append(fieldType);
				}
				if (skipped)
					reader.Skip();
			}
		}
	}
	#endregion

	#region GetFieldTypes

	/// <summary>
	/// A lazy iterator. Unknown element names yield nothing, most yield one field, and the last
	/// recognised name yields two fields.
	/// </summary>
	private static IEnumerable<HeaderFooterFieldType> GetFieldTypes(string elementName) {
		if (elementName == StringTable.GetLabel(-535098237))
			yield return HeaderFooterFieldType.SheetName;
		else if (elementName == StringTable.GetLabel(-535098145))
			yield return HeaderFooterFieldType.FileName;
		else if (elementName == StringTable.GetLabel(-535098176))
			yield return HeaderFooterFieldType.PageNumber;
		else if (elementName == StringTable.GetLabel(-535098199))
			yield return HeaderFooterFieldType.NumberOfPages;
		else if (elementName == StringTable.GetLabel(-535098121))
			yield return HeaderFooterFieldType.Date;
		else if (elementName == StringTable.GetLabel(-535098137))
			yield return HeaderFooterFieldType.Time;
		else if (elementName == StringTable.GetLabel(-535098345)) {
			// For this element the file path field is followed by the file name field, so the
			// section shows both in that order.
			yield return HeaderFooterFieldType.FilePath;
			yield return HeaderFooterFieldType.FileName;
		}
	}
	#endregion

	#region ReadPageLayout

	/// <summary>
	/// Collects the page margins and the header and footer heights of one page layout, folds them
	/// together in SetMargins, and registers the result under the layout's required name. A
	/// duplicate name makes Dictionary.Add throw.
	/// </summary>
	private void ReadPageLayout(XmlReaderWrapper2 reader)
	 {
		var name = reader.GetRequiredAttribute(StringTable.GetLabel(-535098392));
		var options = new ExcelPrintOptions();
		// The height element that follows applies to the header or the footer depending on which
		// of the two style elements was seen most recently. A header is assumed until a footer
		// style element appears.
		var isHeader = true;
		double topMargin = 0;
		double bottomMargin = 0;
		double headerHeight = 0;
		double footerHeight = 0;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097486))) {
			var elementName = reader.Name;
			if (elementName == StringTable.GetLabel(-535097759))
				ReadPageLayoutProperties(reader, options, out topMargin, out bottomMargin);
			else if (elementName == StringTable.GetLabel(-535096956))
				isHeader = true;
			else if (elementName == StringTable.GetLabel(-535096915))
				isHeader = false;
			else if (elementName == StringTable.GetLabel(-535096874)) {
				// The height uses unit code 0, the same unit as the margins it is later added to.
				// A missing height counts as 0.
				var height = GetLengthAttribute(reader, StringTable.GetLabel(-535096853), 0, 0);
				if (isHeader)
					headerHeight = height;
				else
					footerHeight = height;
			}
		}
		SetMargins(topMargin, bottomMargin, headerHeight, footerHeight, options);
		registry.PrintOptions.Add(name, options);
	}
	#endregion

	#region ReadPageLayoutProperties

	/// <summary>
	/// Top and bottom margins are returned rather than stored, because SetMargins must first add
	/// the header and footer heights to them. Left and right margins keep their current value when
	/// the attribute is absent.
	/// </summary>
	private static void ReadPageLayoutProperties(XmlReaderWrapper2 reader, ExcelPrintOptions options, out double topMargin, out double bottomMargin) {
		var orientation = reader.GetAttribute(StringTable.GetLabel(-535097057));
		// Portrait becomes false only when the attribute equals this one string. Any other value
		// sets it to true.
		if (orientation != null)
			options.Portrait = orientation != StringTable.GetLabel(-535367083);
		var width = reader.GetAttribute(StringTable.GetLabel(-535097027));
		var height = reader.GetAttribute(StringTable.GetLabel(-535097055));
		// A paper size needs both dimensions. If GetPaperSize finds no match and returns 0, the
		// raw width and height are stored in crtt and crtu instead.
		if (width != null && height != null) {
			var pageWidth = new CellLength(width);
			var pageHeight = new CellLength(height);
			options.crtk = GetPaperSize(pageWidth, pageHeight);

			if (options.crtk == 0) {
				options.crtt = pageWidth.GetValue(0);
				options.crtu = pageHeight.GetValue(0);
			}
		}
		topMargin = GetLengthAttribute(reader, StringTable.GetLabel(-535097002), 0, 0);
		bottomMargin = GetLengthAttribute(reader, StringTable.GetLabel(-535096966), 0, 0);
		options.LeftMargin = GetLengthAttribute(reader, StringTable.GetLabel(-535096991), options.LeftMargin, 0);
		options.RightMargin = GetLengthAttribute(reader, StringTable.GetLabel(-535097194), options.RightMargin, 0);
		var firstPageNumber = reader.GetAttribute(StringTable.GetLabel(-535097156));
		// One sentinel value leaves UseStartPageNumber unchanged. Any other value must be an
		// integer, otherwise Convert throws FormatException.
		if (firstPageNumber != null && firstPageNumber != StringTable.GetLabel(-535097126)) {
			options.UseStartPageNumber = true;
			options.StartPageNumber = Convert.ToInt32(firstPageNumber, CultureInfo.InvariantCulture);
		}

		var pageOrder = reader.GetAttribute(StringTable.GetLabel(-535097143));
		if (pageOrder != null)
			options.PrintPagesInRows = pageOrder == StringTable.GetLabel(-535368708);

		var printContent = reader.GetAttribute(StringTable.GetLabel(-535097098));
		// The print-content attribute is a list tested with substring checks, so several flags can
		// be enabled at once. The notes flag turns on both cell notes and notes at the sheet end.
		if (printContent != null) {
			if (printContent.Contains(StringTable.GetLabel(-535097320)))
				options.PrintCellNotes = options.PrintNotesSheetEnd = true;

			if (printContent.Contains(StringTable.GetLabel(-535097334)))
				options.PrintGridlines = true;
			if (printContent.Contains(StringTable.GetLabel(-535097339)))
				options.PrintHeadings = true;
		}
		// The fit-to-pages counts are parsed with the invariant culture, and a non-numeric value
		// throws.
		var pagesWide = reader.GetAttribute(StringTable.GetLabel(-535097293));
		if (pagesWide != null)
			options.FitWorksheetWidthToPages = Convert.ToInt32(pagesWide, CultureInfo.InvariantCulture);

		var pagesHigh = reader.GetAttribute(StringTable.GetLabel(-535097254));
		if (pagesHigh != null)
			options.FitWorksheetHeightToPages = Convert.ToInt32(pagesHigh, CultureInfo.InvariantCulture);
	}

	#endregion

	#region ReadNumberStyle

	/// <summary>
	/// Turns a number or date style element into one format string by appending a fixed piece for
	/// each child element. Most pieces come in a long or short form chosen by IsLongStyle. The
	/// result is stored under the style's name, and a later style with the same name replaces it.
	/// ReadStyle uses it only for styles read afterwards.
	/// </summary>
	private void ReadNumberStyle(XmlReaderWrapper2 reader, string elementName) {
		var styleName = reader.GetAttribute(StringTable.GetLabel(-535098392));
		// The builder comes from a pool. StringBuilderPool.clfm turns it into the stored string.
		var format = StringBuilderPool.clfk(16);
		while (reader.ReadUntilElement(elementName)) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535097903))
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535705097) : StringTable.GetLabel(-535705303));
			else if (name == StringTable.GetLabel(-535097953)) {
				// Every node until the end of the text element is appended by its Value. Element
				// nodes have an empty Value, so only text content reaches the format.
				while (reader.Read() && !reader.IsElementEnd(StringTable.GetLabel(-535097953)))
					format.Append(reader.Value);
			} else if (name == StringTable.GetLabel(-535097887))
				format.Append(reader.GetAttribute(StringTable.GetLabel(-535098092)) == StringTable.GetLabel(-535675937) ? IsLongStyle(reader) ? StringTable.GetLabel(-535099217) : StringTable.GetLabel(-535099211) : IsLongStyle(reader) ? StringTable.GetLabel(-535099068) : StringTable.GetLabel(-535600398));
			else if (name == StringTable.GetLabel(-535098029))
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535814456) : StringTable.GetLabel(-535599638));
			else if (name == StringTable.GetLabel(-535098224))
				format.Append(StringTable.GetLabel(-535814523));
			else if (name == StringTable.GetLabel(-535098042))
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535800041) : StringTable.GetLabel(-535599862));
			else if (name == StringTable.GetLabel(-535098005)) {
				// A parsable decimal count appends a point and that many zeros. For example, 2
				// appends ".00" and 0 appends only ".". A missing or non-numeric count appends
				// nothing.
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535761682) : StringTable.GetLabel(-535622568));
				if (int.TryParse(reader.GetAttribute(StringTable.GetLabel(-535098535)), out var decimalPlaces))
					format.Append('.').Append('0', decimalPlaces);
			} else if (name == StringTable.GetLabel(-535098078))
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535373116) : StringTable.GetLabel(-535599670));
			else if (name == StringTable.GetLabel(-535098055))
				format.Append(IsLongStyle(reader) ? StringTable.GetLabel(-535814291) : StringTable.GetLabel(-535814510));
		}

		registry.NumberFormats[styleName] = StringBuilderPool.clfm(format);
	}
	#endregion

	#region IsLongStyle

	/// <summary>
	/// True only when the attribute exactly equals the one table string; a missing attribute gives
	/// false.
	/// </summary>
	private static bool IsLongStyle(XmlReaderWrapper2 reader) => reader.GetAttribute(StringTable.GetLabel(-535097917)) == StringTable.GetLabel(-535097279);

	#endregion

	#region GetLengthAttribute

	/// <summary>
	/// Parses the attribute as a CellLength and converts it to the given unit code. A missing
	/// attribute returns defaultValue unchanged.
	/// </summary>
	private static double GetLengthAttribute(XmlReaderWrapper2 reader, string attributeName, double defaultValue, int unit) {
		var value = reader.GetAttribute(attributeName);
		return value != null ? new CellLength(value).GetValue(unit) : defaultValue;
	}
	#endregion

	#region SetMargins

	/// <summary>
	/// For example, top 1.0, bottom 0.8, header 0.3 and footer 0.2 give HeaderMargin 1.0, TopMargin
	/// 1.3, FooterMargin 0.8 and BottomMargin 1.0.
	/// </summary>
	private static void SetMargins(double topMargin, double bottomMargin, double headerHeight, double footerHeight, ExcelPrintOptions options) {
		options.HeaderMargin = topMargin;
		options.TopMargin = topMargin + headerHeight;
		options.FooterMargin = bottomMargin;
		options.BottomMargin = bottomMargin + footerHeight;
	}

	#endregion

	#region ReadStyle

	/// <summary>
	/// Builds a CellFormatRecord for one style and registers it under family, separator and name. A
	/// family that maps to ElementKind2.Unknown is dropped before any child is read, and its
	/// children are then passed over by the enclosing loop.
	/// </summary>
	private void ReadStyle(XmlReaderWrapper2 reader, bool isAutomatic)
	 {
		var name = reader.GetRequiredAttribute(StringTable.GetLabel(-535098392));
		var displayName = reader.GetAttribute(StringTable.GetLabel(-535097219));
		var family = reader.GetRequiredAttribute(StringTable.GetLabel(-535097600));
		var dataStyleName = reader.GetAttribute(StringTable.GetLabel(-535097242));
		var kind = TableElementNames.FromElementName(family);
		if (kind == ElementKind2.Unknown)
			return;
		// The starting cell style is the workbook default. If a parent style of the same family
		// was registered earlier, a copy of the parent's style is used instead, so parents must
		// precede their children to be inherited.
		var overrides = GetWorkbook().Styles.conl();
		var parentName = reader.GetAttribute(StringTable.GetLabel(-535096446));
		if (parentName != null && registry.CellFormats.TryGetValue(family + StringTable.GetLabel(-535622782) + parentName, out var parentFormat))
			overrides = parentFormat.byog().Copy2();
		// Text-family records get no cell style. Their font goes into byof, which ReadSpan reads
		// later.
		var format = new CellFormatRecord(kind, (kind != ElementKind2.Text) ? overrides : null);
		var masterPageName = reader.GetAttribute(StringTable.GetLabel(-535096416));
		if (masterPageName != null) {
			// The master page name is kept in the extras. ReadTable later uses it to find the
			// sheet's print options and headers and footers.
			format.byoe ??= new CellFormatExtras();
			format.byoe.bhtv = masterPageName;
		}
		// Only number formats registered before this style can be attached. An unknown or empty
		// data style name leaves the number format unchanged.
		if (!string.IsNullOrEmpty(dataStyleName) && registry.NumberFormats.TryGetValue(dataStyleName, out var numberFormat))
			format.byoi().NumberFormat = numberFormat;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535097570))) {
			var elementName = reader.Name;
			if (elementName == StringTable.GetLabel(-535097549)) {
				if (kind != ElementKind2.Text)
					ReadFont(reader, format.byoi().Font);
				else {
					// A text-family style keeps only its first font element, because ??= never
					// replaces a FontKey once one is set.
					var font = new ExcelFont();
					ReadFont(reader, font);
					format.byof ??= new FontKey(font);
				}
			} else if (elementName == StringTable.GetLabel(-535096371))
				ReadCellProperties(reader, format.byoi());
			else if (elementName == StringTable.GetLabel(-535096337))
				ReadParagraphProperties(reader, format.byoi());
			else if (elementName == StringTable.GetLabel(-535096576))
				format.byod = ReadColumnRowProperties(reader, false);
			else if (elementName == StringTable.GetLabel(-535096540))
				format.byod = ReadColumnRowProperties(reader, true);
			else if (elementName == StringTable.GetLabel(-535096507))
				ReadTableProperties(reader, format);
		}
		format.byol();
		// Indexer assignment, so a later style with the same family and name replaces this one,
		// for example a content-part automatic style replacing a styles-part one.
		registry.CellFormats[family + StringTable.GetLabel(-535622782) + name] = format;
		// Only named table-cell styles are preserved as package parts, with their display name and
		// parent name, and only when the package exists.
		if (!isAutomatic && kind == ElementKind2.TableCell)
			if (GetWorkbook().deqx is XmlPackage package)
				package.Parts.Add(new XmlPackage.XmlPart { PartName = name, bdag = displayName, RelationshipId = parentName, Value = format });
	}
	#endregion

	#region ReadFont

	/// <summary>
	/// Every attribute is optional, and an absent one leaves that font property unchanged. Two
	/// weight keywords map to 400 and 700; any other weight must be an integer, or Convert throws.
	/// </summary>
	private void ReadFont(XmlReaderWrapper2 reader, ExcelFont font) {
		var color = reader.GetAttribute(StringTable.GetLabel(-535096478));
		if (color != null)
			font.Color = ParseColor(color);

		var weight = reader.GetAttribute(StringTable.GetLabel(-535096687));
		if (weight != null)
			if (weight == StringTable.GetLabel(-535371339))
				font.Weight = 400;
			else if (weight == StringTable.GetLabel(-535399269))
				font.Weight = 700;
			else
				font.Weight = Convert.ToInt32(weight, CultureInfo.InvariantCulture);

		var style = reader.GetAttribute(StringTable.GetLabel(-535096698));
		if (style != null)
			font.Italic = style == StringTable.GetLabel(-535400415) || style == StringTable.GetLabel(-535400344);

		var underline = reader.GetAttribute(StringTable.GetLabel(-535096662));
		if (underline != null) {
			// The sentinel string also used for absent borders and protection turns underlining
			// off. Otherwise a particular width or line type gives Double, and anything else gives
			// Single.
			if (underline == StringTable.GetLabel(-535672395))
				font.UnderlineStyle = UnderlineStyle.None;
			else {
				var underlineWidth = reader.GetAttribute(StringTable.GetLabel(-535096629));
				var underlineType = reader.GetAttribute(StringTable.GetLabel(-535096596));
				font.UnderlineStyle = (underlineWidth == StringTable.GetLabel(-535399269) || underlineType == StringTable.GetLabel(-535365228)) ? UnderlineStyle.Double : UnderlineStyle.Single;
			}
		}
		var strikeout = reader.GetAttribute(StringTable.GetLabel(-535096820));
		if (strikeout != null)
			font.Strikeout = strikeout != StringTable.GetLabel(-535672395);

		var size = reader.GetAttribute(StringTable.GetLabel(-535096800));
		if (size != null)
			font.Size = (int)new CellLength(size).GetValue(6);

		var fontName = reader.GetAttribute(StringTable.GetLabel(-535096749));
		if (fontName != null) {
			// Font face declarations are read from the styles part first, so a style naming a face
			// resolves to the family registered for it; unknown names are used as written.
			if (registry.FontAliases.TryGetValue(fontName, out var alias))
				font.Name = alias;
			else
				font.Name = fontName;
		}
	}
	#endregion

	#region ReadCellProperties

	/// <summary>
	/// Applies the cell-level attributes of one style element to style and returns the same object.
	/// Unrecognised vertical alignment values leave the alignment unchanged.
	/// </summary>
	private static CellStyle ReadCellProperties(XmlReaderWrapper2 reader, CellStyle style)
	 {
		var verticalAlign = reader.GetAttribute(StringTable.GetLabel(-535096711));
		if (verticalAlign != null)
			if (verticalAlign == StringTable.GetLabel(-535371736)) {
				style.VerticalAlignment = VerticalAlignmentStyle.Top;
			} else if (verticalAlign == StringTable.GetLabel(-535365830)) {
				style.VerticalAlignment = VerticalAlignmentStyle.Center;
			} else if (verticalAlign == StringTable.GetLabel(-535371742)) {
				style.VerticalAlignment = VerticalAlignmentStyle.Bottom;
			}

		var direction = reader.GetAttribute(StringTable.GetLabel(-535096732));
		if (direction != null)
			style.IsTextVertical = direction == StringTable.GetLabel(-535095926);

		var background = reader.GetAttribute(StringTable.GetLabel(-535095932));
		// A background equal to this one string leaves the fill untouched. Any other value is
		// parsed as a color and set as a solid fill.
		if (background != null && background != StringTable.GetLabel(-535797417))
			style.FillPattern.SetSolid(ParseColor(background));

		ReadBorders(reader, style);
		var wrap = reader.GetAttribute(StringTable.GetLabel(-535095890));
		if (wrap != null)
			style.WrapText = wrap == StringTable.GetLabel(-535370648);

		var rotation = reader.GetAttribute(StringTable.GetLabel(-535095853));
		if (rotation != null) {
			// Maps the angle into the range -90 to 90. For example, 45 stays 45, 120 becomes 90,
			// 200 becomes -90, 300 becomes -60 and 270 becomes -90. A non-integer angle throws.
			var angle = Convert.ToInt32(rotation, CultureInfo.InvariantCulture);
			int value;
			if (angle >= 270)
				value = angle - 360;
			else if (angle > 180)
				value = -90;
			else if (angle > 90)
				value = 90;
			else
				value = angle;
			style.Rotation = value;
		}
		var protection = reader.GetAttribute(StringTable.GetLabel(-535095810));
		if (protection != null) {
			if (protection == StringTable.GetLabel(-535672395))
				style.FormulaHidden = style.Locked = false;
			// One exact value locks and hides the cell. Any other value starts with both flags
			// false and turns each on when its own substring is present, so a combined value can
			// set both.
			if (protection == StringTable.GetLabel(-535095833))
				style.FormulaHidden = style.Locked = true;
			else {
				style.FormulaHidden = style.Locked = false;
				if (protection.Contains(StringTable.GetLabel(-535096062)))
					style.Locked = true;
				if (protection.Contains(StringTable.GetLabel(-535096014)))
					style.FormulaHidden = true;
			}
		}
		// Convert.ToBoolean accepts only true or false, in any case, and throws on other text.
		var shrinkToFit = reader.GetAttribute(StringTable.GetLabel(-535096025));
		if (shrinkToFit != null)
			style.ShrinkToFit = Convert.ToBoolean(shrinkToFit, CultureInfo.InvariantCulture);

		return style;
	}
	#endregion

	#region ReadParagraphProperties

	/// <summary>
	/// Two alignment strings map to Left and two to Right. The justify value becomes Distributed
	/// when a second attribute equals one string, and Justify otherwise. Unknown values leave the
	/// alignment unchanged.
	/// </summary>
	private static CellStyle ReadParagraphProperties(XmlReaderWrapper2 reader, CellStyle style) {
		var textAlign = reader.GetAttribute(StringTable.GetLabel(-535095999));
		if (textAlign != null) {
			if (textAlign == StringTable.GetLabel(-535578811) || textAlign == StringTable.GetLabel(-535371715)) {
				style.HorizontalAlignment = HorizontalAlignmentStyle.Left;
			} else if (textAlign == StringTable.GetLabel(-535371681)) {
				style.HorizontalAlignment = HorizontalAlignmentStyle.Center;
			} else if (textAlign == StringTable.GetLabel(-535441713) || textAlign == StringTable.GetLabel(-535372254)) {
				style.HorizontalAlignment = HorizontalAlignmentStyle.Right;
			} else if (textAlign == StringTable.GetLabel(-535436644)) {
				style.HorizontalAlignment = reader.GetAttribute(StringTable.GetLabel(-535095947)) == StringTable.GetLabel(-535096162) ? HorizontalAlignmentStyle.Distributed : HorizontalAlignmentStyle.Justify;
			}
		}
		var indent = reader.GetAttribute(StringTable.GetLabel(-535096991));
		// The indent is converted with unit code 7 and truncated, so fractional indents round
		// toward zero.
		if (indent != null)
			style.Indent = (int)new CellLength(indent).GetValue(7);
		return style;
	}
	#endregion

	#region ReadTableProperties

	/// <summary>
	/// The display flag is stored in the format's extras. ReadTable turns it into the sheet's
	/// visibility.
	/// </summary>
	private static void ReadTableProperties(XmlReaderWrapper2 reader, CellFormatRecord format) {
		var display = reader.GetAttribute(StringTable.GetLabel(-535096177));
		if (display != null) {
			format.byoe ??= new CellFormatExtras();
			format.byoe.bhtw = Convert.ToBoolean(display, CultureInfo.InvariantCulture);
		}
	}
	#endregion

	#region ReadColumnRowProperties

	/// <summary>
	/// The size attribute read depends on isRow. The stored CellLength is converted to a row height
	/// or column width later, in ReadColumnsOrRows.
	/// </summary>
	private static PageBreakKey ReadColumnRowProperties(XmlReaderWrapper2 reader, bool isRow) {
		var properties = new PageBreakKey();
		var attributeName = isRow ? StringTable.GetLabel(-535096100) : StringTable.GetLabel(-535096141);
		var size = reader.GetAttribute(attributeName);
		if (size != null)
			properties.Dimension = new CellLength(size);

		// A page break is recorded only when the attribute exactly equals this string.
		if (reader.GetAttribute(StringTable.GetLabel(-535096125)) == StringTable.GetLabel(-535800716))
			properties.HasPageBreak = true;
		return properties;
	}
	#endregion

	#region ReadBorders

	/// <summary>
	/// A single border attribute, when present and not the sentinel, applies one line style and
	/// color to all four outside edges, and the per-side attributes are then ignored. Diagonals are
	/// always read separately.
	/// </summary>
	private static void ReadBorders(XmlReaderWrapper2 reader, CellStyle style) {
		var border = reader.GetAttribute(StringTable.GetLabel(-535096087));
		if (border != null && border != StringTable.GetLabel(-535672395))
			style.Borders.SetBorders(MultipleBorders.Outside, ParseBorderColor(border), ParseLineStyle(border));
		else {
			ReadBorder(style, IndividualBorder.Top, reader.GetAttribute(StringTable.GetLabel(-535096295)));
			ReadBorder(style, IndividualBorder.Bottom, reader.GetAttribute(StringTable.GetLabel(-535096307)));
			ReadBorder(style, IndividualBorder.Left, reader.GetAttribute(StringTable.GetLabel(-535096268)));
			ReadBorder(style, IndividualBorder.Right, reader.GetAttribute(StringTable.GetLabel(-535096231)));
		}
		ReadBorder(style, IndividualBorder.DiagonalUp, reader.GetAttribute(StringTable.GetLabel(-535096241)));
		ReadBorder(style, IndividualBorder.DiagonalDown, reader.GetAttribute(StringTable.GetLabel(-535096214)));
	}
	#endregion

	#region ReadBorder

	/// <summary>
	/// A missing value or the sentinel leaves that border unchanged.
	/// </summary>
	private static void ReadBorder(CellStyle style, IndividualBorder border, string value) {
		if (value != null && value != StringTable.GetLabel(-535672395)) {
			var cellBorder = style.Borders[border];
			cellBorder.LineStyle = ParseLineStyle(value);
			cellBorder.LineColor = ParseBorderColor(value);
		}
	}
	#endregion

	#region ParseLineStyle

	/// <summary>
	/// The value is split on single spaces into width, kind and color. A value with fewer than two
	/// tokens throws IndexOutOfRangeException here, and ParseBorderColor needs three.
	/// </summary>
	private static LineStyle ParseLineStyle(string value) {
		var parts = value.Split(' ');
		var width = ParseBorderWidth(parts[0]);
		var kind = parts[1];
		// The width picks the weight. Dashed with width 1.5 gives MediumDashed. The fallback gives
		// Thin up to 1, Medium above 1 up to 2, and Thick above 2, so width 2.5 gives Thick.
		if (kind == StringTable.GetLabel(-535366041))
			return (width > 1) ? LineStyle.MediumDashed : LineStyle.Dashed;
		else if (kind == StringTable.GetLabel(-535366038))
			return LineStyle.Dotted;
		else if (kind == StringTable.GetLabel(-535365228))
			return LineStyle.DoubleLine;
		else
			return (width > 1) ? ((width <= 2) ? LineStyle.Medium : LineStyle.Thick) : LineStyle.Thin;
	}
	#endregion

	#region ParseBorderWidth

	/// <summary>
	/// A parsable length is converted with unit code 4. Otherwise one keyword gives 1, another
	/// gives 3, and any other text gives 0, which ParseLineStyle treats as Thin.
	/// </summary>
	private static double ParseBorderWidth(string value) {
		if (CellLength.TryParseLength(value, out var length))
			return length.GetValue(4);
		else
			return (value == StringTable.GetLabel(-535399274)) ? 1 : ((value == StringTable.GetLabel(-535366018)) ? 3 : 0);
	}
	#endregion

	#region ParseBorderColor

	private static SpreadsheetColor ParseBorderColor(string value) => ParseColor(value.Split(' ')[2]);

	#endregion

	#region ReadFontFaces

	/// <summary>
	/// Maps each font face name to its family so ReadFont can substitute the family. Faces missing
	/// either attribute are skipped, and a repeated face name makes Dictionary.Add throw.
	/// </summary>
	private void ReadFontFaces(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535098243)))
			if (reader.Name == StringTable.GetLabel(-535095403))
			 {
				var name = reader.GetAttribute(StringTable.GetLabel(-535098392));
				var family = reader.GetAttribute(StringTable.GetLabel(-535095365));
				// Strips one pair of enclosing quote characters, single or double and not
				// necessarily matching, so 'My Font' becomes My Font.
				if (family != null && family.Length > 1)
					if ((family[0] == '\'' || family[0] == '"') && (family[family.Length - 1] == '\'' || family[family.Length - 1] == '"'))
						family = family.Substring(1, family.Length - 2);
				if (name != null && family != null)
					registry.FontAliases.Add(name, family);
			}
	}
	#endregion

	#region GetStyle

	/// <summary>
	/// Returns null when the element has no style-name attribute, so callers can fall back to
	/// inherited formats.
	/// </summary>
	private CellFormatRecord GetStyle(XmlReaderWrapper2 reader, ElementKind2 kind)
	 {
		var styleName = reader.GetAttribute(StringTable.GetLabel(-535095391));
		if (styleName != null)
			return FindFormat(kind, styleName);
		else
			return null;
	}
	#endregion

	#region GetDefaultCellStyle

	/// <summary>
	/// Reads a different attribute from GetStyle and always looks it up as a table-cell format. A
	/// missing attribute gives null.
	/// </summary>
	private CellFormatRecord GetDefaultCellStyle(XmlReaderWrapper2 reader)
	 {
		var styleName = reader.GetAttribute(StringTable.GetLabel(-535095352));
		return FindFormat(ElementKind2.TableCell, styleName);
	}
	#endregion

	#region FindFormat

	/// <summary>
	/// A null name gives null. An unregistered name throws KeyNotFoundException from the dictionary
	/// indexer.
	/// </summary>
	private CellFormatRecord FindFormat(ElementKind2 kind, string styleName)
	 => styleName != null ? registry.CellFormats[TableElementNames.ToElementName(kind) + StringTable.GetLabel(-535622782) + styleName] : null;

	#endregion

	#region ReadContent

	/// <summary>
	/// The content part is required. Its automatic styles are read into the same registry before
	/// the spreadsheet body that refers to them.
	/// </summary>
	private void ReadContent() {
		using var reader = new XmlReaderWrapper2(OpenPart(StringTable.GetLabel(-535095316)));
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095551))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535097458))
				ReadAutomaticStyles(reader);
			else if (name == StringTable.GetLabel(-535095521))
				ReadSpreadsheet(reader);
		}
	}
	#endregion

	#region ReadSpreadsheet

	private void ReadSpreadsheet(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095521))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535095505))
				ReadProtection(reader);
			else if (name == StringTable.GetLabel(-535095480))
				ReadTable(reader);
			else if (name == StringTable.GetLabel(-535095430))
				ReadNamedExpressions(reader);
		}
	}
	#endregion

	#region ReadProtection

	/// <summary>
	/// Sets workbook protection only when the attribute is present. Values other than true or false
	/// throw.
	/// </summary>
	private void ReadProtection(XmlReaderWrapper2 reader)
	 {
		var isProtected = reader.GetAttribute(StringTable.GetLabel(-535095656));
		if (isProtected != null)
			GetWorkbook().Protected = Convert.ToBoolean(isProtected, CultureInfo.InvariantCulture);
	}
	#endregion

	#region ReadTable

	/// <summary>
	/// Creates one worksheet from one table element and walks its columns, rows, cells, shapes,
	/// groups and header ranges in document order.
	/// </summary>
	private void ReadTable(XmlReaderWrapper2 reader)
	 {
		var sheetName = reader.GetRequiredAttribute(StringTable.GetLabel(-535095624));
		// When SpreadsheetInfo.ctpc is false and the workbook already has five or more sheets, the
		// usage counter is reset. The table is not read at all if the trial check fails.
		if (!SpreadsheetInfo.ctpc && (GetWorkbook().Worksheets.Count >= 5))
		 {
			GetTrialState().SetUsageCount(0);
			if (!GetTrialState().IsTrialAllowed())
				return;
		}
		var worksheet = GetWorkbook().Worksheets.Add(sheetName);
		var styleName = reader.GetAttribute(StringTable.GetLabel(-535095391));
		if (styleName != null) {
			// The table style is looked up under a fixed family prefix and must exist. Its extras
			// supply visibility, and its master page name supplies print options and headers and
			// footers.
			var tableFormat = registry.CellFormats[StringTable.GetLabel(-535095639) + styleName];
			if (tableFormat.byoe != null)
				 {
				worksheet.Visibility = tableFormat.byoe.bhtw ? SheetVisibility.Visible : SheetVisibility.Hidden;
				if (tableFormat.byoe.bhtv != null) {
					var pageSetup = registry.PageSetups[tableFormat.byoe.bhtv];
					worksheet.csal = pageSetup.GetPrintOptions();
					worksheet.HeadersFooters = pageSetup.headerFooter;
				}
			}
		}
		var isProtected = reader.GetAttribute(StringTable.GetLabel(-535095642));
		if (isProtected != null)
			worksheet.Protected = Convert.ToBoolean(isProtected, CultureInfo.InvariantCulture);
		var printRanges = reader.GetAttribute(StringTable.GetLabel(-535095604));
		// The print-range reference is split into a name and a leaf name and stored as a
		// sheet-level named range under a fixed label.
		if (printRanges != null) {
			var reference = new QualifiedNameParser(printRanges);
			worksheet.NamedRanges.Add(StringTable.GetLabel(-535508763), worksheet.Cells.GetSubrange(reference.GetName(), reference.GetLeafName()), false);
		}
		// An empty table element has no rows or cells to read.
		if (reader.IsEmptyElement)
			return;

		var pictures = new List<PendingPicture>();

		// rowIndex is one past the last row element seen, and rowCount is that element's repeat. A
		// row element is processed at its start tag, before its cells. For example, a first row
		// with repeat 3 sets rowIndex to 3, and its cells are written to rows 0 to 2.
		int rowIndex = 0, columnIndex = 0, rowCount = 1;
		int headerColumnStart = -1, headerColumnEnd = -1;
		int headerRowStart = -1, headerRowEnd = -1;

		// Default cell formats declared on columns and rows, keyed by index. ReadCell uses them
		// for cells without their own style.
		var columnFormats = new Dictionary<int, CellFormatRecord>();
		var rowFormats = new Dictionary<int, CellFormatRecord>();
		var outlineLevel = 0;
		// The loop stops at the first node named like the table element, normally its end tag.
		// Header-column and header-row start tags record the current column or row index as the
		// start of print titles.
		while (reader.Read() && (reader.Name != StringTable.GetLabel(-535095480)))
			if (reader.NodeType == XmlNodeType.Element) {
				var name = reader.Name;
				if (name == StringTable.GetLabel(-535095563))
					ReadShapes(reader, worksheet, pictures);
				else if (name == StringTable.GetLabel(-535095784)) {
					// Columns advance columnIndex by their full repeat. Each covered index gets
					// the column's default cell format if it has one.
					var count = ReadColumnsOrRows(reader, false, worksheet.Columns, worksheet.VerticalPageBreaks, columnIndex, outlineLevel, out var columnFormat);
					if (columnFormat != null)
						for (int i = 0; i < count; i++)
							columnFormats[columnIndex + i] = columnFormat;

					columnIndex += count;
				} else if (name == StringTable.GetLabel(-535095807)) {
					// A new row element moves rowIndex past its repeated rows and restarts columns
					// at 0.
					rowCount = ReadColumnsOrRows(reader, true, worksheet.Rows, worksheet.HorizontalPageBreaks, rowIndex, outlineLevel, out var rowFormat);
					if (rowFormat != null)
						for (int i = 0; i < rowCount; i++)
							rowFormats[rowIndex + i] = rowFormat;
					rowIndex += rowCount;
					columnIndex = 0;
				} else if (name == StringTable.GetLabel(-535095753)) {
					// When the workbook's criu and criv values pass this arithmetic test, rowIndex
					// exceeds their difference and the trial check fails, the cell's content is
					// not read. Only its repeat count moves the column on.
					if (GetWorkbook().criu - GetWorkbook().criv - 8 == 142 && rowIndex > GetWorkbook().criu - GetWorkbook().criv && !GetTrialState().IsTrialAllowed())
						columnIndex += GemBox.Spreadsheet.Utilities.GetOptAttrInt32(reader, StringTable.GetLabel(-535094841), 1);
					else
						columnIndex += ReadCell(reader, worksheet, rowIndex - rowCount, rowIndex - 1, columnIndex, pictures, columnFormats, rowFormats);
				} else if (name == StringTable.GetLabel(-535095714))
					columnIndex += GemBox.Spreadsheet.Utilities.GetOptAttrInt32(reader, StringTable.GetLabel(-535094841), 1);
				else if (name == StringTable.GetLabel(-535095683)) {
					// A group start marks the previous column as collapsed when columnIndex is
					// above 1, and nests the following items one outline level deeper. The row
					// case below does the same for rows.
					if (columnIndex > 1)
						worksheet.Columns[columnIndex - 1].Collapsed = true;
					outlineLevel++;
				} else if (name == StringTable.GetLabel(-535094884)) {
					if (rowIndex > 1)
						worksheet.Rows[rowIndex - 1].Collapsed = true;
					outlineLevel++;
				} else if (name == StringTable.GetLabel(-535094856))
					headerColumnStart = columnIndex;
				else if (name == StringTable.GetLabel(-535094823))
					headerRowStart = rowIndex;
			} else if (reader.NodeType == XmlNodeType.EndElement) {
				// Group ends restore the outline level. Header range ends record the last index
				// read, so a header block of two rows starting at 0 ends at 1.
				var name = reader.Name;
				if (name == StringTable.GetLabel(-535095683) || name == StringTable.GetLabel(-535094884))
					outlineLevel--;
				else if (name == StringTable.GetLabel(-535094856))
					headerColumnEnd = columnIndex - 1;
				else if (name == StringTable.GetLabel(-535094823))
					headerRowEnd = rowIndex - 1;
			}

		// Print titles are the quoted sheet name with a column span, a row span, or both joined by
		// a separator. Columns become letters and rows are made 1-based, so header rows 0 to 1
		// become 1 and 2.
		var printTitles = string.Empty;
		var quotedName = CellReferenceFormatter.Quote(worksheet.Name);
		if (headerColumnStart != -1)
			printTitles = quotedName + StringTable.GetLabel(-535095013) + ExcelColumnCollection.ColumnIndexToName(headerColumnStart) + StringTable.GetLabel(-535815371) + ExcelColumnCollection.ColumnIndexToName(headerColumnEnd);
		if (headerRowStart != -1) {
			if (!string.IsNullOrEmpty(printTitles))
				printTitles += StringTable.GetLabel(-535625524);
			printTitles = printTitles + quotedName + StringTable.GetLabel(-535095013) + (headerRowStart + 1).ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535815371) + (headerRowEnd + 1).ToString(CultureInfo.InvariantCulture);
		}
		// The defined name is scoped to the last sheet in the workbook, which is the one this call
		// added.
		if (!string.IsNullOrEmpty(printTitles))
			GetWorkbook().DefinedNames.AddDefinedName(StringTable.GetLabel(-535511346), printTitles, GetWorkbook().Worksheets.Count - 1);

		// Pictures without an anchor use absolute geometry. Anchored ones use their start cell
		// plus width and height. Both are given in pixels.
		foreach (var picture in pictures) {
			if (picture.Anchor == null)
				worksheet.Pictures.Add(picture.ImageData, picture.Format, picture.Geometry.pai(), picture.Geometry.pak(), picture.Geometry.pam(), picture.Geometry.pao(), LengthUnit.Pixel);
			else
				worksheet.Pictures.Add(picture.ImageData, picture.Format, picture.Anchor, picture.Geometry.pam(), picture.Geometry.pao(), LengthUnit.Pixel);
		}
	}
	#endregion

	#region ReadShapes

	/// <summary>
	/// Frames read here pass row and column as -1, which marks them as not anchored to a cell.
	/// </summary>
	private void ReadShapes(XmlReaderWrapper2 reader, ExcelWorksheet worksheet, List<PendingPicture> pictures) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095563)))
			if (reader.Name == StringTable.GetLabel(-535095020))
				ReadFrame(reader, worksheet, -1, -1, pictures);
	}
	#endregion

	#region ReadColumnsOrRows

	/// <summary>
	/// Applies one column or row element to the items it covers and returns how far the index
	/// should advance. defaultCellFormat receives the element's default cell style, or null.
	/// </summary>
	private int ReadColumnsOrRows(XmlReaderWrapper2 reader, bool isRow, ExcelRowColumnCollectionBase items, PageBreakCollection pageBreaks, int startIndex, int outlineLevel, out CellFormatRecord defaultCellFormat)
	 {
		var repeatAttribute = isRow ? StringTable.GetLabel(-535095035) : StringTable.GetLabel(-535094841);
		var repeat = reader.GetAttribute(repeatAttribute);
		var count = (repeat == null) ? 1 : Convert.ToInt32(repeat, CultureInfo.InvariantCulture);
		// Repeat counts above 100 are cut to 2. For example, a repeat of 1000 advances the index
		// by 2 and formats only two items.
		if (count > 100)
			count = 2;
		// When the same kind of trial test used for cells fails, the row's formats and properties
		// are not applied, but the index still advances by count.
		if (isRow && GetWorkbook().criu - GetWorkbook().criv - 9 == 141 && (startIndex >= GetWorkbook().criu - GetWorkbook().criv) && !GetTrialState().IsTrialAllowed()) {
			defaultCellFormat = null;
			return count;
		}
		defaultCellFormat = GetDefaultCellStyle(reader);
		var visibility = reader.GetAttribute(StringTable.GetLabel(-535095002));
		var kind = isRow ? ElementKind2.TableRow : ElementKind2.TableColumn;
		var format = GetStyle(reader, kind);
		var properties = (format == null) ? null : format.byod;
		// The loop stops at the sheet limit, but the unclamped count is returned, so the running
		// index can move past the limit.
		var clampedCount = ClampCount(isRow, startIndex, count);
		for (int i = startIndex; i < startIndex + clampedCount; i++) {
			var item = items.__ne071ac979366b27ae0ad0875(i);
			if (visibility != null) {
				if (visibility == StringTable.GetLabel(-535094963))
					item.Hidden = true;
				else if (visibility == StringTable.GetLabel(-535794989))
					item.Collapsed = true;
			}
			if (properties != null) {
				if (properties.Dimension != null) {
					// Row heights use unit code 6 and column widths use unit code 8, both
					// truncated to an integer.
					if (isRow)
						((ExcelRow)item).Height = (int)properties.Dimension.GetValue(6);
					else
						((ExcelColumn)item).Width = (int)properties.Dimension.GetValue(8);
				}
				// The page break is always recorded at startIndex, the first item of the repeated
				// group.
				if (properties.HasPageBreak) {
					if (isRow)
						((HorizontalPageBreakCollection)pageBreaks).Add(startIndex);
					else
						((VerticalPageBreakCollection)pageBreaks).Add(startIndex);
				}
			}
			item.OutlineLevel = outlineLevel;
		}
		return count;
	}
	#endregion

	#region ReadCell

	/// <summary>
	/// Writes one table cell element into every cell it covers: each row of the current repeated
	/// row group times each repeated column. Only the first cell is read from XML; the others copy
	/// from it. Returns the unclamped repeat so columnIndex moves past all covered columns.
	/// </summary>
	private int ReadCell(XmlReaderWrapper2 reader, ExcelWorksheet worksheet, int firstRow, int lastRow, int firstColumn, List<PendingPicture> pictures, Dictionary<int, CellFormatRecord> columnFormats, Dictionary<int, CellFormatRecord> rowFormats)
	 {
		var cellFormat = GetStyle(reader, ElementKind2.TableCell);
		var repeat = GemBox.Spreadsheet.Utilities.GetOptAttrInt32(reader, StringTable.GetLabel(-535094841), 1);
		var count = ClampCount(false, firstColumn, repeat);
		var rowSpan = GemBox.Spreadsheet.Utilities.GetOptAttrInt32(reader, StringTable.GetLabel(-535094916), 1);
		var columnSpan = GemBox.Spreadsheet.Utilities.GetOptAttrInt32(reader, StringTable.GetLabel(-535095137), 1);

		// A cell spanning several rows or columns becomes a merged range starting at firstRow.
		// Combining spans with a column repeat above 1 throws SpreadsheetException.
		if (rowSpan > 1 || columnSpan > 1) {
			if ((firstRow - lastRow > 0) || (repeat > 1))
				throw new SpreadsheetException(StringTable.GetLabel(-535095105));

			worksheet.Cells.GetSubrangeRelative(firstRow, firstColumn, rowSpan, columnSpan).Merged = true;
		}

		ExcelCell firstCell = null;
		CellFormatRecord firstFormat = null;
		for (int row = firstRow; row <= lastRow; row++)
			for (int column = firstColumn; column < firstColumn + count; column++) {
				var cell = worksheet.Cells[row, column];
				// A cell without its own style inherits the row default first, then the column
				// default. Once found, that format stays in use for the rest of the loop.
				if (cellFormat == null)
					if (rowFormats.TryGetValue(row, out var inherited) || columnFormats.TryGetValue(column, out inherited))
						cellFormat = inherited;

				if (firstCell == null) {
					firstCell = cell;
					firstFormat = cellFormat;

					// The format is applied to the whole merged range when the cell belongs to
					// one, otherwise to the cell alone. byoh decides whether there is a style to
					// apply.
					if (cellFormat != null && cellFormat.byoh()) {
						var mergedRange = cell.MergedRange;
						if (mergedRange != null)
							mergedRange.coha().cuea(cellFormat.byog(), false);
						else
							cell.cqxr().__ncd794718e1154aaa5a0c1209(cellFormat.byog());
					}

					// A formula that starts with the three-character prefix loses those
					// characters. Any other formula keeps everything from its first '=', including
					// the '='.
					var formula = reader.GetAttribute(StringTable.GetLabel(-535095043));
					var hasFormula = !string.IsNullOrEmpty(formula);
					if (hasFormula)
						cell.Formula = formula.StartsWith(StringTable.GetLabel(-535095071), StringComparison.Ordinal) ? formula.Substring(3) : formula.Substring(formula.IndexOf('='));

					var valueType = reader.GetAttribute(StringTable.GetLabel(-535095269));
					var hasStringValue = !string.IsNullOrEmpty(reader.GetAttribute(StringTable.GetLabel(-535095293)));
					// Text is used instead of a typed value in display-text mode, when there is no
					// value type, or for a string type without a string-value attribute. In those
					// cases ReadCellContent supplies the value.
					var readText = useDisplayText || valueType == null || (valueType == StringTable.GetLabel(-535547739) && !hasStringValue);
					if (!readText) {
						var value = ParseValue(reader, valueType);
						// A computed date is stored as an encoded serial number under the
						// workbook's 1904 date setting rather than as a DateTime.
						if (hasFormula && value is DateTime dateTime)
							value = GemBox.Spreadsheet.Utilities.GetEncodedDateTime(dateTime, GetWorkbook().Use1904DateSystem);
						cell.Value = value;
					}

					// Must come after the attribute reads, because it consumes the rest of the
					// cell element and moves the reader past it.
					ReadCellContent(reader, cell, firstRow, firstColumn, readText, pictures);

					// When SpreadsheetInfo.ctpc is false, the sheet count is above five or the row
					// is 150 or later, and the cell is a single unrepeated one that passes the
					// trial check, the usage counter drops by one. Below zero, the cell shows
					// TrialState.LicenseText and the counter restarts at 19 or 20.
					if (!SpreadsheetInfo.ctpc && (GetWorkbook().Worksheets.Count > 5 || row >= 150) && (count == 1 && lastRow - firstRow == 0 && GetTrialState().IsTrialAllowed())) {
						var state = GetTrialState();
						var remaining = state.GetUsageCount() - 1;
						state.SetUsageCount(remaining);
						if (remaining < 0) {
							cell.Value = TrialState.LicenseText;
							GetTrialState().SetUsageCount(GetTrialState().GetRandom().Next(19, 21));
						}
					}
				} else {
					// Repeated cells take the first cell's style, value, hyperlink, comment and
					// formula. For example, a repeat of 3 writes three identical cells.
					if (firstFormat != null && firstFormat.byoh()) {
						var mergedRange = cell.MergedRange;
						if (mergedRange != null)
							mergedRange.coha().cuea(firstFormat.byog(), false);
						else
							cell.cqxr().__ncd794718e1154aaa5a0c1209(firstFormat.byog());
					}

					if (firstCell.Value != null)
						cell.Value = firstCell.Value;
					if (firstCell.cqxv())
						cell.Hyperlink = firstCell.Hyperlink;
					if (firstCell.cqxu())
						cell.Comment = firstCell.Comment;

					if (firstCell.Formula != null)
						cell.Formula = firstCell.Formula;
				}
			}
		// Returning repeat rather than count keeps later columns aligned with the XML even when
		// clamping wrote fewer cells.
		return repeat;
	}
	#endregion

	#region ReadCellContent

	/// <summary>
	/// Consumes the rest of a cell element: annotations become the comment, paragraphs become text
	/// or rich runs, and frames become pictures anchored at this cell. Text stays plain until the
	/// first styled span, then switches to runs.
	/// </summary>
	private void ReadCellContent(XmlReaderWrapper2 reader, ExcelCell cell, int row, int column, bool readText, List<PendingPicture> pictures)
	 {
		var hasParagraph = false;
		var text = string.Empty;
		TextRuns runs = null;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095753))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535095251))
				cell.Comment.crdf().__n2b82ca89a65d116080420a22(new DrawingState(cell.Parent, ReadAnnotation(reader)));
			else if (name == StringTable.GetLabel(-535097740)) {
				if (readText) {
					// Paragraphs after the first are separated by the same separator string that
					// header sections use, added to whichever form the text is currently in.
					if (hasParagraph) {
						if (runs != null)
							runs.Append(new FontSpec(GetWorkbook(), StringTable.GetLabel(-535736933), null));
						else
							text = text + StringTable.GetLabel(-535736933);
					} else
						hasParagraph = true;

					ReadCellParagraph(reader, cell, ref text, ref runs);
				}
			} else if (name == StringTable.GetLabel(-535095020))
				ReadFrame(reader, cell.Parent, row, column, pictures);
		}

		// Runs take precedence over plain text. Empty text leaves any typed value set by ReadCell
		// unchanged.
		if (readText) {
			if (runs != null)
				cell.denw = runs;
			else if (!string.IsNullOrEmpty(text))
				cell.Value = text;
		}
	}
	#endregion

	#region ReadCellParagraph

	/// <summary>
	/// text and runs are passed by reference so they carry across paragraphs. Two element kinds
	/// insert fixed strings, and a space element inserts its count of spaces, defaulting to 1.
	/// </summary>
	private void ReadCellParagraph(XmlReaderWrapper2 reader, ExcelCell cell, ref string text, ref TextRuns runs) {
		if (!reader.IsEmptyElement)
			while (reader.Read() && (reader.Name != StringTable.GetLabel(-535097740)))
				if (reader.NodeType == XmlNodeType.Text) {
					if (runs != null)
						runs.Append(new FontSpec(GetWorkbook(), reader.Value, null));
					else
						text += reader.Value;
				} else if (reader.Name == StringTable.GetLabel(-535095211) && reader.NodeType == XmlNodeType.Element) {
					if (runs != null)
						runs.Append(new FontSpec(GetWorkbook(), StringTable.GetLabel(-535736933), null));
					else
						text += StringTable.GetLabel(-535736933);
				} else if (reader.Name == StringTable.GetLabel(-535095173) && reader.NodeType == XmlNodeType.Element) {
					if (runs != null)
						runs.Append(new FontSpec(GetWorkbook(), StringTable.GetLabel(-535650690), null));
					else
						text += StringTable.GetLabel(-535650690);
				} else if (reader.Name == StringTable.GetLabel(-535095190) && reader.NodeType == XmlNodeType.Element) {
					var spaceCount = 1;
					// A missing, non-numeric or non-positive count falls back to one space. For
					// example, a count of 3 inserts three spaces.
					if (int.TryParse(reader.GetAttribute(StringTable.GetLabel(-535095193)), out var parsed) && parsed > 0)
						spaceCount = parsed;

					var spaces = new string(' ', spaceCount);
					if (runs != null)
						runs.Append(new FontSpec(GetWorkbook(), spaces, null));
					else
						text += spaces;
				} else if (reader.Name == StringTable.GetLabel(-535094380) && reader.NodeType == XmlNodeType.Element) {
					// The first span turns accumulated plain text into a leading unstyled run.
					// This keeps the earlier text in order before the styled span.
					runs ??= new TextRuns(GetWorkbook());
					if (!string.IsNullOrEmpty(text)) {
						runs.Append(new FontSpec(GetWorkbook(), text, null));
						text = string.Empty;
					}
					runs.Append(ReadSpan(reader));
				} else if (reader.Name == StringTable.GetLabel(-535094396) && reader.NodeType == XmlNodeType.Element && string.IsNullOrEmpty(cell.Hyperlink.Location))
					ReadHyperlink(reader, cell);
	}
	#endregion

	#region ReadSpan

	/// <summary>
	/// Builds one run from a span. Its font is a copy of the text style's font, so later edits to
	/// the run do not change the registered style. An unknown style name makes the registry indexer
	/// throw.
	/// </summary>
	private FontSpec ReadSpan(XmlReaderWrapper2 reader)
	 {
		var text = string.Empty;
		CharacterFormat format = null;
		var styleName = reader.GetAttribute(StringTable.GetLabel(-535094351));
		if (styleName != null)
			format = registry.CellFormats[StringTable.GetLabel(-535094361) + styleName]?.byof?.Font.crnw().Copy2();
		// All text nodes until the span end are joined, including text inside nested elements.
		while (reader.Read() && (reader.Name != StringTable.GetLabel(-535094380)))
			if (reader.NodeType == XmlNodeType.Text)
				text += reader.Value;
		return new FontSpec(GetWorkbook(), text, format);
	}
	#endregion

	#region ReadHyperlink

	/// <summary>
	/// Internal targets starting with '#' become sheet locations, and any other target is marked
	/// external. Only the first hyperlink in a cell is applied, because ReadCellParagraph calls
	/// this only while the cell's location is empty.
	/// </summary>
	private void ReadHyperlink(XmlReaderWrapper2 reader, ExcelCell cell)
	 {
		var hyperlink = cell.Hyperlink;
		var target = reader.GetAttribute(StringTable.GetLabel(-535094317));
		if (!string.IsNullOrEmpty(target)) {
			if (target[0] == '#') {
				target = target.Substring(1);
				// Targets qualified with '!' or '.' become sheet name, separator and name. An
				// empty name is replaced by a default label.
				if (StringHelper.cuzv(target, '!')) {
					var reference = new QualifiedNameParser(target, '!');
					hyperlink.Location = reference.GetNamespace() + StringTable.GetLabel(-535622726) + (string.IsNullOrEmpty(reference.GetName()) ? StringTable.GetLabel(-535522970) : reference.GetName());
				} else if (StringHelper.cuzv(target, '.')) {
					var reference = new QualifiedNameParser(target);
					hyperlink.Location = reference.GetNamespace() + StringTable.GetLabel(-535622726) + (string.IsNullOrEmpty(reference.GetName()) ? StringTable.GetLabel(-535522970) : reference.GetName());
				} else {
					bool isCellReference;
					// Any exception from the cell-reference test is treated as "not a cell
					// reference", so a malformed target falls through to the plain-name branch.
					try {
						isCellReference = CellRange.coie(target, out _, out _);
					} catch {
						isCellReference = false;
					}
					if (isCellReference)
						hyperlink.Location = cell.Parent.Name + StringTable.GetLabel(-535622726) + target;
					else {
						// A bare name may be a sheet name. It is tracked so ResolveLinkTargets can
						// append the suffix once all sheets are known.
						hyperlink.Location = target;
						hyperlinks.Track(hyperlink);
					}
				}
			} else {
				// External targets starting with this three-character prefix lose it; others are
				// kept as written.
				if (target.StartsWith(StringTable.GetLabel(-535094332), StringComparison.Ordinal))
					hyperlink.Location = target.Substring(3);
				else
					hyperlink.Location = target;

				hyperlink.IsExternal = true;
			}
		}
	}
	#endregion

	#region ReadFrame

	/// <summary>
	/// Reads one frame's size and position, then queues or adds a picture for each image child.
	/// Cell-anchored frames (row and column not -1) use cell offsets and an optional end cell.
	/// Other frames use a transform, or x and y in unit code 3.
	/// </summary>
	private void ReadFrame(XmlReaderWrapper2 reader, ExcelWorksheet worksheet, int row, int column, List<PendingPicture> pictures)
	 {
		AnchorCell from = null, to = null;
		var geometry = new FilterDefaults();
		geometry.pan((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094274), 0, 3));
		geometry.pap((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094290), 0, 3));
		if (row != -1 && column != -1) {
			geometry.paf((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094497), 0, 9));
			geometry.pah((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094517), 0, 9));
			// The start anchor is the given cell plus the offsets converted with unit code 9.
			from = new AnchorCell(worksheet.Columns[column], worksheet.Rows[row], geometry.pae(), geometry.pag());
			var endCell = reader.GetAttribute(StringTable.GetLabel(-535094521));
			if (endCell != null) {
				var endX = GetLengthAttribute(reader, StringTable.GetLabel(-535094492), 0, 9);
				var endY = GetLengthAttribute(reader, StringTable.GetLabel(-535094442), 0, 9);
				var reference = new QualifiedNameParser(endCell);
				// The end cell address is parsed from its qualified form, and its offsets give the
				// second anchor.
				CellRange.PositionToRowColumn(reference.GetName(), out var endRow, out var endColumn);
				to = new AnchorCell(worksheet.Columns[endColumn], worksheet.Rows[endRow], (int)endX, (int)endY);
			}
		} else {
			var transform = reader.GetAttribute(StringTable.GetLabel(-535094408));
			if (transform != null)
				geometry = ParseTransform(geometry, transform);
			else {
				geometry.paf((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094497), 0, 3));
				geometry.pah((int)GetLengthAttribute(reader, StringTable.GetLabel(-535094517), 0, 3));
			}
		}

		// Once an element with the second name appears inside the frame, any later image children
		// are ignored.
		var ignoreImages = false;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095020))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535094419)) {
				if (ignoreImages)
					continue;
				var href = reader.GetAttribute(StringTable.GetLabel(-535094317));
				if (href == null)
					continue;
				if (!imageCache.TryGetValue(href, out var image)) {
					// An href starting with this string loses its first character; any other href
					// gets a prefix. The part must exist, or OpenPart throws.
					using var stream = OpenPart(href.StartsWith(StringTable.GetLabel(-535757577), StringComparison.Ordinal) ? href.Substring(1) : StringTable.GetLabel(-535622774) + href);
					image = new MemoryStream();
					stream.CopyTo(image);
					imageCache.Add(href, image);
				}
				if (row != -1 && column != -1) {
					// A two-cell anchor whose end is not before its start is added immediately and
					// moves with cells. Other cell-anchored images wait in pictures until the
					// table ends.
					if (to != null && from.Column.Index <= to.Column.Index && from.Row.Index <= to.Row.Index) {
						worksheet.Pictures.Add(image, ExcelPicture.crsi(href, false), from, to).Position.Mode = PositioningMode.Move;
						continue;
					}
					pictures.Add(new PendingPicture(image, from, geometry, ExcelPicture.crsi(href, false)));
				} else
					pictures.Add(new PendingPicture(image, geometry, ExcelPicture.crsi(href, false)));
			} else if (name == StringTable.GetLabel(-535094626))
				ignoreImages = true;
		}
	}
	#endregion

	#region ParseTransform

	/// <summary>
	/// A small state machine over the transform split on '(', ' ' and ')'. State 0 waits for the
	/// marker token. State 1 takes the first non-empty token other than a second label as x. State
	/// 2 takes the next non-empty token as y and ends the loop. Both are converted with unit code
	/// 3.
	/// </summary>
	private static FilterDefaults ParseTransform(FilterDefaults geometry, string transform)
	 {
		var parts = transform.Split('(', ' ', ')');
		int state = 0;
		for (int i = 0; i < parts.Length; i++)
			switch (state) {
			case 0:
				if (parts[i] == StringTable.GetLabel(-535791354))
					state = 1;
				break;

			case 1:
				if (!string.IsNullOrEmpty(parts[i]) && parts[i] != StringTable.GetLabel(-535621360)) {
					geometry.paf((int)new CellLength(parts[i]).GetValue(3));
					state = 2;
				}
				break;

			case 2:
				if (!string.IsNullOrEmpty(parts[i])) {
					geometry.pah((int)new CellLength(parts[i]).GetValue(3));
					i = parts.Length;
				}
				break;
			}
		return geometry;
	}
	#endregion

	#region ClampCount

	/// <summary>
	/// Limits a run so it ends at the sheet's maximum row or column count. With a limit of 256,
	/// start 250 and count 10 give 6. A start at or past the limit returns count unchanged.
	/// </summary>
	private static int ClampCount(bool isRow, int startIndex, int count) {
		var maxCount = isRow ? XlsSaveOptions.cuag().MaxRows : XlsSaveOptions.cuag().MaxColumns;
		if ((startIndex + count) > maxCount)
			return startIndex < maxCount ? maxCount - startIndex : count;

		return count;
	}
	#endregion

	#region ParseValue

	/// <summary>
	/// Converts the typed value attributes into a number, string, DateTime, bool or null. Numbers
	/// are parsed with the invariant culture and narrowed by TryCastingToInt. One special numeric
	/// value is kept as a string. An unknown type returns null.
	/// </summary>
	private static object ParseValue(XmlReaderWrapper2 reader, string valueType) {
		object value = null;
		if (valueType != null) {
			if (valueType == StringTable.GetLabel(-535368925) || valueType == StringTable.GetLabel(-535094656)) {
				var number = reader.GetAttribute(StringTable.GetLabel(-535094607));
				if (number == StringTable.GetLabel(-535094620))
					value = number;
				else
					value = GemBox.Spreadsheet.Utilities.TryCastingToInt(double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
			} else if (valueType == StringTable.GetLabel(-535600099))
				value = GemBox.Spreadsheet.Utilities.TryCastingToInt(double.Parse(reader.GetAttribute(StringTable.GetLabel(-535094607)), NumberStyles.Float, CultureInfo.InvariantCulture));
			else if (valueType == StringTable.GetLabel(-535514838))
				value = DateTime.Parse(reader.GetAttribute(StringTable.GetLabel(-535094575)), CultureInfo.InvariantCulture);
			else if (valueType == StringTable.GetLabel(-535514843))
				value = ParseDuration(reader.GetAttribute(StringTable.GetLabel(-535094535)));
			else if (valueType == StringTable.GetLabel(-535718915))
				value = bool.Parse(reader.GetAttribute(StringTable.GetLabel(-535094559)));
			else if (valueType == StringTable.GetLabel(-535547739))
				value = reader.GetAttribute(StringTable.GetLabel(-535095293));
		}
		return value;
	}
	#endregion

	#region ParseDuration

	/// <summary>
	/// Starts from the base date returned by ExcelFile.crkr and adds each component as its letter
	/// is reached. Digits accumulate until a letter consumes them, and 'M' means months before 'T'
	/// and minutes after it. For example, T1H30M adds 1 hour and then 30 minutes.
	/// </summary>
	private static DateTime ParseDuration(string duration)
	 {
		var isTime = false;
		var number = string.Empty;
		var result = ExcelFile.crkr(false);
		foreach (var character in duration)
			switch (character) {
			case 'T':
				isTime = true;
				break;
			case 'Y':
				result = result.AddYears(int.Parse(number, CultureInfo.InvariantCulture));
				number = string.Empty;
				break;
			case 'M':
				result = isTime ? result.AddMinutes(double.Parse(number, CultureInfo.InvariantCulture)) : result.AddMonths(int.Parse(number, CultureInfo.InvariantCulture));
				number = string.Empty;
				break;
			case 'D':
				result = result.AddDays(double.Parse(number, CultureInfo.InvariantCulture));
				number = string.Empty;
				break;
			case 'H':
				result = result.AddHours(double.Parse(number, CultureInfo.InvariantCulture));
				number = string.Empty;
				break;
			case 'S':
				result = result.AddSeconds(double.Parse(number, CultureInfo.InvariantCulture));
				number = string.Empty;
				break;
			default:
				if (char.IsNumber(character))
					number += character.ToString();
				break;
			}
		return result;
	}
	#endregion

	#region ReadAnnotation

	/// <summary>
	/// Builds a comment drawing. The display attribute sets the locked flag, one child element
	/// supplies the name, and paragraphs are joined with the same separator used for cells.
	/// </summary>
	private static DrawingState ReadAnnotation(XmlReaderWrapper2 reader)
	 {
		var annotation = new DrawingState();
		var display = reader.GetAttribute(StringTable.GetLabel(-535094772));
		if (display != null)
			annotation.SetLocked(Convert.ToBoolean(display, CultureInfo.InvariantCulture));
		var hasParagraph = false;
		string text = string.Empty;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095251))) {
			var name = reader.Name;
			if (name == StringTable.GetLabel(-535094735))
				annotation.SetName((string)reader.ReadValueAs(typeof(string)));
			else if (name == StringTable.GetLabel(-535097740)) {
				if (hasParagraph)
					text += StringTable.GetLabel(-535736933);
				else
					hasParagraph = true;

				text += ReadText(reader);
			}
		}
		annotation.SetText(text);
		return annotation;
	}
	#endregion

	#region ReadText

	/// <summary>
	/// Returns the text of one paragraph, including text nested in inner elements. An empty element
	/// gives an empty string.
	/// </summary>
	private static string ReadText(XmlReaderWrapper2 reader) {
		var text = string.Empty;
		if (!reader.IsEmptyElement)
			while (reader.Read() && (reader.Name != StringTable.GetLabel(-535097740)))
				if (reader.NodeType == XmlNodeType.Text)
					text += reader.Value;
		return text;
	}
	#endregion

	#region ReadNamedExpressions

	/// <summary>
	/// Each named expression becomes a workbook-level named range on the sheet named in its range
	/// address. A missing sheet makes the worksheet indexer throw.
	/// </summary>
	private void ReadNamedExpressions(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535095430)))
			if (reader.Name == StringTable.GetLabel(-535094750)) {
				var reference = new QualifiedNameParser(reader.GetAttribute(StringTable.GetLabel(-535094710)));
				var worksheet = GetWorkbook().Worksheets[reference.GetNamespace()];
				worksheet.NamedRanges.Add(reader.GetAttribute(StringTable.GetLabel(-535095624)), worksheet.Cells.GetSubrange(reference.GetName(), reference.GetLeafName()), true);
			}
	}
	#endregion

	#region ReadSettings

	/// <summary>
	/// The settings part is optional and is skipped silently when absent. Only two named item sets
	/// are used.
	/// </summary>
	private void ReadSettings()
	 {
		if (!GetInner().agrm().tnf(StringTable.GetLabel(-535094679), out var entry))
			return;
		using var reader = new XmlReaderWrapper2(entry.amsf());
		while (reader.ReadUntilElement(StringTable.GetLabel(-535093771)))
			if (reader.Name == StringTable.GetLabel(-535093859)) {
				var setName = reader.GetAttribute(StringTable.GetLabel(-535093830));
				if (setName == StringTable.GetLabel(-535093844))
					ReadViewSettings(reader);
				else if (setName == StringTable.GetLabel(-535093804))
					ReadConfigurationSettings(reader);
			}
	}
	#endregion

	#region ReadViewSettings

	/// <summary>
	/// Global view items apply to every sheet. The active-sheet name is resolved with a lookup that
	/// returns null for unknown names, in which case the active sheet is left unchanged.
	/// </summary>
	private void ReadViewSettings(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535093859)))
			if (reader.Name == StringTable.GetLabel(-535093996) && reader.GetAttribute(StringTable.GetLabel(-535093830)) == StringTable.GetLabel(-535093961))
				ReadTableSettings(reader);
			else if (reader.Name == StringTable.GetLabel(-535093980)) {
				var itemName = reader.GetAttribute(StringTable.GetLabel(-535093830));
				if (itemName == StringTable.GetLabel(-535093939)) {
					bool show = (bool)reader.ReadValueAs(typeof(bool));
					foreach (var worksheet in GetWorkbook().Worksheets)
						worksheet.ViewOptions.ShowInPageBreakPreview = show;
				} else if (itemName == StringTable.GetLabel(-535093912)) {
					var activeWorksheet = GetWorkbook().Worksheets.cshz((string)reader.ReadValueAs(typeof(string)));
					if (activeWorksheet != null)
						GetWorkbook().Worksheets.ActiveWorksheet = activeWorksheet;
				} else if (itemName == StringTable.GetLabel(-535094118)) {
					bool show = (bool)reader.ReadValueAs(typeof(bool));
					foreach (var worksheet in GetWorkbook().Worksheets)
						worksheet.ViewOptions.ShowOutlineSymbols = show;
				}
			}
	}
	#endregion

	#region ReadTableSettings

	private void ReadTableSettings(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535093996)))
			if (reader.Name == StringTable.GetLabel(-535094140))
				ReadSheetSettings(reader);
	}
	#endregion

	#region ReadSheetSettings

	/// <summary>
	/// Settings for sheets not created by ReadTable are ignored. The outline-button flags are reset
	/// to false before reading, and later items override the defaults held in the locals.
	/// </summary>
	private void ReadSheetSettings(XmlReaderWrapper2 reader)
	 {
		var sheetName = reader.GetAttribute(StringTable.GetLabel(-535093830));
		if (!GetWorkbook().Worksheets.Contains(sheetName))
			return;
		var worksheet = GetWorkbook().Worksheets[sheetName];
		var viewOptions = worksheet.ViewOptions;
		var horizontalSplit = 0;
		var verticalSplit = 0;
		var positionLeft = 0;
		var positionRight = 0;
		var positionTop = 0;
		var positionBottom = 0;
		PanesState? panesState = null;
		var activePane = PanePosition.BottomRight;
		viewOptions.OutlineRowButtonsBelow = viewOptions.OutlineColumnButtonsRight = false;
		while (reader.ReadUntilElement(StringTable.GetLabel(-535094140)))
			if (reader.Name == StringTable.GetLabel(-535093980)) {
				var itemName = reader.GetAttribute(StringTable.GetLabel(-535093830));
				if (itemName == StringTable.GetLabel(-535094057)) {
					var zoom = (int)reader.ReadValueAs(typeof(int));
					// A page-break zoom outside 10 to 400 is ignored, leaving the previous value.
					if (zoom >= 10 && zoom <= 400)
						viewOptions.PageBreakViewZoom = zoom;
				} else if (itemName == StringTable.GetLabel(-535094017) || itemName == StringTable.GetLabel(-535094041)) {
					// Both item names feed the same pane mode, and the later one wins. 1 means
					// split and 2 means frozen; any other value leaves no panes.
					switch ((int)reader.ReadValueAs(typeof(int))) {
					case 1:
						panesState = PanesState.Split;
						break;
					case 2:
						panesState = PanesState.Frozen;
						break;
					}
				} else if (itemName == StringTable.GetLabel(-535094105))
					viewOptions.Zoom = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535094271))
					horizontalSplit = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535094225))
					verticalSplit = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535094197)) {
					switch ((int)reader.ReadValueAs(typeof(int))) {
					case 0:
						activePane = PanePosition.TopLeft;
						break;
					case 1:
						activePane = PanePosition.TopRight;
						break;
					case 2:
						activePane = PanePosition.BottomLeft;
						break;
					case 3:
						activePane = PanePosition.BottomRight;
						break;
					}
				} else if (itemName == StringTable.GetLabel(-535094158))
					positionLeft = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535094171))
					positionRight = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535093367))
					positionTop = (int)reader.ReadValueAs(typeof(int));
				else if (itemName == StringTable.GetLabel(-535093317))
					positionBottom = (int)reader.ReadValueAs(typeof(int));
			}

		// Without panes only the first visible column and row are set, and the row comes from
		// positionBottom rather than positionTop.
		worksheet.ViewOptions.FirstVisibleColumn = positionLeft;
		if (!panesState.HasValue) {
			worksheet.ViewOptions.FirstVisibleRow = positionBottom;
			return;
		}
		worksheet.ViewOptions.FirstVisibleRow = positionTop;

		float horizontalPosition, verticalPosition;
		// Frozen splits are cell counts relative to the first visible cell; for example, split 3
		// with left 0 gives 3. Split panes convert the stored value from unit code 3 to unit code
		// 4 and multiply by 20.
		horizontalPosition = panesState == PanesState.Frozen ? horizontalSplit - positionLeft : (float)(new CellLength(horizontalSplit, 3).GetValue(4) * 20.0);
		verticalPosition = panesState == PanesState.Frozen ? verticalSplit - positionTop : (float)(new CellLength(verticalSplit, 3).GetValue(4) * 20.0);

		// The top-left cell of the bottom-right pane comes from positionBottom and positionRight,
		// combined into a cell address.
		worksheet.Panes = new WorksheetPanes(panesState.Value, horizontalPosition, verticalPosition, CellRange.RowColumnToPosition(positionBottom, positionRight), activePane, false);
	}
	#endregion

	#region ReadConfigurationSettings

	/// <summary>
	/// Each node's name attribute is tested, and only the three matching items read a boolean. Each
	/// applies to every sheet.
	/// </summary>
	private void ReadConfigurationSettings(XmlReaderWrapper2 reader) {
		while (reader.ReadUntilElement(StringTable.GetLabel(-535093859))) {
			var itemName = reader.GetAttribute(StringTable.GetLabel(-535093830));
			if (itemName == StringTable.GetLabel(-535093344)) {
				var show = (bool)reader.ReadValueAs(typeof(bool));
				foreach (var worksheet in GetWorkbook().Worksheets)
					worksheet.ViewOptions.ShowZeroValues = show;
			} else if (itemName == StringTable.GetLabel(-535093291)) {
				var show = (bool)reader.ReadValueAs(typeof(bool));
				foreach (var worksheet in GetWorkbook().Worksheets)
					worksheet.ViewOptions.ShowSheetHeaders = show;
			} else if (itemName == StringTable.GetLabel(-535093249)) {
				var show = (bool)reader.ReadValueAs(typeof(bool));
				foreach (var worksheet in GetWorkbook().Worksheets)
					worksheet.ViewOptions.ShowGridLines = show;
			}
		}
	}
	#endregion

	#region ReadMeta

	private void ReadMeta()
	 {
		// The meta part is optional. When the entry is not found it stays null, the stream is
		// null, and nothing is read.
		GetInner().agrm().tnf(StringTable.GetLabel(-535093266), out var entry);
		var stream = entry?.amsf();
		if (stream == null)
			return;
		var document = new XmlDocument();
		// With no resolver, loading does not fetch external DTDs or entities.
		document.XmlResolver = null;
		document.Load(stream);
		ReadMetaDocument(document);
	}
	#endregion

	#region ReadMetaDocument

	/// <summary>
	/// The last child with the metadata name is the one used. Known children fill built-in
	/// properties as plain text. Keywords are joined with a separator, and custom properties keep
	/// their inner XML under their name attribute.
	/// </summary>
	private void ReadMetaDocument(XmlDocument document)
	 {
		XmlNode meta = null;
		foreach (XmlNode node in document.DocumentElement.ChildNodes)
			if (node.Name == StringTable.GetLabel(-535093474))
				meta = node;
		if (meta == null)
			return;
		var properties = GetWorkbook().DocumentProperties;
		IDictionary<BuiltInDocumentProperties, string> builtIn = properties.BuiltIn;
		IDictionary<string, object> custom = properties.Custom;
		string keywords = string.Empty;
		foreach (XmlNode node in meta.ChildNodes) {
			var name = node.Name;
			if (name == StringTable.GetLabel(-535093504))
				builtIn[BuiltInDocumentProperties.Author] = node.InnerText;
			else if (name == StringTable.GetLabel(-535094735))
				builtIn[BuiltInDocumentProperties.LastSavedBy] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093412))
				builtIn[BuiltInDocumentProperties.Title] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093461))
				builtIn[BuiltInDocumentProperties.Subject] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093429))
				keywords += string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535804562), string.IsNullOrEmpty(keywords) ? string.Empty : StringTable.GetLabel(-535621664), node.InnerText);
			else if (name == StringTable.GetLabel(-535093378))
				builtIn[BuiltInDocumentProperties.Comments] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093405)) {
				var attribute = node.Attributes[StringTable.GetLabel(-535093560)];
				if (attribute != null)
					custom[attribute.Value] = node.InnerXml;
			} else if (name == StringTable.GetLabel(-535093621))
				builtIn[BuiltInDocumentProperties.DateContentCreated] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093580))
				builtIn[BuiltInDocumentProperties.DateLastSaved] = node.InnerText;
			else if (name == StringTable.GetLabel(-535093598))
				builtIn[BuiltInDocumentProperties.DateLastPrinted] = node.InnerText;
		}
		if (!string.IsNullOrEmpty(keywords))
			builtIn[BuiltInDocumentProperties.Keywords] = keywords;
		// The whole document is kept on the preserved package only when preservation was
		// requested.
		if (preserveDocumentXml)
			((XmlPackage)GetWorkbook().deqx).bdad = document;
	}
	#endregion

	#region InitializePackage

	private static void InitializePackage(XmlPackage package) {
	}
	#endregion

	#region ParseColor

	/// <summary>
	/// Drops the first character of the value and parses the rest as a color.
	/// </summary>
	private static SpreadsheetColor ParseColor(string value)
	 => SpreadsheetColor.ctnh(value.Substring(1));

	#endregion

	#region GetPaperSize

	/// <summary>
	/// Converts both dimensions with unit code 1, rounds them, and orders them smaller first, so
	/// portrait and landscape sizes match the same entry. Each table row holds two dimensions and a
	/// size code.
	/// </summary>
	private static int GetPaperSize(CellLength width, CellLength height)
	 {
		int x = (int)Math.Round(width.GetValue(1));
		int y = (int)Math.Round(height.GetValue(1));
		if (x > y)
			GemBox.Spreadsheet.Utilities.Swap(ref x, ref y);

		int[,] sizes = ColumnPairTable.cawl;
		for (int i = 0; i < sizes.GetLength(0); i++)
			if (sizes[i, 0] == x && sizes[i, 1] == y)
				return sizes[i, 2];

		// Unknown
		return 0;
	}
	#endregion

	#endregion

	#region Nested types

	#region ImportRegistry

	/// <summary>
	/// Registry shared by all readers of one document. Cell formats are keyed by family, separator
	/// and name; other dictionaries use the plain style or face name.
	/// </summary>
	private sealed class ImportRegistry {

		#region Fields

		public Dictionary<string, CellFormatRecord> CellFormats = new Dictionary<string, CellFormatRecord>();

		public Dictionary<string, string> FontAliases = new Dictionary<string, string>();

		public Dictionary<string, PageSetupEntry> PageSetups = new Dictionary<string, PageSetupEntry>();

		public Dictionary<string, ExcelPrintOptions> PrintOptions = new Dictionary<string, ExcelPrintOptions>();

		public Dictionary<string, string> NumberFormats = new Dictionary<string, string>();

		#endregion

	}

	#endregion

	#region PendingPicture

	/// <summary>
	/// A picture waiting to be added after its table is read. Anchor stays null for frames
	/// positioned by absolute geometry.
	/// </summary>
	private struct PendingPicture {

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public MemoryStream ImageData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public FilterDefaults Geometry;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ExcelPictureFormat Format;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public AnchorCell Anchor;

		#endregion

		#region Constructors

		/// <summary>
		/// Reuses the unanchored constructor for the common fields, then sets the anchor.
		/// </summary>
		public PendingPicture(MemoryStream imageData, AnchorCell anchor, FilterDefaults geometry, ExcelPictureFormat format) : this(imageData, geometry, format) {
			Anchor = anchor;
		}

		public PendingPicture(MemoryStream imageData, FilterDefaults geometry, ExcelPictureFormat format) {
			ImageData = imageData;
			Geometry = geometry;
			Format = format;
			Anchor = null;
		}

		#endregion

	}

	#endregion

	#region HyperlinkCollector

	/// <summary>
	/// Holds hyperlinks whose bare target may name a sheet, so they can be checked once all sheets
	/// have been read.
	/// </summary>
	private sealed class HyperlinkCollector {

		#region Fields

		private List<SpreadsheetHyperlink> links = new List<SpreadsheetHyperlink>();

		#endregion

		#region Instance methods

		#region Track

		public void Track(SpreadsheetHyperlink hyperlink) => links.Add(hyperlink);

		#endregion

		#region ResolveLinkTargets

		/// <summary>
		/// Sheet names are sorted and binary-searched with the same default comparer. An exact
		/// match appends a fixed suffix to the location, and other targets are left as they are.
		/// </summary>
		public void ResolveLinkTargets(ExcelWorksheetCollection worksheets) {
			string[] names = new string[worksheets.Count];
			EnumerableHelper.czlv(Enumerable.Select<ExcelWorksheet, string>(worksheets, worksheet => worksheet.Name), names, 0);
			Array.Sort(names);
			foreach (var hyperlink in links)
				if (Array.BinarySearch(names, hyperlink.Location) >= 0)
					hyperlink.Location += StringTable.GetLabel(-535098308);
		}
		#endregion

		#endregion

	}

	#endregion

	#region PageSetupEntry

	/// <summary>
	/// Master page data: headers and footers, plus the page layout name kept in the inherited name
	/// field.
	/// </summary>
	private sealed class PageSetupEntry : HeaderFooterKey {

		#region Fields

		private ImportRegistry registry;

		#endregion

		#region Constructors

		public PageSetupEntry(string styleName, ImportRegistry registry) {
			this.registry = registry;
		}

		#endregion

		#region Instance methods

		#region GetPrintOptions

		/// <summary>
		/// Returns null when no layout name was given. A name missing from registry.PrintOptions
		/// throws KeyNotFoundException.
		/// </summary>
		public ExcelPrintOptions GetPrintOptions()
		 => name == null ? null : registry.PrintOptions[name];
		#endregion

		#endregion

	}

	#endregion

	#endregion

}
